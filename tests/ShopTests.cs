/*
 * Exercises the gun shop: buying and upgrading a gun with the coins it costs, the caps on
 * upgrades, navigation across the nine guns, the in-run gun switcher and earning coins from a
 * video ad. Purchases and upgrades are checked on screen, in the saved user and, after a relaunch,
 * in the reloaded gun data.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class ShopTests : Play
{
    /// <summary>
    /// Both shortcuts call Get each time, so after a relaunch they read the new scene.
    /// </summary>
    UpgradeManager Upgrade => Get<UpgradeManager>();
    GunCatorgary[] Guns => Get<GunManager>().gunCatorgarys;

    [Fact]
    public void BuyingAndUpgradingAGunChargesSavesAndIsLoadedAtTheNextLaunch()
    {
        Do("ScoreManager.SetMoney 1400", "GunManager.ButtonItemGun_Onclick 1");
        Assert.Contains("dialog: DialogUpgrade", Screen);
        // Gun index 1 shows the animator state named Gun2; the state names count from one.
        Assert.Equal("ImageAC_Gun2", Upgrade.animator.state);
        Assert.Contains("GunCost: 1000", Screen);
        Do("UpgradeManager.ButtonBuyOnclick");
        Assert.False(Upgrade.buttonBuy.gameObject.activeSelf);
        Assert.True(Upgrade.gameObjectUpgraderCost.activeSelf);
        Do("UpgradeManager.ButtonUpgrade_Damage_Onclick", "UpgradeManager.ButtonUpgrade_Radious_Onclick", "UpgradeManager.ButtonUpgrade_Reload_Onclick");
        Assert.Equal(new[] { 50, 1.5f, 21 }, new[] { Guns[1].damage, Guns[1].radius, Guns[1].BulletInSecond });
        Assert.Contains("PercentDamage: 5", Screen);
        Assert.Contains("CostDamageText: 200", Screen);
        // 1400 - 1000 for the gun - 3 × 100 for the first step of each upgrade leaves 100, and the
        // next damage step is shown at 200.
        Assert.Equal(100, SavedUser.Money);
        Assert.Equal("100", Game.txtMoneyTop.text);
        Do("UpgradeManager.BuyMoreBullet_Onclick");
        Assert.Contains("dialog: DialogNotification", Screen);
        // Extra bullets cost more than the 100 held, so a notification asks for 100 more; with 200
        // the purchase brings the gun to 300 bullets and the balance to 0.
        Assert.Contains("Notification: You need 100 more coins", Screen);
        Do("ScoreManager.SetMoney 100", "UpgradeManager.BuyMoreBullet_Onclick");
        Assert.Equal(300, Guns[1].NumberBullet);
        Assert.Equal(0, SavedUser.Money);

        PlayerPrefs.Save();
        Launch();
        // After the relaunch the bought flag, the upgraded stats, the bullets and the radius
        // percent all come back from storage.
        Assert.True(Guns[1].isBuy);
        Assert.Equal(new[] { 50, 1.5f, 21, 300 }, new[] { Guns[1].damage, Guns[1].radius, Guns[1].BulletInSecond, Guns[1].NumberBullet });
        Assert.Equal(5, Upgrade.gunInfos[1].currentPercentRadius);
    }

    [Fact]
    public void AnUpgradeStopsAtItsMaxPercentAndShowsTheMaxSprite()
    {
        Do("ScoreManager.SetMoney 200000", "GunManager.ButtonItemGun_Onclick 0");
        Assert.Contains("Bullets: Bullets: 99999+", Screen);
        // Gun 0 shows its bullets as 99999+, and its buy-more-bullets button is hidden.
        Assert.False(Upgrade.buttonAddMoreBullet.gameObject.activeSelf);
        for (int i = 0; i < 11; i++) Do("UpgradeManager.ButtonUpgrade_Damage_Onclick");
        // Ten steps of 5 percent, costing 100, 200, ... 51200; the eleventh charges nothing.
        Assert.Equal(50, Upgrade.gunInfos[0].currentPercentDamage);
        // Costs double per step: 100 × (1 + 2 + ... + 512) = 100 × 1023 = 102300.
        Assert.Equal(200000 - 102300, SavedUser.Money);
        // Each of the ten steps adds 20 damage to gun 0's base of 20, giving 220.
        Assert.Equal(20 + 10 * 20, Guns[0].damage);
        Assert.Same(Upgrade.spriteMaxDamage, Upgrade.buttonDamage.image.sprite);
        Assert.False(Upgrade.costDamage.gameObject.activeSelf);
        // Only the maxed damage cost is hidden; the radius cost stays shown.
        Assert.True(Upgrade.costRadius.gameObject.activeSelf);
    }

    [Fact]
    public void NextAndPreviousStayWithinTheNineGuns()
    {
        Do("GunManager.ButtonItemGun_Onclick 8", "UpgradeManager.ButtonNextOnlick");
        Assert.Equal("ImageAC_Gun9", Upgrade.animator.state);
        // At the ninth gun Next stays put and its button is greyed to 0.6, while Previous stays
        // white.
        Assert.Equal(new Color(.6f, .6f, .6f), Upgrade.btnNext.image.color);
        Assert.Equal(Color.white, Upgrade.btnPrevious.image.color);
        Do("UpgradeManager.ButtonPreviousOnlick");
        Assert.Equal("ImageAC_Gun8", Upgrade.animator.state);
        Do("GunManager.ButtonItemGun_Onclick 0", "UpgradeManager.ButtonPreviousOnlick");
        // At the first gun Previous stays on Gun1.
        Assert.Equal("ImageAC_Gun1", Upgrade.animator.state);
        Do("UpgradeManager.ButtonNextOnlick");
        Assert.Equal("ImageAC_Gun2", Upgrade.animator.state);
    }

    [Fact]
    public void TheGunSwitcherStartsOnTheLastBoughtGunAndSetsTheShooter()
    {
        Do("ScoreManager.SetMoney 3000", "GunManager.ButtonItemGun_Onclick 1", "UpgradeManager.ButtonBuyOnclick",
            "GunManager.ButtonItemGun_Onclick 2", "UpgradeManager.ButtonBuyOnclick", "ShowGunManager.GetGun");
        ShowGunManager show = Get<ShowGunManager>();
        PlayerShooting1 shooter = Get<PlayerShooting1>();
        // GetGun shows the last bought gun, index 2, with its 100 bullets.
        Assert.Same(show.spriteGun[2], show.imageShowGun.sprite);
        Assert.Contains("GunBullets: 100", Screen);
        Do("ShowGunManager.ButtonNextOnclick");
        // Next from gun 2 leaves the shooter on gun 2 with 40 damage per shot.
        Assert.Equal(new[] { 2, 40 }, new[] { shooter.idGun, shooter.damagePerShoot });
        Do("ShowGunManager.ButtonPreviousOnclick", "ShowGunManager.ButtonPreviousOnclick", "ShowGunManager.ButtonPreviousOnclick");
        // Three Previous clicks go 2, 1, 0 and stop at 0, where the shooter takes gun 0's damage,
        // fire interval and sound and Previous is greyed.
        Assert.Same(show.spriteGun[0], show.imageShowGun.sprite);
        Assert.Contains("GunBullets: 99999+", Screen);
        Assert.Equal(new[] { 0, 20 }, new[] { shooter.idGun, shooter.damagePerShoot });
        Assert.Equal(.2f, shooter.timeBetweenBullets);
        Assert.Equal("gun1", shooter.gunAudio.clip.name);
        Assert.Equal(new Color(.6f, .6f, .6f), show.imagePrevious.color);
        Assert.Equal(Color.white, show.imageNext.color);
        // Changing the shown gun directly shows that gun's bullets too.
        Do("ShowGunManager.ChangeShowGun 2");
        Assert.Same(show.spriteGun[2], show.imageShowGun.sprite);
        Assert.Contains("GunBullets: 100", Screen);
    }

    [Fact]
    public void AWatchedVideoGivesCoinsAndBackReturnsToWhereFreeCoinsWasOpened()
    {
        Do("GameController.ButtonFreeCoins_DialogMainMenu_Onclick");
        Assert.Contains("dialog: DialogFreeScore", Screen);
        Do("GameController.Button_WatchAds_Onclick");
        Assert.Contains("toast: YOU EARNED 300 COIN", Printed);
        // A finished video pays 300 coins straight into the saved user.
        Assert.Equal(300, SavedUser.Money);
        Do("GameController.ButtonBack_FreeCoins_Onclick");
        Assert.Contains("dialog: DialogMainMenu", Screen);
        Assert.Equal(GameStates.INGAME, State);
        Do("GameController.ButtonStarOnclick", "GameController.ButtonCatogaryGunOnclick", "GameController.ButtonFreeCoins_DialogUpGrade_Onclick", "GameController.ButtonBack_FreeCoins_Onclick");
        // Back returns to the dialog free coins was opened from, here the upgrade dialog in START
        // rather than the main menu.
        Assert.Contains("dialog: DialogUpgrade", Screen);
        Assert.Equal(GameStates.START, State);
        Assert.DoesNotContain("dialog: DialogFreeScore", Screen);
    }

    [Fact]
    public void OnlyAFinishedVideoPays()
    {
        Environment.SetEnvironmentVariable("ADS_RESULT", "Skipped");
        Do("GameController.Button_WatchAds_Onclick");
        Environment.SetEnvironmentVariable("ADS_READY", "0");
        Do("GameController.Button_WatchAds_Onclick");
        Assert.Contains("toast: Video ads is not ready, please try again", Printed);
        // The skipped video printed the single ad line, the second click with ads not ready
        // printed only a toast, and neither paid.
        Assert.Single(Printed, l => l.StartsWith("ad:"));
        Assert.Equal(0, SavedUser.Money);
    }
}
