/*
 * Shows one gun at a time from the list handed in by GetGun, with next and previous buttons that
 * step a clamped index through it. Each change looks up the gun's sprite by its idGun, refreshes
 * the bullet-count text and recolors the arrows with the two colors read from the arrow images in
 * Start. The arrow buttons also pass the chosen gun to the shooting component and play a click.
 * GetGun needs Start to have run first, or the arrows get default colors.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ShowGunManager : MonoBehaviour
{
    public Image imageShowGun;
    public Image imageNext;
    public Image imagePrevious;
    
    public Sprite[] spriteGun = new Sprite[9];
    public Text textNumberBullet;
    Color colorNext;
    Color colorPrevious;
    List<GunCatorgary> gunCatorgaryList;
    int count;
    public PlayerShooting1 playerShoot;
    GunCatorgary gunCatorgary;
	// Use this for initialization
	void Start ()
    {
        colorNext = imageNext.color;
        colorPrevious = imagePrevious.color;
	}
	public void GetGun(List<GunCatorgary> gunCatList)
    {
        gunCatorgaryList = gunCatList;
        // Starts on the last entry of the list. An empty list makes this -1, and the index lookup
        // on the next line throws.
        count = gunCatList.Count - 1;
        gunCatorgary = gunCatorgaryList[count];
        SetColorImage();
    }
    public void ChangeShowGun(int index)
    {
        // The index is not range-checked here, so it must lie within the list passed to GetGun.
        count = index;
        gunCatorgary = gunCatorgaryList[count];
        SetColorImage();
    }
    public void ButtonNextOnclick()
    {
        count++;
        if (count > gunCatorgaryList.Count -1)
        {
            count = gunCatorgaryList.Count -1;
        }
        gunCatorgary = gunCatorgaryList[count];
        SetColorImage();
        playerShoot.SettingShooting(gunCatorgary);
        SoundController.PlaySound(SoundGame.btnClick);
    }
    public void ButtonPreviousOnclick()
    {
        count--;
        if (count < 0)
        {
            count = 0;
        }
        gunCatorgary = gunCatorgaryList[count];
        playerShoot.SettingShooting(gunCatorgary);
        SetColorImage();
        SoundController.PlaySound(SoundGame.btnClick);
    }
    public void SetText()
    {
        // Counts above 99999 are shown as a fixed label, e.g. 120000 shows "99999+".
        if (gunCatorgary.NumberBullet > 99999)
        {
            textNumberBullet.text = "99999+";
        }
        else
        {
            textNumberBullet.text = gunCatorgary.NumberBullet + "";
        }
     
    }
	void SetColorImage()
    {
        int id = gunCatorgaryList[count].idGun;
        // idGun indexes spriteGun, so every idGun must be below that array's length, which is 9 by
        // default.
        imageShowGun.GetComponent<Image>().sprite = spriteGun[id];
        SetText();
        // With a single gun both arrows get colorPrevious. Otherwise, with 4 guns for example,
        // index 0 gives next colorNext, index 3 gives previous colorNext, and indexes 1 and 2 give
        // both arrows colorNext.
        if (gunCatorgaryList.Count ==1)
        {
            imageNext.color = colorPrevious;
            imagePrevious.color = colorPrevious;
        }
        else
        {
            if (count == 0)
            {
                imageNext.color = colorNext;
                imagePrevious.color = colorPrevious;
            }
            if (count == gunCatorgaryList.Count - 1)
            {
                imageNext.color = colorPrevious;
                imagePrevious.color = colorNext;
            }
            if (count > 0 && count < gunCatorgaryList.Count - 1)
            {
                imageNext.color = colorNext;
                imagePrevious.color = colorNext;
            }
        }
    }
}
