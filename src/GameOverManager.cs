/*
 * Ends a run. GameOver raises the static isGameOver flag, has GameController record and show the
 * results, starts UpgradeManager's save coroutine and schedules an interstitial ad.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameOverManager : MonoBehaviour
{
    public PlayerHealth_1 playerHealth;
    public static bool isGameOver;
    public GameController gameController;
    public UpgradeManager upGrade;
    public AdsManager adsManager;
    private int count;
    void Awake()
    {
        gameController = FindObjectOfType(typeof(GameController)) as GameController;
        isGameOver = false;
    }

    public void GameOver()
    {
        isGameOver = true;
        gameController.GameOver();
        StartCoroutine(upGrade.SaveData());
        // count starts at 0, so the 1st, 3rd and 5th game overs show an ad half a second later.
        if (count % 2 == 0)
        {
            Invoke("ShowAds", .5f);
        }
        count++;


    }

    private void ShowAds()
    {
        StartCoroutine(adsManager.ShowAds_Intersitial());
    }

}
