/*
 * Runs the menu and game-state flow. Button handlers move between animated dialogs, set
 * currentStates and mostly play a click sound, and Update reads that state each frame to route the
 * Escape or A key, count play time and show the pause button. A run starts in PlayAgain, which
 * resets the player, enemies, score and pooled pickups and notes the starting coin balance.
 * GameOver then adds the run's score, coins and time into the User record. That record is stored
 * in PlayerPrefs as Base64-encoded JSON by GetUser and SaveUser, which ScoreManager also calls to
 * persist coins as they change.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;
using System;

public class GameController : MonoBehaviour
{
    /// <summary>
    /// Update shows this only in PLAY and hides it in every state except PLAY and PAUSE, so it
    /// stays on screen as the resume control while paused.
    /// </summary>
    public Button buttonPause;
    /// <summary>
    /// These dialogs are driven through their animators, so Show and Hidden start transitions
    /// rather than toggling the object; DialogExit and DialogAdvanceControl are plain objects
    /// switched with SetActive.
    /// </summary>
    public PopUpController DialogMainMenu;
    public PopUpController DialogShopping;
    public PopUpController DialogSetting;
    public PopUpController DialogHightScore;
    public PopUpController DialogFreeScore;
    public PopUpController DialogUpgrade;
    public GameObject DialogExit;
    public GameObject DialogAdvanceControl;
    public PopUpController DialogPauseGame;
    public PopUpController DialogGameOver;
    public ShareManager shareManager;
    public FaceBookMananger faceManager;
    public PlayerHealth_1 playerHealth;
    public EnemyManager enemyManager;
    public AdsManager adsManager;

    /// <summary>
    /// Prefabs cloned into the heartArray and coinArray pools in Start.
    /// </summary>
    public GameObject Heart;
    public GameObject Coin;

    /// <summary>
    /// Set once in Start from the stored balance.
    /// </summary>
    public Text txtMoneyTop;

    /// <summary>
    /// The six result texts below are filled only by GameOver: best score, run time and run coins,
    /// each beside its lifetime total.
    /// </summary>
    public Text txtHightScore;
    public Text txtToltalScore;

    public Text txtMoney;
    public Text txtToltalMoney;

    public Text txtTime;
    public Text txtToltalTime;

    /// <summary>
    /// spritePause is shown on the pause button while playing, spritePlay while paused.
    /// </summary>
    public Sprite spritePause;
    public Sprite spritePlay;
    public Image imageButtonPause;

    /// <summary>
    /// Control-mode choices act as a radio group: the selected button gets spriterCheckClick and
    /// the other two get spriterCheckNon.
    /// </summary>
    public Button buttonCheckTouch;
    public Button buttonCheckJocktick;
    public Button buttonCheck2Jocktick_Touch;
    public Sprite spriterCheckNon;
    public Sprite spriterCheckClick;

    /// <summary>
    /// Hidden in control mode 0 and shown in modes 1 and 2.
    /// </summary>
    public GameObject buttonJocktickShoot;

    /// <summary>
    /// Update, the pause toggle and ButtonBack_HightScore_Onclick all branch on this value, so each
    /// handler that changes screens must also set it.
    /// </summary>
    private GameStates currentStates;
    [HideInInspector]
    public GameObject[] heartArray;
    [HideInInspector]
    public GameObject[] coinArray;
    [HideInInspector]
    public User user;

    /// <summary>
    /// Seconds of play in the current run; it grows only in PLAY, so paused time is excluded, and
    /// PlayAgain sets it back to 0.
    /// </summary>
    float time;
    /// <summary>
    /// Coin balance when the run began; GameOver subtracts it from the live balance to get the
    /// run's earnings.
    /// </summary>
    float moneyStartRun;
    ShowOptions options;
    /// <summary>
    /// True when the free-coins dialog was opened from the main menu, false when opened from the
    /// upgrade dialog; ButtonBack_FreeCoins_Onclick uses it to choose where to return.
    /// </summary>
    private bool isCallFromMainMenue;
    /// <summary>
    /// Tracks whether the settings panel is open, so that handlers leaving the main menu can close
    /// it first.
    /// </summary>
    private bool isShowSetting;
    ListContent listContent;

    void Start()
    {
        // Found once by type; the leaderboard handlers and SetDefault use it.
        listContent = FindObjectOfType(typeof(ListContent)) as ListContent;
        // Starts hidden; Update shows it once the state becomes PLAY.
        buttonPause.gameObject.SetActive(false);
        DialogMainMenu.Show();
        //set Default
        heartArray = new GameObject[3];
        coinArray = new GameObject[6];
        for (int i = 0; i < heartArray.Length; i++)
        { 
            heartArray[i] = Instantiate(Heart);
            heartArray[i].SetActive(false);
        }
        for (int i = 0; i < coinArray.Length; i++)
        {
            coinArray[i] = Instantiate(Coin);
            coinArray[i].SetActive(false);
        }

        // On first launch there is no saved record, so a default User is written and flushed at
        // once; from then on GetUser always finds a stored value.
        if (!PlayerPrefs.HasKey(Config.KEY))
        {
            user = new User();
            SaveUser(user);
            PlayerPrefs.Save();
        }
        // Reading the record back rather than keeping the new object means user always matches
        // what was stored.
        user = GetUser();
        // ScoreManager.money is the live balance from here on; GameOver works out the coins earned
        // in a run as the difference from the balance that PlayAgain noted when the run started.
        ScoreManager.money = user.Money;
        txtMoneyTop.text = user.Money + "";
        // Mode 0 selects the touch button and hides the shoot button. Mode 1 selects the joystick
        // button. Any other value, including the default 2, selects the combined button. Modes 1
        // and 2 both show the shoot button.
        if (CheckChooseControl() == 0)
        {
            buttonJocktickShoot.SetActive(false);
            buttonCheckTouch.image.overrideSprite = spriterCheckClick;
            buttonCheckJocktick.image.overrideSprite = spriterCheckNon;
            buttonCheck2Jocktick_Touch.image.overrideSprite = spriterCheckNon;
        }
        else if (CheckChooseControl() == 1)
        {
            buttonCheckJocktick.image.overrideSprite = spriterCheckClick;
            buttonCheckTouch.image.overrideSprite = spriterCheckNon;
            buttonCheck2Jocktick_Touch.image.overrideSprite = spriterCheckNon;
            buttonJocktickShoot.SetActive(true);
        }
        else
        {
            buttonCheckJocktick.image.overrideSprite = spriterCheckNon;
            buttonCheckTouch.image.overrideSprite = spriterCheckNon;
            buttonCheck2Jocktick_Touch.image.overrideSprite = spriterCheckClick;
            buttonJocktickShoot.SetActive(true);
        }

    }

    void Update()
    {
        // Escape is the Android back button. In INGAME it opens the exit confirmation, PLAY and
        // PAUSE toggle the pause dialog, and START, SETTING and GAMEOVER ignore it.
        if (Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.A))
        {
            switch (currentStates)
            {
                case GameStates.INGAME:
                    {
                        ExitGame();
                    }
                    break;
                case GameStates.START:
                    {

                    }
                    break;
                case GameStates.PLAY:
                    {
                        Button_PauseGame_Onclick();
                    }
                    break;
                case GameStates.PAUSE:
                    {
                        Button_PauseGame_Onclick();
                    }
                    break;
                case GameStates.GAMEOVER:
                    {

                    }
                    break;
                default:
                    break;
            }

        }

        // Time.deltaTime is summed only while playing; for example, 60 frames of about 0.0167 s
        // add roughly 1 second.
        if (currentStates == GameStates.PLAY)
        {
            time += Time.deltaTime;
            
            // Runs once on each entry into PLAY and resets the sprite, so the button never shows
            // the play icon during a run.
            if (!buttonPause.gameObject.activeSelf)
            {
                buttonPause.gameObject.SetActive(true);
                imageButtonPause.sprite = spritePause;
            }
        }
        else
        {
            if (buttonPause.gameObject.activeSelf && currentStates != GameStates.PAUSE) 
            {
                buttonPause.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Toggles between PLAY and PAUSE; in any other state only the click sound plays.
    /// </summary>
    public void Button_PauseGame_Onclick()
    {
        if (currentStates == GameStates.PLAY)
        {
            currentStates = GameStates.PAUSE;
            DialogPauseGame.Show();
            imageButtonPause.sprite = spritePlay;
        }
        else if (currentStates == GameStates.PAUSE) 
        {
            currentStates = GameStates.PLAY;
            DialogPauseGame.Hidden();
            imageButtonPause.sprite = spritePause;
        }
        SoundController.PlaySound(SoundGame.btnClick);
    }

    /// <summary>
    /// Opens the shop from the main menu and closes the settings panel if it was open, so
    /// isShowSetting stays in step with the panel.
    /// </summary>
    public void ButtonStarOnclick()
    {
        currentStates = GameStates.START;
        DialogShopping.Show();
        DialogMainMenu.Hidden();
        if (isShowSetting)
        {
            DialogSetting.IsShowDialogSetting(false);
            isShowSetting = false;
        }

        SoundController.PlaySound(SoundGame.btnClick);
    }

    /// <summary>
    /// Opening the panel sets SETTING; closing it from here sets INGAME, as ButtonCloseOnclick does.
    /// </summary>
    public void ButtonSettingOnclick()
    {
        SoundController.PlaySound(SoundGame.btnClick);
        if (!isShowSetting)
        {
            currentStates = GameStates.SETTING;
            // Sets the main menu animator's isMoveRight flag while the panel is open; every
            // handler that returns to the main menu clears it again.
            DialogMainMenu.MoveRight(true);
            DialogSetting.gameObject.SetActive(true);
            DialogSetting.IsShowDialogSetting(true);
            isShowSetting = true;
        }
        else
        {
            currentStates = GameStates.INGAME;
            DialogMainMenu.MoveRight(false);
            DialogSetting.IsShowDialogSetting(false);
            isShowSetting = false;

        }
    }

    /// <summary>
    /// Needs a connection, otherwise it shows a toast only. It sets INGAME so that
    /// ButtonBack_HightScore_Onclick returns to the main menu.
    /// </summary>
    public void ButtonLeaderBoardOnclick()
    {
        SoundController.PlaySound(SoundGame.btnClick);
        if (faceManager.InternetStatus())
        {

            if (isShowSetting)
            {
                DialogSetting.IsShowDialogSetting(false);
                isShowSetting = false;
            }
            currentStates = GameStates.INGAME;
            DialogMainMenu.Hidden();
            DialogHightScore.Show();
            // Reads a fresh record from PlayerPrefs rather than the cached field, so the latest
            // saved score and coins are shown and posted.
            User _user = GetUser();
            faceManager.ShowUI(_user);
            // The record is posted to the server only when the Facebook SDK reports a login or the
            // stored Id is non-empty.
            if (Facebook.Unity.FB.IsLoggedIn || _user.Id != string.Empty)
            {
                faceManager.isShowLeaderboard = true;
                listContent.PostUserToServer(_user);
            }
        }
        else
        {
            shareManager.ShowToast("No internet, Please check your internet connection and try again");
        }
    }

    /// <summary>
    /// Marks the main menu as the caller so the back button returns there.
    /// </summary>
    public void ButtonFreeCoins_DialogMainMenu_Onclick()
    {
        if (isShowSetting)
        {
            DialogSetting.IsShowDialogSetting(false);
            isShowSetting = false;
        }
        currentStates = GameStates.START;
        DialogMainMenu.Hidden();
        DialogFreeScore.Show();
        isCallFromMainMenue = true;
        SoundController.PlaySound(SoundGame.btnClick);
    }

    /// <summary>
    /// ExitGame and the Escape key in INGAME both route here, so the player is always asked before
    /// the game quits.
    /// </summary>
    public void Button_ExitGame_Onclick()
    {
        SoundController.PlaySound(SoundGame.btnClick);
        DialogExit.SetActive(true);
    }

    #region DialogPauseGame
    /// <summary>
    /// Resumes unconditionally, matching the resume branch of Button_PauseGame_Onclick.
    /// </summary>
    public void ButtonContinue_DialoPuase_Onclick()
    {
        currentStates = GameStates.PLAY;
        DialogPauseGame.Hidden();
        imageButtonPause.sprite = spritePause;
        SoundController.PlaySound(SoundGame.btnClick);
    }

    /// <summary>
    /// The run is not reset here; PlayAgain runs only when play is pressed in the shop or upgrade
    /// dialog.
    /// </summary>
    public void ButtonNewGame_DialoPuase_Onclick()
    {
        currentStates = GameStates.START;
        DialogPauseGame.Hidden();
        DialogShopping.Show();
        SoundController.PlaySound(SoundGame.btnClick);
    }

    /// <summary>
    /// GameOver is not called here, so the run's score and time are not added to the totals; coins
    /// were already saved by ScoreManager.SetMoney as they were collected.
    /// </summary>
    public void ButtonMenu_DialoPuase_Onclick()
    {
        currentStates = GameStates.INGAME;
        DialogPauseGame.Hidden();
        DialogMainMenu.Show();
        DialogMainMenu.MoveRight(false);
        SoundController.PlaySound(SoundGame.btnClick);
    }
    #endregion

    #region DialogShopping
    /// <summary>
    /// Returns from the shop to the main menu and clears the menu's isMoveRight flag.
    /// </summary>
    public void ButtonBackOnclick()
    {
        currentStates = GameStates.INGAME;
        DialogShopping.Hidden();
        DialogMainMenu.Show();
        DialogMainMenu.MoveRight(false);
        SoundController.PlaySound(SoundGame.btnClick);
    }

    /// <summary>
    /// PlayAgain resets the run first and then the state becomes PLAY, so Update starts counting
    /// time from 0 on the next frame.
    /// </summary>
    public void ButtonPlayOnclick()
    {
        DialogShopping.Hidden();
        PlayAgain();
        currentStates = GameStates.PLAY;
        SoundController.PlaySound(SoundGame.btnClick);
    }

    public void ButtonShareLink_DialogShop_Onclick()
    {
        shareManager.ShareText();
        SoundController.PlaySound(SoundGame.btnClick);
    }

    /// <summary>
    /// Also called by GunManager.ButtonItemGun_Onclick after it has passed the chosen gun to
    /// UpgradeManager.
    /// </summary>
    public void ButtonCatogaryGunOnclick()
    {
        currentStates = GameStates.START;
        DialogShopping.Hidden();
        DialogUpgrade.Show();
        SoundController.PlaySound(SoundGame.btnClick);


    }

    /// <summary>
    /// The toast shows while the external page opens.
    /// </summary>
    public void ButtonLikeFacebook_Onclick()
    {
        shareManager.ShowToast("Please wait...");
        SoundController.PlaySound(SoundGame.btnClick);
        shareManager.LikeFaceBook();
    }
    #endregion

    #region DialogShowGun - DialogUpGrade

    /// <summary>
    /// 0.8 s after leaving, DelayStopAnimation resets the upgrade dialog's animation. Invoke finds
    /// it by name, so renaming that method would break this call and the one below without a
    /// compile error.
    /// </summary>
    public void ButtonBack_DialogShowGun_Onclick()
    {
        currentStates = GameStates.START;
        DialogShopping.Show();
        DialogUpgrade.Hidden();
        Invoke("DelayStopAnimation", .8f);
        SoundController.PlaySound(SoundGame.btnClick);
    }

    /// <summary>
    /// Same reset-then-PLAY order as ButtonPlayOnclick, with the same delayed animation reset.
    /// </summary>
    public void ButtonPlay_DialogUpGrade_ShowGun_Onclick()
    {
        DialogUpgrade.Hidden();
        PlayAgain();
        currentStates = GameStates.PLAY;
        Invoke("DelayStopAnimation", .8f);
        SoundController.PlaySound(SoundGame.btnClick);
    }
    /// <summary>
    /// Clears the main-menu flag so the back button returns to the upgrade dialog.
    /// </summary>
    public void ButtonFreeCoins_DialogUpGrade_Onclick()
    {
        currentStates = GameStates.START;
        DialogUpgrade.Hidden();
        DialogFreeScore.Show();
        isCallFromMainMenue = false;
        SoundController.PlaySound(SoundGame.btnClick);
    }

    /// <summary>
    /// Needs an UpgradeManager on DialogUpgrade's GameObject; GetComponent returns null otherwise.
    /// </summary>
    private void DelayStopAnimation()
    {
        DialogUpgrade.GetComponent<UpgradeManager>().PlayAnimationDefault();
    }
    #endregion

    #region Setting
    /// <summary>
    /// Same close path as the second branch of ButtonSettingOnclick, plus the click sound.
    /// </summary>
    public void ButtonCloseOnclick()
    {
        currentStates = GameStates.INGAME;
        DialogMainMenu.MoveRight(false);
        DialogSetting.IsShowDialogSetting(false);
        isShowSetting = false;
        SoundController.PlaySound(SoundGame.btnClick);
    }

    /// <summary>
    /// Opens the control panel without a sound; ButtonColse_DailogAdvanceControl_Onclick closes it.
    /// </summary>
    public void ButtonAdvanceControl_Onlick()
    {
        DialogAdvanceControl.SetActive(true);
    }

    #endregion
    #region FreeCoins
    /// <summary>
    /// The main-menu branch sets INGAME. The upgrade branch leaves the state at START, as set when
    /// the dialog was opened.
    /// </summary>
    public void ButtonBack_FreeCoins_Onclick()
    {
        if (isCallFromMainMenue)
        {
            currentStates = GameStates.INGAME;
            DialogMainMenu.Show();
            DialogMainMenu.MoveRight(false);
        }
        else
        {
            DialogUpgrade.Show();
        }
        DialogFreeScore.Hidden();
        SoundController.PlaySound(SoundGame.btnClick);
    }

    /// <summary>
    /// The ad coroutine runs on this component, so it continues only while this object stays
    /// active.
    /// </summary>
    public void Button_WatchAds_Onclick()
    {
        SoundController.PlaySound(SoundGame.btnClick);
        if (faceManager.InternetStatus())
        {
            shareManager.ShowToast("Please Wait...");
            StartCoroutine(adsManager.ShowAdsUnity());
        }
        else
        {
            shareManager.ShowToast("No internet, Please check your internet connection and try again");
        }
    }
    /// <summary>
    /// The click sound plays only when online; offline, only the toast appears.
    /// </summary>
    public void ButtonShareLink_Onclick()
    {
        if (faceManager.InternetStatus())
        {
            shareManager.ShowToast("Please Wait...");
            SoundController.PlaySound(SoundGame.btnClick);
            faceManager.ShareLinkFaceBook();
        }
        else
        {
            shareManager.ShowToast("No internet, Please check your internet connection and try again");
        }
    }

    public void ButtonInviteFriend_Onclick()
    {
        if (faceManager.InternetStatus())
        {
            shareManager.ShowToast("Please Wait...");
            SoundController.PlaySound(SoundGame.btnClick);
            faceManager.InviteFriend();
        }
        else
        {
            shareManager.ShowToast("No internet, Please check your internet connection and try again");
        }
    }
    #endregion

    #region HightScore
    /// <summary>
    /// The state tells where the leaderboard was opened from: INGAME means the main menu, and any
    /// other value means the game-over dialog, whose handler sets GAMEOVER.
    /// </summary>
    public void ButtonBack_HightScore_Onclick()
    {
        DialogHightScore.Hidden();
        if (currentStates == GameStates.INGAME)
        {
            DialogMainMenu.Show();
            DialogMainMenu.MoveRight(false);
        }
        else
        {
            DialogGameOver.Show();
        }
        // SetDefault is also invoked by name, 0.3 s later, to reset the list;
        // StopActivityIndicator ends any device spinner left running while the leaderboard loaded.
        Invoke("SetDefault", .3f);
        Handheld.StopActivityIndicator();
        SoundController.PlaySound(SoundGame.btnClick);
    }
    private void SetDefault()
    {
        listContent.SetDefautlItemList();
    }
    /// <summary>
    /// isShowLeaderboard is set before the login starts, so that faceManager can see it once the
    /// login finishes.
    /// </summary>
    public void ButtonLogin_Dialog_HightScore_Onlick()
    {
        faceManager.isShowLeaderboard = true;
        faceManager.CallFBLogin();
        SoundController.PlaySound(SoundGame.btnClick);
    }

    /// <summary>
    /// The screenshot coroutine runs on this component and ends by opening the share sheet.
    /// </summary>
    public void ButtonShareScore_Dialog_HightScore_Onclick()
    {
        shareManager.ShowToast("Please wait...");
        StartCoroutine(shareManager.ScreenShotAndSave());
        SoundController.PlaySound(SoundGame.btnClick);
    }

    #endregion
    #region GameOver
    /// <summary>
    /// Returns to the shop; the run is reset only when play is pressed there.
    /// </summary>
    public void ButtonPlayAgainOnClick()
    {
        DialogGameOver.Hidden();
        DialogShopping.Show();
        currentStates = GameStates.START;
        SoundController.PlaySound(SoundGame.btnClick);
    } 

    public void ButtonBackGameOver_Oncick()
    {
        currentStates = GameStates.INGAME;
        DialogGameOver.Hidden();
        DialogMainMenu.Show();
        DialogMainMenu.MoveRight(false);
        SoundController.PlaySound(SoundGame.btnClick);
    }
    /// <summary>
    /// Sets GAMEOVER so the back button returns to the game-over dialog instead of the main menu.
    /// </summary>
    public void ButtonLeaderBoard_GameOver_Onclick()
    {
        SoundController.PlaySound(SoundGame.btnClick);
        if (faceManager.InternetStatus())
        {
            currentStates = GameStates.GAMEOVER;
            DialogGameOver.Hidden();
            DialogHightScore.Show();
            User _user = GetUser();
            faceManager.ShowUI(_user);
            if (Facebook.Unity.FB.IsLoggedIn || _user.Id != string.Empty)
            {
                faceManager.isShowLeaderboard = true;
                listContent.PostUserToServer(_user);
            }
        }
        else
        {
            shareManager.ShowToast("No internet, Please check your internet connection and try again");
        }

    }
    public void ButtonRateGame_DialogGameOver_Onlick()
    {
        shareManager.ShowToast("Please wait...");
        shareManager.RateApp();
        SoundController.PlaySound(SoundGame.btnClick);
    }

    public void ButtonShareScore_DialogGameOver_Onclick()
    {
        shareManager.ShowToast("Please wait...");
        StartCoroutine(shareManager.ScreenShotAndSave());
        SoundController.PlaySound(SoundGame.btnClick);
    }
    #endregion

    #region Dialog Exit
    public void ButtonNo_DialogExit_Onclick()
    {
        DialogExit.SetActive(false);
        SoundController.PlaySound(SoundGame.btnClick);
    }

    public void ButtonYes_DialogExit_Onlick()
    {
        SoundController.PlaySound(SoundGame.btnClick);
        Application.Quit();

    }

    /// <summary>
    /// Shares the same text as the shop's share button, without a toast.
    /// </summary>
    public void ShareLink()
    {
        shareManager.ShareText();
        SoundController.PlaySound(SoundGame.btnClick);
    }
    public void RateGame()
    {
        shareManager.RateApp();
        SoundController.PlaySound(SoundGame.btnClick);
    }
    #endregion

    #region Advance Control
    public void ButtonColse_DailogAdvanceControl_Onclick()
    {
        DialogAdvanceControl.SetActive(false);
    }

    /// <summary>
    /// The three mode handlers first store the choice (0, 1 or 2) and then update the radio sprites
    /// and the shoot button, as Start does for the saved value.
    /// </summary>
    public void ButtonCheckTouchScreen_Onclick()
    {
        SaveSetChooseControl(0);
        buttonCheckTouch.image.overrideSprite = spriterCheckClick;
        buttonCheckJocktick.image.overrideSprite = spriterCheckNon;
        buttonCheck2Jocktick_Touch.image.overrideSprite = spriterCheckNon;
        buttonJocktickShoot.SetActive(false);
    }

    public void ButtonCheckJocktick_Onclick()
    {
        SaveSetChooseControl(1);
        buttonCheckJocktick.image.overrideSprite = spriterCheckClick;
        buttonCheckTouch.image.overrideSprite = spriterCheckNon;
        buttonCheck2Jocktick_Touch.image.overrideSprite = spriterCheckNon;
        buttonJocktickShoot.SetActive(true);
    }
    public void ButtonCheck_2Jocktick_TouchScreen_Onclick()
    {
        SaveSetChooseControl(2);
        buttonCheckJocktick.image.overrideSprite = spriterCheckNon;
        buttonCheckTouch.image.overrideSprite = spriterCheckNon;
        buttonCheck2Jocktick_Touch.image.overrideSprite = spriterCheckClick;
        buttonJocktickShoot.SetActive(true);
    }
    #endregion

    /// <summary>
    /// Gives other scripts read access to the current screen state.
    /// </summary>
    public GameStates GetStatesGame()
    {
        return currentStates;
    }

    public void ExitGame()
    {
        Button_ExitGame_Onclick();
    }

    /// <summary>
    /// Called by GameOverManager.GameOver. The best score is replaced only when it is beaten: 1200
    /// over a stored 900 gives 1200, while an equal score leaves it unchanged.
    /// </summary>
    public void GameOver()
    {

        DialogGameOver.Show();
        currentStates = GameStates.GAMEOVER;
        user = GetUser();
        if (ScoreManager.score > user.HightScore)
        {
            user.HightScore = ScoreManager.score;
        }

        // Coins earned this run are the live balance minus the balance the run started with, for
        // example 250 live minus 180 at the start gives 70.
        float money = ScoreManager.money - moneyStartRun;

        // The run's score, coins and time are added to the lifetime totals, and the live balance
        // becomes the stored balance.
        user.TotalScore += ScoreManager.score;
        user.TotalMoney += money;
        user.Money = ScoreManager.money;
        user.TotalTime += time;
        SaveUser(user);

        txtHightScore.text = user.HightScore + "";
        // Rounded to two decimals for display, so 83.4567 s is shown as 83.46.
        txtTime.text = Math.Round(time, 2) + "";
        txtMoney.text = user.Money + "";
        txtMoney.text = money + "";
        txtToltalScore.text = user.TotalScore + "";
        txtToltalTime.text = Math.Round(user.TotalTime, 2) + "";
        txtToltalMoney.text = user.TotalMoney + "";

    }

    /// <summary>
    /// The default Config.json is also passed to FromBase64String, so it must be Base64 text
    /// itself; data that is not Base64 makes FromBase64String throw FormatException. Each call
    /// returns a new object, so changes persist only through SaveUser.
    /// </summary>
    public User GetUser()
    {
        byte[] data = System.Convert.FromBase64String(PlayerPrefs.GetString(Config.KEY, Config.json));
        string jsonUser = System.Text.Encoding.UTF8.GetString(data);
        return JsonUtility.FromJson<User>(jsonUser);

    }
    /// <summary>
    /// Encodes the record the reverse way from GetUser. It does not call PlayerPrefs.Save, so the
    /// data reaches disk at Unity's normal flush on quit or at a later Save call.
    /// </summary>
    public void SaveUser(User user)
    {
        string jsonUser = JsonUtility.ToJson(user);
        byte[] data = System.Text.Encoding.UTF8.GetBytes(jsonUser);
        string val = System.Convert.ToBase64String(data);
        PlayerPrefs.SetString(Config.KEY, val);
    }

   
    
    /// <summary>
    /// Returns 2 when no mode has been saved yet, so the combined mode is the default.
    /// </summary>
    public int CheckChooseControl()
    {
        return PlayerPrefs.GetInt(Config.KEY_TOUCH_TO_FIRE, 2);
    }

    /// <summary>
    /// The first time a mode is saved it is also flushed to disk.
    /// </summary>
    private void SaveSetChooseControl(int choose)
    {
        if (!PlayerPrefs.HasKey(Config.KEY_TOUCH_TO_FIRE))
        {
            PlayerPrefs.SetInt(Config.KEY_TOUCH_TO_FIRE, choose);
            PlayerPrefs.Save();
        }
        else
        {
            PlayerPrefs.SetInt(Config.KEY_TOUCH_TO_FIRE, choose);
        }
    }
    /// <summary>
    /// ScoreManager.Reset clears only the score, so moneyStartRun holds the coin balance carried
    /// into the run. Clearing GameOverManager.isGameOver marks the new run as live.
    /// </summary>
    private void PlayAgain()
    {
        playerHealth.ResetPlayer();
        enemyManager.ResetAllEnemy();
        GameOverManager.isGameOver = false;
        ScoreManager.Reset();
        moneyStartRun = ScoreManager.money;
        for (int i = 0; i < heartArray.Length; i++)
        {
            heartArray[i].SetActive(false);
        }
        for (int i = 0; i < coinArray.Length; i++)
        {
            coinArray[i].SetActive(false);
        }
        time = 0;
    }

}
