/*
 * Holds per-gun settings in inspector-filled GunCatorgary entries. When a gun item is tapped, the
 * index goes to UpgradeManager and GameController switches to the upgrade dialog. settingShooting
 * copies one entry's arc, damage, radius and sound onto PlayerShooting1, along with the gun id.
 */
using UnityEngine;

[System.Serializable]
public class GunCatorgary
{
    //damage
    //bulletInSecond
    public ArcReactor_Launcher arc;
    public int idGun;
    public int damage;
    public float BulletInSecond;
    public float speed;
    public float radius;
    //Ammo
    public AudioClip audioClip;
    public int NumberBullet;
    public int DefaultNumberBullet;
    // Buy
    public bool isBuy;

}
public class GunManager : MonoBehaviour
{
    public PlayerShooting1 playerShoot;
    public UpgradeManager upgradeManager;
    public GameController gameController;
    //catorgary gun
    public GunCatorgary[] gunCatorgarys = new GunCatorgary[10];


    void settingShooting(GunCatorgary gunCatorgary, int id)
    {
        playerShoot.arc = gunCatorgary.arc;
        playerShoot.damagePerShoot = gunCatorgary.damage;
        // The delay between bullets is set to 0.2 s for every gun.
        playerShoot.timeBetweenBullets = .2f;
        playerShoot.radius = gunCatorgary.radius;
        playerShoot.gunAudio.clip = gunCatorgary.audioClip;
        playerShoot.idGun = id;
    }

    public void ButtonItemGun_Onclick(int index)
    {
        upgradeManager.ShowGun(index);
        gameController.ButtonCatogaryGunOnclick();
    }


}
