/*
 * Drives the main-menu dialogs through their button handlers: settings and sound, the advanced
 * control choice and the exit dialog. Each step checks the game state, the dialogs on screen, the
 * printed engine lines or the stored preference.
 */
using UnityEngine;
using Xunit;

public class MenuTests : Play
{
    [Fact]
    public void SettingsOpenAndCloseAndSoundTurnsOffAndOn()
    {
        Do("GameController.ButtonSettingOnclick");
        Assert.Equal(GameStates.SETTING, State);
        Assert.Contains("dialog: DialogSetting", Screen);
        // A second click on the settings button closes the dialog, just as the close button does,
        // and both return the state to INGAME.
        Do("GameController.ButtonSettingOnclick");
        Assert.DoesNotContain("dialog: DialogSetting", Screen);
        Assert.Equal(GameStates.INGAME, State);
        Do("GameController.ButtonSettingOnclick", "GameController.ButtonCloseOnclick");
        Assert.Equal(GameStates.INGAME, State);
        Assert.DoesNotContain("dialog: DialogSetting", Screen);
        Printed.Clear();
        // With sound off the star click prints nothing, while turning sound back on prints exactly
        // one click.
        Do("SoundController.TurnOnAndOffSound", "GameController.ButtonStarOnclick");
        Assert.Empty(Printed);
        Do("SoundController.TurnOnAndOffSound");
        Assert.Equal(new[] { "sound: click" }, Printed);
    }

    [Fact]
    public void TheAdvancedControlDialogSavesTheChoiceAndMovesTheChecks()
    {
        Do("GameController.ButtonAdvanceControl_Onlick");
        Assert.Contains("dialog: DialogAdvanceControl", Screen);
        Do("GameController.ButtonCheckTouchScreen_Onclick");
        // The stored value is 0 for touch screen, 1 for joystick and 2 for both; the shoot
        // joystick is hidden for touch screen and shown again for joystick.
        Assert.Equal(0, PlayerPrefs.GetInt(Config.KEY_TOUCH_TO_FIRE));
        Assert.False(Game.buttonJocktickShoot.activeSelf);
        Do("GameController.ButtonCheckJocktick_Onclick");
        Assert.Equal(1, PlayerPrefs.GetInt(Config.KEY_TOUCH_TO_FIRE));
        Assert.Same(Game.spriterCheckClick, Game.buttonCheckJocktick.image.overrideSprite);
        Assert.Same(Game.spriterCheckNon, Game.buttonCheckTouch.image.overrideSprite);
        Assert.True(Game.buttonJocktickShoot.activeSelf);
        Do("GameController.ButtonCheck_2Jocktick_TouchScreen_Onclick");
        Assert.Equal(2, PlayerPrefs.GetInt(Config.KEY_TOUCH_TO_FIRE));
        Do("GameController.ButtonColse_DailogAdvanceControl_Onclick");
        Assert.DoesNotContain("dialog: DialogAdvanceControl", Screen);
    }

    [Fact]
    public void TheExitDialogOpensClosesAndQuits()
    {
        Do("GameController.Button_ExitGame_Onclick");
        Assert.Contains("dialog: DialogExit", Screen);
        Do("GameController.ButtonNo_DialogExit_Onclick");
        Assert.DoesNotContain("dialog: DialogExit", Screen);
        // A stray key and a No with no dialog open change nothing; Escape then opens the exit
        // dialog from the menu.
        Do("key A", "GameController.ButtonNo_DialogExit_Onclick", "key Escape");
        Assert.Contains("dialog: DialogExit", Screen);
        // The Yes handler makes scene.Do return false and prints quit.
        Assert.False(scene.Do("GameController.ButtonYes_DialogExit_Onlick"));
        Assert.Contains("quit", Printed);
    }
}
