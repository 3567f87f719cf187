/*
 * Keeps the run score and coin balance in static fields that any script can change, and writes
 * them to two UI texts bound in Awake. An instance must have woken before the static methods are
 * called.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScoreManager : MonoBehaviour
{
    public static float score = 0;
    public static float money;
    public static Text text;
    public static Text textMoney;
    public Text tx;
    private static GameController gameController;
    // Use this for initialization
    void Awake()
    {
        gameController = FindObjectOfType(typeof(GameController)) as GameController;
        text = GetComponent<Text>();
        textMoney = tx;
        score = 0;
    }

    /// <summary>
    /// Adds to the score. Above 1e10 the text shows a capped label, while exactly 1e10 still prints
    /// the number.
    /// </summary>
    public static void SetScore(int sc)
    {
        score += sc;
        if (score > 10000000000f)
        {

            text.text = "Score: " + "9999999999+";
        }
        else
        {
            text.text = "Score: " + score;
        }

    }
    /// <summary>
    /// Adds to the balance and saves it at once: a balance of 180 plus 20 stores 200, so collected
    /// coins survive a run that never reaches GameOver.
    /// </summary>
    public static void SetMoney(float amount)
    {
        money += amount;
        User user = gameController.GetUser();
        user.Money = money;
        gameController.SaveUser(user);
        if (money > 10000000000)
        {
            textMoney.text = "9999999999+";
        }
        else
        {
            textMoney.text = money + "";

        }

    }

    /// <summary>
    /// Replaces the balance with an absolute value and updates the text, but saves nothing; the
    /// caller is expected to store it.
    /// </summary>
    public static void SetMoneyWhenBuy(float balance)
    {
        money = balance;
        if (money > 10000000000)
        {
            textMoney.text = "9999999999+";
        }
        else
        {
            textMoney.text = money + "";

        }

    }




    /// <summary>
    /// Money is left untouched, which GameController relies on to measure the coins earned in a
    /// run.
    /// </summary>
    public static void Reset()
    {
        score = 0;
        text.text = "Score: " + score;
    }
}
