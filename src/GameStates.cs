/// <summary>
/// INGAME is the main menu, the state at launch.
/// </summary>
public enum GameStates
{
    INGAME,
    START,
    PLAY,
    PAUSE,
    GAMEOVER,
    SETTING
}

public enum SoundGame
{
    hit,
    point,
    fly,
    btnClick
}
