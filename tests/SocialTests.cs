/*
 * Covers the social login and the online features behind it: daily coin rewards for sharing and
 * inviting, a cancelled or failed login, the offline toasts, the leaderboard posted to the local
 * server, and the share, rate, like and screenshot intents. Environment variables, cleared by the
 * base constructor, select per test how the login, ads and network behave.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class SocialTests : Play
{
    FaceBookMananger Face => Get<FaceBookMananger>();

    [Fact]
    public void SharingAndInvitingLogInAndPay500OnceADay()
    {
        // On a phone set to a day-first date format.
        CultureInfo.CurrentCulture = new CultureInfo("en-GB");
        // Relaunching makes the scene start under the culture just set, since the base constructor
        // launched it under the invariant one.
        Launch();
        Do("GameController.ButtonFreeCoins_DialogMainMenu_Onclick", "GameController.ButtonShareLink_Onclick");
        User user = SavedUser;
        // Logging in fills the saved user's id, name and email from the profile, and the picture
        // URL ends with that id.
        Assert.Equal(new[] { "100001", "Stand-in Player", "player@example.com" }, new[] { user.Id, user.Name, user.Email });
        Assert.EndsWith("/100001/picture.png", user.UrlImage);
        Assert.Equal(500, user.Money);
        Assert.Contains("toast: YOU EARNED 500 COIN", Printed);
        // A paid share greys its button to 0.6 and shows the friend list, while Invite stays
        // white.
        Assert.Equal(new Color(.6f, .6f, .6f), Face.btnShare.image.color);
        Assert.Equal(Color.white, Face.btnInvite.image.color);
        Assert.True(Face.listUser.activeSelf);
        Do("GameController.ButtonShareLink_Onclick");
        // A second share on the same day gives only a toast, and only one share is printed.
        Assert.Contains("toast: Just once daily", Printed);
        Do("GameController.ButtonInviteFriend_Onclick");
        // Invite pays its own 500, bringing the total to 1000.
        Assert.Equal(1000, SavedUser.Money);
        Assert.Equal(new Color(.6f, .6f, .6f), Face.btnInvite.image.color);
        Assert.Single(Printed, l => l.StartsWith("facebook: share"));
    }

    [Fact]
    public void ACancelledOrFailedLoginPaysNothingAndLeavesTheDayOpen()
    {
        Environment.SetEnvironmentVariable("FB_NEXT", "cancel");
        Do("GameController.ButtonInviteFriend_Onclick");
        Environment.SetEnvironmentVariable("FB_NEXT", "error");
        Do("GameController.ButtonShareLink_Onclick");
        Assert.Equal(0, SavedUser.Money);
        // Neither the cancelled nor the failed login saved an id or paid, and Invite stays white.
        Assert.Equal("", SavedUser.Id);
        Assert.Equal(Color.white, Face.btnInvite.image.color);
        Do("GameController.ButtonInviteFriend_Onclick");
        // The third attempt, with no variable changed since the error, logs in and pays 500, so
        // the day was still open.
        Assert.Equal(500, SavedUser.Money);
    }

    [Fact]
    public void WithoutInternetEachOnlineButtonOnlyShowsAToast()
    {
        Environment.SetEnvironmentVariable("UNITY_OFFLINE", "1");
        Do("GameController.ButtonLeaderBoardOnclick", "GameController.Button_WatchAds_Onclick", "GameController.ButtonShareLink_Onclick",
            "GameController.ButtonInviteFriend_Onclick", "GameController.ButtonLogin_Dialog_HightScore_Onlick");
        // Each of the five buttons shows the same no-internet toast, no dialog opens, and no ad or
        // social call is printed.
        Assert.Equal(5, Printed.Count(l => l == "toast: No internet, Please check your internet connection and try again"));
        Assert.Contains("dialog: DialogMainMenu", Screen);
        Assert.DoesNotContain("dialog: DialogHightScore", Screen);
        Assert.DoesNotContain(Printed, l => l.StartsWith("ad:") || l.StartsWith("facebook:"));
    }

    [Fact]
    public void TheLeaderboardPostsAfterLoginShowsTheRankAndTheTopListAndClearsOnBack()
    {
        // A fresh id per run posts a new player to the server, which is static and shared by all
        // tests.
        Environment.SetEnvironmentVariable("FB_ID", Guid.NewGuid().ToString());
        // The player declines the email permission: the profile comes without an email.
        Environment.SetEnvironmentVariable("FB_DECLINE", "email");
        Do("GameController.ButtonLeaderBoardOnclick");
        Assert.Contains("dialog: DialogHightScore", Screen);
        Assert.Contains("Info: Log in with Facebook to see the leaderboard", Screen);
        // Opening the leaderboard logged out shows a login hint and never turns the activity
        // indicator on.
        Assert.DoesNotContain("activity indicator: on", Printed);
        Do("GameController.ButtonLogin_Dialog_HightScore_Onlick", "wait 0.1");
        int top = SavedUser.Top;
        // After login the saved user holds a rank of at least 1, shown on screen and in a toast,
        // with the indicator off again.
        Assert.True(top >= 1);
        Assert.Equal("", SavedUser.Email);
        Assert.Contains("Top: Top: " + top, Screen);
        Assert.Contains("activity indicator: off", Printed);
        Assert.Contains(Printed, l => l.StartsWith("toast: Top ") && l.EndsWith(" Highest Scores"));
        Assert.Contains("ItemName: Stand-in Player", Screen);
        Do("GameController.ButtonBack_HightScore_Onclick");
        Assert.Contains("dialog: DialogMainMenu", Screen);
        Do("wait 0.3");
        // Within 0.3 s of going back the list items are cleared.
        Assert.DoesNotContain(Screen, l => l.StartsWith("ItemName"));
        // At the next launch the player is still logged in: the list shows with no new login.
        scene.Do("quit");
        // quit and Launch reuse the same data folder, so the saved login carries over.
        Launch();
        Do("GameController.ButtonLeaderBoardOnclick", "wait 0.1");
        Assert.Contains("ItemName: Stand-in Player", Screen);
        Assert.DoesNotContain(Screen, l => l.StartsWith("Info:") || l.StartsWith("ButtonLogin"));
    }

    [Fact]
    public void TheLeaderboardFromGameOverPostsASavedIdAndGoesBackToGameOver()
    {
        // The saved high score of 3000000 makes the game-over post rank this id first.
        Game.SaveUser(new User { Id = Guid.NewGuid().ToString(), Name = "Ann", HightScore = 3000000 });
        StartRun();
        Do("PlayerHealth_1.TaskDamage 100", "GameController.ButtonLeaderBoard_GameOver_Onclick", "wait 0.1");
        // Not logged in, the list stays hidden but is filled.
        Assert.Equal("Ann", Get<ListContent>().itemList.GetComponent<ItemList>().txtName.text);
        Assert.Equal("Top: 1", Face.txtTop.text);
        Assert.Equal(1, SavedUser.Top);
        Do("GameController.ButtonBack_HightScore_Onclick");
        // Back leads to the dialog the leaderboard was opened from, here game over.
        Assert.Contains("dialog: DialogGameOver", Screen);
        Assert.DoesNotContain("dialog: DialogHightScore", Screen);
    }

    [Fact]
    public void ShareRateAndLikeOpenTheirIntentsAndUrls()
    {
        Do("GameController.ButtonShareLink_DialogShop_Onclick", "GameController.ShareLink", "GameController.RateGame", "GameController.ButtonLikeFacebook_Onclick");
        // Both share handlers send a plain-text SEND intent, and rate and like each print an
        // opened URL.
        Assert.Equal(2, Printed.Count(l => l.StartsWith("intent: android.content.Intent {action: android.intent.action.SEND, type: text/plain")));
        Assert.Contains("open url: https://play.google.com/store/apps/details?id=obtatec.game.shooter.vn", Printed);
        Assert.Contains("open url: https://www.facebook.com/zombieuprisingshooter/", Printed);
    }

    [Theory]
    [InlineData("GameController.ButtonShareScore_DialogGameOver_Onclick")]
    [InlineData("GameController.ButtonShareScore_Dialog_HightScore_Onclick")]
    public void TheScoreScreenshotIsSavedAloneAndShared(string button)
    {
        string folder = "/mnt/sdcard/ScreenShots/";
        Directory.CreateDirectory(folder);
        // An older screenshot is planted so the test can show that the new one replaces it.
        File.WriteAllText(folder + "zombie-old.png", "");
        Do(button, "wait 0.3");
        // Exactly one matching file remains, so the old one was removed.
        string shot = Assert.Single(Directory.GetFiles(folder, "*zombie*"));
        byte[] png = File.ReadAllBytes(shot);
        Assert.Equal(new byte[] { 137, 80, 78, 71 }, png.Take(4));
        // The file's first four bytes and the eight from offset 16 are compared with fixed values.
        Assert.Equal(new byte[] { 0, 0, 5, 0, 0, 0, 2, 208 }, png.Skip(16).Take(8));
        // The share intent carries an image type and a file URI pointing at the saved shot.
        Assert.Contains(Printed, l => l.StartsWith("intent:") && l.Contains("type: image/*") && l.Contains("android.intent.extra.STREAM: file://" + folder + Path.GetFileName(shot)));
    }
}
