using System;

/// <summary>
/// The saved player. The strings start empty, because the scripts compare them with string.Empty.
/// </summary>
[Serializable]
public class User
{
    public string Id = string.Empty;
    public string Name = string.Empty;
    public string Email = string.Empty;
    public string UrlImage = string.Empty;
    public float HightScore;
    public float Money;
    public float TotalScore;
    public float TotalMoney;
    public float TotalTime;
    public int Top;
}

/// <summary>
/// The leaderboard server's answer: result[0] is the posting user with its rank, then the top list.
/// </summary>
[Serializable]
public class ArrayUser
{
    public User[] result;
}
