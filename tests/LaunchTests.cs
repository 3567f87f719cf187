/*
 * Checks what a launch leaves behind and what a relaunch restores: the saved user in PlayerPrefs,
 * the first-launch menu and defaults, and the balance and control choice carried into the next
 * scene. Each test starts from the scene that the Play constructor has already launched in a fresh
 * data folder.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using Xunit;

public class LaunchTests : Play
{
    [Fact]
    public void SavedUserRoundTripsThroughPlayerPrefsAndFallsBackOnConfigJson()
    {
        User user = new User { Id = "7", Name = "Ann", Email = "ann@example.com", HightScore = 12.5f, Money = 40, TotalTime = 3.25f, Top = 3 };
        Game.SaveUser(user);
        // SaveUser stores the user as UTF-8 JSON encoded in Base64 under Config.KEY, and GetUser
        // decodes the same JSON back.
        Assert.Equal(JsonUtility.ToJson(user), Encoding.UTF8.GetString(Convert.FromBase64String(PlayerPrefs.GetString(Config.KEY))));
        Assert.Equal(JsonUtility.ToJson(user), JsonUtility.ToJson(Game.GetUser()));

        // Pointing the data path at a folder with no saved preferences leaves no stored key, so
        // GetUser yields a User whose fields all keep their defaults.
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", Path.Combine(data, "empty"));
        Assert.False(PlayerPrefs.HasKey(Config.KEY));
        Assert.Equal(JsonUtility.ToJson(new User()), JsonUtility.ToJson(Game.GetUser()));
    }

    [Fact]
    public void FirstLaunchShowsTheMenuSavesTheDefaultUserAndInitialisesEverything()
    {
        Assert.Contains("dialog: DialogMainMenu", Screen);
        Assert.Contains("MoneyTop: 0", Screen);
        // The default user is saved at first launch, so its key already appears in the preferences
        // file.
        Assert.Contains(Config.KEY, File.ReadAllText(Path.Combine(data, "PlayerPrefs.json")));
        Assert.True(File.Exists(Path.Combine(data, "DataSystem.dat")));
        // No choice saved yet: joystick plus touch.
        Assert.Same(Game.spriterCheckClick, Game.buttonCheck2Jocktick_Touch.image.overrideSprite);
        Assert.True(Game.buttonJocktickShoot.activeSelf);
        Assert.Equal(3, Game.heartArray.Count(h => !h.activeSelf));
        Assert.Equal(6, Game.coinArray.Count(c => !c.activeSelf));
        Assert.True(Get<AdsManager>().interstitial.IsLoaded());
        Assert.False(Get<FaceBookMananger>().listUser.activeSelf);
        Do("GameController.ButtonLikeFacebook_Onclick");
        Assert.Contains("toast: Please wait...", Printed);
    }

    [Fact]
    public void TheSavedBalanceAndControlChoiceAreRestoredAtTheNextLaunch()
    {
        Do("ScoreManager.SetMoney 70", "GameController.ButtonCheckTouchScreen_Onclick");
        PlayerPrefs.Save();
        // PlayerPrefs.Save flushes the preferences before the relaunch, so the new scene starts
        // from the stored balance of 70 and the touch-screen choice.
        Launch();
        Assert.Contains("MoneyTop: 70", Screen);
        Assert.Same(Game.spriterCheckClick, Game.buttonCheckTouch.image.overrideSprite);
        Assert.Same(Game.spriterCheckNon, Game.buttonCheck2Jocktick_Touch.image.overrideSprite);
        Assert.False(Game.buttonJocktickShoot.activeSelf);
    }
}
