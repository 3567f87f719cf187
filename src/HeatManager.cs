/*
 * A health pickup. When an object tagged Player enters its trigger, it restores 10 health and
 * hides itself; SetDeActive instead hides it after 10 seconds.
 */
using UnityEngine;

public class HeatManager : MonoBehaviour
{
    PlayerHealth_1 playerHealth;
    // Use this for initialization
    void Start()
    {
        // Looked up by type once at Start and used on every pickup.
        playerHealth = FindObjectOfType(typeof(PlayerHealth_1)) as PlayerHealth_1;
    }

    public void SetDeActive()
    {
        Invoke("DeActive", 10);
    }

    void DeActive()
    {
        gameObject.SetActive(false);
    }

    void OnTriggerEnter(Collider other)
    {
        Debug.Log("eeeeeeeeeeeee");
        if (other.CompareTag("Player"))
        {
            playerHealth.IncreasedBlood(10);
            gameObject.SetActive(false);
        }
    }
}
