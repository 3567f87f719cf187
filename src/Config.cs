using UnityEngine;

/// <summary>
/// PlayerPrefs keys, the default user and the number of runs started.
/// </summary>
public static class Config
{
    public const string KEY = "USER";
    public const string KEY_TOUCH_TO_FIRE = "TOUCH_TO_FIRE";
    public const string KEY_SHARE = "SHARE";
    public const string KEY_INVITE = "INVITE";
    // GetUser falls back on this when nothing is saved: Base64 of the UTF-8 JSON of a new User.
    public static string json = System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(JsonUtility.ToJson(new User())));
    public static int countStart = 0;
}
