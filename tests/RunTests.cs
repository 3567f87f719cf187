/*
 * Plays runs of the game through button handlers, simulated waits, keys and touches, checking
 * state changes, enemy waves, score and money display, player health, pickups, game-over totals
 * and interstitial ads. Each test begins at the main menu of a freshly launched scene, and
 * StartRun goes through the shop into PLAY.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class RunTests : Play
{
    [Fact]
    public void StartingARunResetsPlayerScoreAndPickupsAndCountsPlayTime()
    {
        // Score, damage and an active coin set before the run show what pressing Play resets:
        // score to 0, health to 100 and the coin hidden.
        Do("ScoreManager.SetScore 40", "PlayerHealth_1.TaskDamage 30");
        Game.coinArray[0].SetActive(true);
        Do("GameController.ButtonStarOnclick");
        Assert.Equal(GameStates.START, State);
        Assert.Contains("dialog: DialogShopping", Screen);
        Do("GameController.ButtonPlayOnclick");
        Assert.Equal(GameStates.PLAY, State);
        Assert.Equal(0, ScoreManager.score);
        Assert.Equal(100, Get<PlayerHealth_1>().currentHealth);
        Assert.False(Game.coinArray[0].activeSelf);
        Assert.True(Game.buttonPause.gameObject.activeSelf);
        Do("wait 2", "PlayerHealth_1.TaskDamage 100");
        Assert.Equal("2.02", Game.txtTime.text);

        // A new run can also start from the gun upgrade dialog reached after game over, and it
        // restores full health as well.
        Do("GameController.ButtonPlayAgainOnClick", "GameController.ButtonCatogaryGunOnclick", "GameController.ButtonPlay_DialogUpGrade_ShowGun_Onclick");
        Assert.Equal(GameStates.PLAY, State);
        Assert.Equal(100, Get<PlayerHealth_1>().currentHealth);
    }

    [Fact]
    public void PauseAndResumeFromTheButtonTheKeysAndThePauseDialog()
    {
        StartRun();
        Do("key Escape");
        Assert.Equal(GameStates.PAUSE, State);
        Assert.Contains("dialog: DialogPauseGame", Screen);
        // While paused the pause button stays visible, switched to the play sprite.
        Assert.True(Game.buttonPause.gameObject.activeSelf);
        Assert.Same(Game.spritePlay, Game.imageButtonPause.sprite);
        // Paused time is not counted.
        Do("wait 1", "key A");
        Assert.Equal(GameStates.PLAY, State);
        Do("GameController.Button_PauseGame_Onclick", "GameController.ButtonContinue_DialoPuase_Onclick");
        Assert.Equal(GameStates.PLAY, State);
        Assert.DoesNotContain("dialog: DialogPauseGame", Screen);
        // New Game from the pause dialog goes back to the shop in START and hides the pause
        // button.
        Do("GameController.Button_PauseGame_Onclick", "GameController.ButtonNewGame_DialoPuase_Onclick");
        Assert.Equal(GameStates.START, State);
        Assert.Contains("dialog: DialogShopping", Screen);
        Assert.False(Game.buttonPause.gameObject.activeSelf);
        Do("GameController.ButtonPlayOnclick", "key Escape", "GameController.ButtonMenu_DialoPuase_Onclick");
        Assert.Equal(GameStates.INGAME, State);
        Assert.Contains("dialog: DialogMainMenu", Screen);
    }

    [Fact]
    public void EnemiesComeInWavesRiseALevelWithTheScoreAndStopWhenThePlayerDies()
    {
        // Before a run starts, waiting spawns no enemies.
        Do("wait 9");
        Assert.Equal(0, Active("Zombunny"));
        StartRun();
        Do("wait 9");
        // Level 1: a Hellephant every 8 s, a ZomBear every 6 s, a Zombunny every 4 s.
        Assert.Equal(new[] { 1, 1, 2 }, new[] { Active("Hellephant"), Active("ZomBear"), Active("Zombunny") });
        Transform bunny = Engine.Active<Transform>().First(t => t.name == "Zombunny");
        // The spawned Zombunny stands at the third spawn point.
        Assert.Equal(Get<EnemyManager>().spawnPoints[2].position, bunny.position);
        // Past the threshold (300 to 500) level 2 spawns a Zombunny every 2 s.
        Do("ScoreManager.SetScore 600", "wait 2.1");
        // The two Zombunnies from level 1 plus one spawned within the 2.1 s make three.
        Assert.Equal(3, Active("Zombunny"));
        Do("PlayerHealth_1.TaskDamage 100", "wait 10");
        // After the player dies, ten more seconds add no enemy.
        Assert.Equal(3, Active("Zombunny"));
        Do("GameController.ButtonPlayAgainOnClick", "GameController.ButtonPlayOnclick");
        Assert.Equal(0, Active("Zombunny") + Active("ZomBear") + Active("Hellephant"));
        Assert.True(Get<EnemyManager>().core.isPlaying);
    }

    [Fact]
    public void ScoreAndMoneyAreAddedShownCappedAndSaved()
    {
        Do("ScoreManager.SetScore 5", "ScoreManager.SetScore 7");
        // Scores add up, 5 + 7 = 12, and the displayed text itself begins with its own Score
        // label.
        Assert.Contains("Score: Score: 12", Screen);
        Do("ScoreManager.SetMoney 20");
        Assert.Contains("MoneyTop: 20", Screen);
        Assert.Equal(20, SavedUser.Money);
        // SetMoneyWhenBuy replaces the shown balance with 7 but leaves the saved money at 20.
        Do("ScoreManager.SetMoneyWhenBuy 7");
        Assert.Contains("MoneyTop: 7", Screen);
        Assert.Equal(20, SavedUser.Money);
        Do("ScoreManager.Reset");
        Assert.Contains("Score: Score: 0", Screen);
        for (int i = 0; i < 5; i++) Do("ScoreManager.SetScore 2147483647");
        Do("ScoreManager.SetMoney 1");
        // Five additions of int.MaxValue reach 10737418235, above 9999999999, so the display caps
        // instead of wrapping; SetMoney 1 adds to the shown 7, giving 8.
        Assert.Contains("Score: Score: 9999999999+", Screen);
        Assert.Contains("MoneyTop: 8", Screen);
        // Twenty billion is beyond the int range, yet it is accepted and shown capped.
        Do("ScoreManager.SetMoney 20000000000");
        Assert.Contains("MoneyTop: 9999999999+", Screen);
    }

    [Fact]
    public void DamageFlashesAndKillsOnceHealingIsCappedAndResetRestores()
    {
        StartRun();
        PlayerHealth_1 player = Get<PlayerHealth_1>();
        Do("PlayerHealth_1.TaskDamage 30");
        Assert.Equal(70, player.HealthSider.value);
        // A hit sets the damage overlay to the flash colour's alpha, and within one second it
        // fades below 0.01.
        Assert.Equal(player.flashColor.a, player.damageImage.color.a);
        Do("wait 1");
        Assert.True(player.damageImage.color.a < .01f);
        Do("PlayerHealth_1.IncreasedBlood 50");
        // Healing 50 from 70 stops at 100.
        Assert.Equal(100, player.currentHealth);
        Do("PlayerHealth_1.TaskDamage 80", "PlayerHealth_1.TaskDamage 80");
        // Health is not clamped at zero: 100 - 80 = 20, then 20 - 80 = -60; the hit that crosses
        // zero plays the death sound once, ends the run and disables movement.
        Assert.Equal(-60, player.currentHealth);
        Assert.Single(Printed, "sound: death");
        Assert.Equal(GameStates.GAMEOVER, State);
        Assert.False(player.GetComponent<PlayerMovement>().enabled);
        Do("PlayerHealth_1.ResetPlayer");
        Assert.Equal(100, player.HealthSider.value);
        Assert.True(player.GetComponent<PlayerMovement>().enabled);
        Assert.False(player.isDeath);
    }

    [Fact]
    public void PickupsPayHealAndDisappear()
    {
        StartRun();
        Do("touch Coin");
        Assert.Equal(50, SavedUser.Money);
        Assert.Equal("50", Game.txtMoneyTop.text);
        // The coin pays 50 and is removed from the scene.
        Assert.Null(Engine.Find("Coin"));
        Do("PlayerHealth_1.TaskDamage 30", "touch Heart");
        // 70 after the damage plus the heart gives 80, so a heart heals 10.
        Assert.Equal(80, Get<PlayerHealth_1>().currentHealth);
        Assert.Null(Engine.Find("Heart"));
        GameObject coin = Game.coinArray[0];
        coin.SetActive(true);
        coin.GetComponent<CoinManager>().SetDeActive();
        Do("wait 9.9");
        // After SetDeActive the coin stays up for 9.9 s and is gone by 10 s.
        Assert.True(coin.activeSelf);
        Do("wait 0.1");
        Assert.False(coin.activeSelf);
    }

    [Fact]
    public void GameOverKeepsTheHighScoreAddsTheTotalsAndShowsAnAdEveryOtherTime()
    {
        string guns = Path.Combine(data, "DataSystem.dat");
        // Deleting the gun data file shows that game over writes it again.
        File.Delete(guns);
        StartRun();
        Do("ScoreManager.SetScore 120", "touch Coin", "wait 1", "PlayerHealth_1.TaskDamage 100", "wait 0.5");
        Assert.Contains("dialog: DialogGameOver", Screen);
        Assert.Contains("Money: 50", Screen);
        Assert.Contains("TotalMoney: 50", Screen);
        Assert.Contains("HightScore: 120", Screen);
        Assert.Contains("TotalScore: 120", Screen);
        Assert.True(File.Exists(guns));
        User user = SavedUser;
        // First game over: high score and total score both 120, money and total money both 50 from
        // the one coin.
        Assert.Equal(new[] { 120f, 120f, 50f, 50f }, new[] { user.HightScore, user.TotalScore, user.Money, user.TotalMoney });
        Assert.True(user.TotalTime > 1);
        Assert.Single(Printed, l => l.StartsWith("ad: admob interstitial"));
        for (int run = 0; run < 2; run++)
            Do("GameController.ButtonPlayAgainOnClick", "GameController.ButtonPlayOnclick", "ScoreManager.SetScore 50", "PlayerHealth_1.TaskDamage 100", "wait 0.5");
        // Two more runs of 50 leave the high score at 120, raise the total to 120 + 50 + 50 = 220
        // and, with no coin taken, keep total money at 50.
        Assert.Equal(new[] { 120f, 220f, 50f }, new[] { SavedUser.HightScore, SavedUser.TotalScore, SavedUser.TotalMoney });
        // Three game overs printed two interstitials, the first and the third.
        Assert.Equal(2, Printed.Count(l => l.StartsWith("ad: admob interstitial")));
    }

    [Fact]
    public void WithoutAnAdMobAdTheStartAppAdIsShown()
    {
        System.Environment.SetEnvironmentVariable("ADMOB_FAIL", "1");
        // Relaunching applies ADMOB_FAIL, which the base constructor had cleared before its own
        // launch.
        Launch();
        StartRun();
        Do("PlayerHealth_1.TaskDamage 100", "wait 0.5");
        Assert.Contains("ad: startapp interstitial", Printed);
        Assert.DoesNotContain(Printed, l => l.StartsWith("ad: admob"));
    }
}
