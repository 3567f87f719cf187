using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The notice shown when the player has too little money.
/// </summary>
public class DialogNotificaltion : MonoBehaviour
{
    public Text txtNotification;

    /// <summary>
    /// The value is the balance after paying, so -50 means 50 coins are missing.
    /// </summary>
    public void setText(float money)
    {
        txtNotification.text = "You need " + (-money) + " more coins";
    }
}
