/*
 * Tracks the player's health, drives a red damage flash on a UI image, and handles death and
 * respawn. TaskDamage lowers health, updates the slider and sets a flag that Update turns into a
 * full flash before fading back to clear. When health first reaches zero, Death stops movement,
 * plays the death clip, fires "Die" and calls the game-over manager. ResetPlayer undoes that state
 * and puts back the attack clip that Death swapped out.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
public class PlayerHealth_1 : MonoBehaviour {
    Animator anim;
    AudioSource audioAttack;
    PlayerMovement playMove;
    public int startHealth = 100;
    public int currentHealth;
    public Slider HealthSider;
    public Image damageImage;
    public AudioClip deathClip;
    public AudioClip attackClip;
    public bool isDeath;
    public float flashSpeed = 5f;
    public Color flashColor = new Color(1f, 0f, 0f, 1f);
    bool damage;
    public GameOverManager gameOverManager;
    /// <summary>
    /// Captured in Awake so that ResetPlayer can return the player to where the scene first placed
    /// it.
    /// </summary>
    Vector3 startPosition;
	// Use this for initialization
	void Awake () {
        anim = GetComponent<Animator>();
        audioAttack = GetComponent<AudioSource>();
        playMove = GetComponent<PlayerMovement>();
        currentHealth = startHealth;
        startPosition = transform.position;
    }
	
	// Update is called once per frame
	void Update () {
        if (damage)
        {
            damageImage.color = flashColor;
        }
        else
        {
            damageImage.color = Color.Lerp(damageImage.color, Color.clear, flashSpeed * Time.deltaTime);
        }
        // Cleared every frame, so the full flash color shows only in the frame after a hit. Later
        // frames lerp toward clear, e.g. flashSpeed 5 at 60 fps moves about 8% of the way each
        // frame.
        damage = false;
    }
    public void TaskDamage(int amount)
    {
            currentHealth -= amount;
            HealthSider.value = currentHealth;
            audioAttack.Play();
            damage = true;  
            // The isDeath check keeps hits on a dead player from running Death again, while health
            // itself can keep dropping below zero.
            if(currentHealth <= 0 && !isDeath)
            {
                Death();
            }
    }
    public void IncreasedBlood(int amount)
    {
        currentHealth += amount;
        // Caps healing at startHealth, e.g. 90 + 25 gives 100, not 115.
        if (currentHealth >startHealth)
        {
            currentHealth = startHealth;
        }
        HealthSider.value = currentHealth;
    }
    void Death()
    {
        isDeath = true;
        playMove.enabled = false;
        audioAttack.clip = deathClip;
        audioAttack.Play();
        // Clears any pending "Reset" trigger so it cannot fire after "Die".
        anim.ResetTrigger("Reset");
        anim.SetTrigger("Die");
        gameOverManager.GameOver();
    }
    public void ResetPlayer()
    {
        anim.SetTrigger("Reset");
        transform.position = startPosition;
        currentHealth = startHealth;
        isDeath = false;
        playMove.enabled = true;
        audioAttack.clip = attackClip;   
        HealthSider.value = currentHealth;
    }
}
