/*
 * Runs the gun upgrade shop. It keeps one GunInfo per gun, mirrors each purchase into the live
 * GunCatorgary objects from GunManager, and saves the GunInfo array to a file. Start either loads
 * that file or seeds gunInfos from the gun categories and writes a first save. Browsing sets
 * idGun, plays the matching "ImageAC_Gun" animation state and refreshes the panel through AddUI.
 * Each purchase checks ScoreManager.money, changes both copies of the gun and runs Buy, which
 * charges the user and saves the user and the gun data. The file holds the array as JSON,
 * Base64-encoded and written by BinaryFormatter as a single string.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using System;
using System.Text;
/// <summary>
/// Saved per-gun record: stats, owned flag, upgrade prices, and percent progress toward each
/// upgrade cap. JsonUtility writes its public fields.
/// </summary>
[Serializable]
public class GunInfo
{
    public int CostGun;
    public int idGun;
    public int damage;
    public float BulletInSecond;
    public float speed;
    public float radius;
    public int NumberBullet;
    public bool isBuy;    
    public int CostDamage;// gia tien
    public int CostRadius;
    public int CostTimeBetweenBullet;
    public int CostNumberBullets;
    public float currentPercentDamage;
    public float currentPercentRadius;
    public float currentPercenBulletInSecond;
    public float maxPercentDamage;
    public float maxPercentRadius;
    public float maxPercentimeBetweenBullet;
}
/// <summary>
/// Wrapper needed because JsonUtility serializes an object's fields and cannot take a bare array at
/// top level.
/// </summary>
[System.Serializable]
public class SaveData_GunInfo_Json
{
    public GunInfo[] result;
}
public class UpgradeManager : MonoBehaviour {
    public GameController gameController;
    public GunManager gunManager;
    public Animator animator;
    public Text textNumberBullet;
    public Text textCost;
    public GameObject gameObjectUpgraderCost;
    public GameObject gameObjCostBullet;
    public GameObject gameDialogPopup;
    public Button buttonDamage;
    public Button buttonRadious;
    public Button buttonReload;
    public Button buttonAddMoreBullet;
    public Text textCostDamage;
    public Text textCostRadious;
    public Text textCostReload;
    public Text textCostAddMore;

    public Sprite spriteMaxDamage;
    public Sprite spriteMaxRadius;
    public Sprite spriteMaxReload;
    public Sprite spriteDamage;
    public Sprite spriteRadius;
    public Sprite spriteReload;
    
    public Image costDamage;
    public Image costRadius;
    public Image costReload;
    public Button buttonBuy;
    public Button btnNext;
    public Button btnPrevious;
    public Image imageDamage;
    public Image imageRadious;
    public Image imageReload;
    public Text textPercentDamage;
    public Text textPercentRadius;
    public Text textPercentReload;
    /// <summary>
    /// Nine slots, matching the 0..8 range that SetColorButton clamps idGun to. Start writes fields
    /// of these entries when no save exists, so each slot must already hold an object.
    /// </summary>
    public GunInfo[] gunInfos = new GunInfo[9];
    private GunCatorgary[] gunCatorgarys;
    string namefile = "DataSystem.dat";
    private SaveData_GunInfo_Json saveDataGun;
    int idGun;
    Color colorNext;
    Color colorPrevious;
    string pathFile;
    public bool isPressButtonBuy = false;
    /// <summary>
    /// Caps for the three upgradable stats. Each upgrade step adds 5% of the cap, not 5% of the
    /// current value.
    /// </summary>
    float maxBulletInSecond = 300;
    float maxRadius = 5;
    int maxDamage = 400;
    /// <summary>
    /// Left offsets for the upgrade-cost panel: xDefaul when the add-bullets button is shown,
    /// xCenter when it is hidden.
    /// </summary>
    float xDefaul = 182f;
    float xCenter = 272f;

    /// <summary>
    /// Throws for any type the formatter asks it to bind. Loading therefore accepts only content
    /// that needs no type binding, such as the single string SaveData writes.
    /// </summary>
    private sealed class StringOnlyBinder : SerializationBinder
    {
        public override Type BindToType(string assemblyName, string typeName)
        {
            throw new SerializationException("Unexpected type in save file: " + typeName);
        }
    }

    private void Start()
    {
        System.Environment.SetEnvironmentVariable("MONO_REFLECTION_SERIALIZER", "yes");
        Application.runInBackground = true;
        pathFile = Application.persistentDataPath + "/" + namefile;
        gunCatorgarys = gunManager.gunCatorgarys;
        colorPrevious = btnPrevious.GetComponent<Image>().color;
        colorNext = btnNext.GetComponent<Image>().color;
        saveDataGun = new SaveData_GunInfo_Json();
        // Sized to the categories, but SaveData replaces result with gunInfos before writing.
        saveDataGun.result = new GunInfo[gunCatorgarys.Length];
        // Without a save, only the stats and the owned flag are copied from the categories. The
        // cost and percent fields keep the values already in gunInfos.
        if (File.Exists(pathFile))
        {          
          StartCoroutine(LoadData());
        }
        else
        {
            for (int i = 0; i < gunCatorgarys.Length; i++)
            {
                GunCatorgary gunCat = gunCatorgarys[i];
                gunInfos[i].idGun = gunCat.idGun;
                gunInfos[i].damage = gunCat.damage;
                gunInfos[i].radius = gunCat.radius;
                gunInfos[i].BulletInSecond = gunCat.BulletInSecond;
                gunInfos[i].NumberBullet = gunCat.NumberBullet;
                gunInfos[i].isBuy = gunCat.isBuy;
            }
            // StartCoroutine runs a coroutine up to its first yield at once, so the load or first
            // save is finished when Start returns.
            StartCoroutine(SaveData());
        }      
    }
    public void ShowGun(int idGun)
    {
        this.idGun = idGun;
        // Animator state names are 1-based: idGun 0 plays "ImageAC_Gun1".
        animator.CrossFade("ImageAC_Gun"+(this.idGun+1),0);
        AddUI(this.idGun);
        SetColorButton();
    }
    /// <summary>
    /// Reaching the max counts as maxed, e.g. 100 of 100 returns true.
    /// </summary>
    private bool CheckMax(float current,float max)
    {
        Debug.Log(current+" ddddd "+max);
        if (current >= max)
        {
            return true;
        }
        return false;
    }

    IEnumerator SetSpriteMaxFor_Button(GunInfo guninfo)
    {
        // Yielding defers the sprite swaps to a later frame, after the rest of AddUI has run.
        yield return new WaitForSeconds(0);
        Debug.Log("Damage");
        if (CheckMax(guninfo.currentPercentDamage,guninfo.maxPercentDamage))
        {
            costDamage.gameObject.SetActive(false);
            buttonDamage.image.sprite = spriteMaxDamage;
        }
        else
        {
            costDamage.gameObject.SetActive(true);
            buttonDamage.image.sprite = spriteDamage;
        }
        Debug.Log("RADIUS");
        if (CheckMax(guninfo.currentPercentRadius, guninfo.maxPercentRadius))
        {
            costRadius.gameObject.SetActive(false);
            buttonRadious.image.sprite = spriteMaxRadius;
        }
        else
        {
            costRadius.gameObject.SetActive(true);
            buttonRadious.image.sprite = spriteRadius;
        }
        Debug.Log("RELOAD");
        // Reload progress is compared with maxPercentimeBetweenBullet, the same cap that
        // ButtonUpgrade_Reload_Onclick checks.
        if (CheckMax(guninfo.currentPercenBulletInSecond, guninfo.maxPercentimeBetweenBullet))
        {
            costReload.gameObject.SetActive(false);
            buttonReload.image.sprite = spriteMaxReload;
        }
        else
        {
            costReload.gameObject.SetActive(true);
            buttonReload.image.sprite = spriteReload;
        }
     
    }
    void AddUI(int id)
    {
        // A negative id leaves the panel unchanged.
        if (id >=0)
        {
            GunInfo guninfo = gunInfos[id];
            
            // Gun 0 shows "99999+" bullets, hides the add-bullets button and moves the cost panel
            // to xCenter. Every other gun shows its own count at xDefaul.
            if (id > 0)
            {
                textNumberBullet.text = "Bullets: " + guninfo.NumberBullet;
                Vector2 offsetMin = gameObjectUpgraderCost.GetComponent<RectTransform>().offsetMin;
                gameObjectUpgraderCost.GetComponent<RectTransform>().offsetMin = new Vector2(xDefaul, offsetMin.y);
                buttonAddMoreBullet.gameObject.SetActive(true);
            }
            else
            {
                textNumberBullet.text = "Bullets: 99999+";
                Vector2 offsetMin = gameObjectUpgraderCost.GetComponent<RectTransform>().offsetMin;
                gameObjectUpgraderCost.GetComponent<RectTransform>().offsetMin = new Vector2(xCenter, offsetMin.y);
                buttonAddMoreBullet.gameObject.SetActive(false);
            }
            textCost.text = guninfo.CostGun + "";
            textCostDamage.text = guninfo.CostDamage + "";
            textCostRadious.text = guninfo.CostRadius + "";
            textCostReload.text = guninfo.CostTimeBetweenBullet + "";
            textCostAddMore.text = guninfo.CostNumberBullets + "";
            // Percents run from 0 to 100, so dividing by 100 gives the Image fill, e.g. 35 fills
            // 0.35.
            imageDamage.fillAmount = (guninfo.currentPercentDamage /100);
            imageRadious.fillAmount = (guninfo.currentPercentRadius / 100);
            imageReload.fillAmount = (guninfo.currentPercenBulletInSecond / 100);
            textPercentDamage.text = guninfo.currentPercentDamage + "";
            textPercentRadius.text = guninfo.currentPercentRadius + "";
            textPercentReload.text = guninfo.currentPercenBulletInSecond + "";
            SetActiveObj_Isbuy(guninfo);
            StartCoroutine(SetSpriteMaxFor_Button(guninfo));
        }
    }
    /// <summary>
    /// Owned guns show the upgrade costs. Unowned guns show the buy button and the bullet cost
    /// instead.
    /// </summary>
    void SetActiveObj_Isbuy(GunInfo gun)
    {
        if (gun.isBuy)
        {
            gameObjectUpgraderCost.SetActive(true);
            buttonBuy.gameObject.SetActive(false);
            gameObjCostBullet.SetActive(false);
        }
        else
        {
            gameObjectUpgraderCost.SetActive(false);
            buttonBuy.gameObject.SetActive(true);
            gameObjCostBullet.SetActive(true);
        }
    }
    public void PlayAnimationDefault()
    {
        animator.CrossFade("null", 0);
    }
    public void ButtonUpgrade_Damage_Onclick()
    {
        SoundController.PlaySound(SoundGame.btnClick);
        int damage = gunCatorgarys[idGun].damage;
        // Once the percent reaches its max, a click only plays the sound.
        if (gunInfos[idGun].currentPercentDamage < gunInfos[idGun].maxPercentDamage)
        {
            int moneyNeedbuy = gunInfos[idGun].CostDamage;
            // A negative balance after paying goes to the dialog as the shortfall; for example,
            // money 150 and cost 200 give -50.
            float moneyAfterBuy = ScoreManager.money- moneyNeedbuy ;
            if (moneyAfterBuy >= 0)
            {
                // Integer step: 400 * 5 / 100 = 20 damage per upgrade, whatever the current
                // damage.
                int damageStep = (maxDamage * 5) / 100;
                damage = damage + damageStep;               
                gunCatorgarys[idGun].damage = damage;
                gunInfos[idGun].damage = damage;
                gunInfos[idGun].currentPercentDamage += 5;
                // The price doubles with each purchase, e.g. 100, 200, 400.
                gunInfos[idGun].CostDamage = gunInfos[idGun].CostDamage * 2;              
                // AddUI runs before Buy, so the panel shows the new stat and price straight away
                // while Buy deducts the money.
                AddUI(idGun);
                StartCoroutine(Buy(moneyNeedbuy));
            }
            else
            {
                gameDialogPopup.SetActive(true);
                gameDialogPopup.GetComponent<DialogNotificaltion>().setText(moneyAfterBuy);
            }
        }
    }
    public void ButtonUpgrade_Radious_Onclick()
    {
        SoundController.PlaySound(SoundGame.btnClick);
        float radius = gunCatorgarys[idGun].radius;
        if (gunInfos[idGun].currentPercentRadius < gunInfos[idGun].maxPercentRadius)
        {
            int moneyNeedbuy = gunInfos[idGun].CostRadius;
            float moneyAfterBuy = ScoreManager.money - moneyNeedbuy;
            if (moneyAfterBuy >= 0)
            {
                // 5 * 5 / 100f = 0.25 radius added per upgrade.
                float radiusStep = (maxRadius * 5) / 100f;
                radius = radius + radiusStep;

                gunCatorgarys[idGun].radius = radius;
                gunInfos[idGun].radius = radius;

                gunInfos[idGun].currentPercentRadius += 5;
                gunInfos[idGun].CostRadius = gunInfos[idGun].CostRadius * 2;
                AddUI(idGun);
                StartCoroutine(Buy(moneyNeedbuy));
            }
            else
            {
                gameDialogPopup.SetActive(true);
                gameDialogPopup.GetComponent<DialogNotificaltion>().setText(moneyAfterBuy);
            }
        }
    }
    public void ButtonUpgrade_Reload_Onclick()
    {
        SoundController.PlaySound(SoundGame.btnClick);
        float reload = gunCatorgarys[idGun].BulletInSecond;
        if (gunInfos[idGun].currentPercenBulletInSecond < gunInfos[idGun].maxPercentimeBetweenBullet)
        {
            int moneyNeedbuy = gunInfos[idGun].CostTimeBetweenBullet;
            float moneyAfterBuy = ScoreManager.money - moneyNeedbuy;
            if (moneyAfterBuy >= 0)
            {
                // 300 * 5 / 100f = 15 added to BulletInSecond per upgrade.
                float reloadStep = (maxBulletInSecond*5)/100f;
                reload = reload + reloadStep;

                gunCatorgarys[idGun].BulletInSecond = reload;
                gunInfos[idGun].BulletInSecond = reload;


                gunInfos[idGun].currentPercenBulletInSecond += 5;
                gunInfos[idGun].CostTimeBetweenBullet = gunInfos[idGun].CostTimeBetweenBullet * 2;
                AddUI(idGun);
                StartCoroutine(Buy(moneyNeedbuy));
            }
            else
            {
                gameDialogPopup.SetActive(true);
                gameDialogPopup.GetComponent<DialogNotificaltion>().setText(moneyAfterBuy);
            }
        }
    }
    public void BuyMoreBullet_Onclick()
    {
        SoundController.PlaySound(SoundGame.btnClick);
        // Extra bullets have no cap. Each purchase adds 200 to both copies, and the price stays
        // the same.
        int moneyNeedbuy = gunInfos[idGun].CostNumberBullets;
        float moneyAfterBuy = ScoreManager.money - moneyNeedbuy;
        if (moneyAfterBuy >= 0)
        {
            gunCatorgarys[idGun].NumberBullet += 200;
            gunInfos[idGun].NumberBullet += 200;
            AddUI(idGun);
            StartCoroutine(Buy(moneyNeedbuy));
        }
        else
        {
            gameDialogPopup.SetActive(true);
            gameDialogPopup.GetComponent<DialogNotificaltion>().setText(moneyAfterBuy);
        }
    }
    #region run ImageAC
    public void ButtonNextOnlick()
    {
        SoundController.PlaySound(SoundGame.btnClick);
        // SetColorButton clamps idGun to 0..8 before the range test. Pressing next on the last gun
        // therefore replays that gun's animation and refreshes its panel.
        idGun++;
        SetColorButton();
        if (idGun <= 8)
        {
            animator.CrossFade("ImageAC_Gun" + (idGun+1), 0f);       
            AddUI(idGun);       
        }
    }
    public void ButtonPreviousOnlick()
    {
        SoundController.PlaySound(SoundGame.btnClick);
        idGun--;
        SetColorButton();
        if (idGun >= 0)
        {
            animator.CrossFade("ImageAC_Gun" + (idGun+1), 0f);
            AddUI(idGun);
        }
    }
    /// <summary>
    /// Sets the owned flag on both copies. Unlike the upgrades, it refreshes only the owned and
    /// unowned widgets, not the whole panel.
    /// </summary>
    public void ButtonBuyOnclick()
    {
        SoundController.PlaySound(SoundGame.btnClick);
        GunInfo gunInfo = gunInfos[idGun];
        float moneyAfterBuy = ScoreManager.money - gunInfo.CostGun;
        if (moneyAfterBuy>=0)
        {         
            isPressButtonBuy = true;
            gunInfo.isBuy = true;         
            gunCatorgarys[idGun].isBuy = true;        
            SetActiveObj_Isbuy(gunInfo);
            StartCoroutine(Buy(gunInfo.CostGun));
        }
        else
        {
            gameDialogPopup.SetActive(true);
            gameDialogPopup.GetComponent<DialogNotificaltion>().setText(moneyAfterBuy);
        }      
    }
    #endregion
    #region Color button
    /// <summary>
    /// Besides recoloring, clamps idGun to 0..8. At either end the arrow pointing outward gets
    /// colorPrevious, and the other gets colorNext.
    /// </summary>
    void SetColorButton()
    {
        if (idGun >=8)
        {
            idGun = 8;
            btnNext.GetComponent<Image>().color = colorPrevious;
            btnPrevious.GetComponent<Image>().color = colorNext;
        }
        if (idGun <= 0)
        {
            idGun = 0;
            btnPrevious.GetComponent<Image>().color = colorPrevious;
            btnNext.GetComponent<Image>().color = colorNext;
        }
        if (idGun > 0 && idGun < 8)
        {
            btnNext.GetComponent<Image>().color = colorNext;
            btnPrevious.GetComponent<Image>().color = colorNext;
        }
    }
    #endregion
    #region SaveData_LoadData
    public IEnumerator SaveData()
    {
        Application.runInBackground = true;
        // Serializes the live gunInfos array, so every change made since loading is included.
        saveDataGun.result = gunInfos;
        string data = JsonUtility.ToJson(saveDataGun);        
        byte[] bytesToEncode = Encoding.UTF8.GetBytes(data);
        // The text goes UTF-8, then Base64, then a formatter string. LoadData undoes these three
        // steps in reverse order.
        string encodedText = Convert.ToBase64String(bytesToEncode);
        BinaryFormatter binary = new BinaryFormatter();
        FileStream file = File.Open(pathFile, FileMode.OpenOrCreate);
        binary.Serialize(file, encodedText);
        file.Close();
        yield return new WaitForSeconds(0);
    }
    public IEnumerator LoadData()
    {      
        if (File.Exists(pathFile))
        {
            Application.runInBackground = true;
            BinaryFormatter binary = new BinaryFormatter();
            binary.Binder = new StringOnlyBinder();
            FileStream file = File.Open(pathFile, FileMode.Open);
            try
            {
                // Deserialize returns the Base64 string. FromBase64String throws if the text is not
                // valid Base64; the file is closed all the same.
                string result = binary.Deserialize(file).ToString();
                byte[] bytesToDecode = Convert.FromBase64String(result);
                string decodedText = Encoding.UTF8.GetString(bytesToDecode);
                saveDataGun = JsonUtility.FromJson<SaveData_GunInfo_Json>(decodedText);
            }
            finally
            {
                file.Close();
            }
            // Runs only after the file is closed and the JSON has been parsed into saveDataGun.
            LoadDataForSystem();
        }
        yield return new WaitForSeconds(0);
    }
    void LoadDataForSystem()
    {
        // The loaded array replaces gunInfos, so its length, not nine, sets how many categories
        // are updated. It must not be longer than gunCatorgarys.
        gunInfos = saveDataGun.result;      
        for (int i = 0; i < gunInfos.Length; i++)
        {
            GunInfo gunInfo = gunInfos[i];
            gunCatorgarys[i].idGun = gunInfo.idGun;
            gunCatorgarys[i].damage = gunInfo.damage;
            gunCatorgarys[i].radius = gunInfo.radius;
            gunCatorgarys[i].BulletInSecond = gunInfo.BulletInSecond;           
            gunCatorgarys[i].isBuy = gunInfo.isBuy;
            // A saved count of 100 or less is replaced on the GunInfo by the category's
            // DefaultNumberBullet, and the category's own count stays as it was. Larger counts,
            // e.g. 250, are copied to the category.
            if (gunInfo.NumberBullet <= 100)
            {
                gunInfo.NumberBullet = gunCatorgarys[i].DefaultNumberBullet;
            }
            else
            {
                gunCatorgarys[i].NumberBullet = gunInfo.NumberBullet;
            }
            
        }
    }
    #endregion
    public IEnumerator Buy(int money)
    {
        // The balance is taken from ScoreManager, not from the stored user, e.g. money 500 and
        // price 200 save 300.
        User user = gameController.GetUser();
        user.Money = ScoreManager.money;
        user.Money -= money;
        ScoreManager.SetMoneyWhenBuy(user.Money);
        gameController.SaveUser(user);
        // Every purchase path ends here, so each one saves both the user and the gun file.
        StartCoroutine(SaveData());
        yield return new WaitForSeconds(0);
    }
}// end class
