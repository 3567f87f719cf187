using UnityEngine;

public class EnemyHealth_1 : MonoBehaviour
{
    public int startingHealth = 100;
    public int currentHealth;

    void Awake()
    {
        currentHealth = startingHealth;
    }

    /// <summary>
    /// Back to full health, for an enemy taken again from the pool.
    /// </summary>
    public void Reset()
    {
        currentHealth = startingHealth;
    }
}
