/*
 * Holds the current gun's stats for the player; SettingShooting overwrites all of them at once
 * from a GunCatorgary, including the clip on gunAudio.
 */
using UnityEngine;

public class PlayerShooting1 : MonoBehaviour
{
    public ArcReactor_Launcher arc;
    public int damagePerShoot;
    public float timeBetweenBullets;
    public float radius;
    public AudioSource gunAudio;
    public int idGun;

    /// <summary>
    /// Copies the gun's stats into the shooter, as GunManager.settingShooting does.
    /// </summary>
    public void SettingShooting(GunCatorgary gunCatorgary)
    {
        arc = gunCatorgary.arc;
        damagePerShoot = gunCatorgary.damage;
        // The interval is set to 0.2 seconds whatever gun is passed.
        timeBetweenBullets = .2f;
        radius = gunCatorgary.radius;
        gunAudio.clip = gunCatorgary.audioClip;
        idGun = gunCatorgary.idGun;
    }
}
