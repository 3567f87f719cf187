// The host example's scene: what the engine would load from the scene file, built in code. One
// GameObject per script of src/, with the sibling components that its Awake looks up and every
// inspector reference set. Shared with the tests, so that they run the program as it is joined.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public class ShooterScene
{
    /// <summary>
    /// Scripts by class name, filled only by Script. Get and Call look them up here, and a class
    /// that was never registered throws KeyNotFoundException. The PopUpControllers made by Dialog
    /// are not entered, so they cannot be named.
    /// </summary>
    readonly Dictionary<string, MonoBehaviour> scripts = new Dictionary<string, MonoBehaviour>();

    /// <summary>Builds the scene, calls Awake, and runs the first frame (Start).</summary>
    public static ShooterScene Launch()
    {
        // The constructor runs between NewScene and Load, so every object and reference exists in
        // the fresh scene before any Awake.
        Engine.NewScene();
        ShooterScene scene = new ShooterScene();
        Engine.Load();
        Engine.Frame();
        return scene;
    }

    /// <summary>The scene's component of that class.</summary>
    public T Get<T>() where T : MonoBehaviour => (T)scripts[typeof(T).Name];

    ShooterScene()
    {
        GameObject sound = new GameObject("SoundController", typeof(AudioSource));
        Script<SoundController>(sound).soundBtnClick = Clip("click");
        ShareManager share = Script<ShareManager>(new GameObject("ShareManager"));
        GameController game = Script<GameController>(new GameObject("GameController"));

        // The main menu's money label is a child of that dialog, so Shown hides it while the menu
        // is closed.
        PopUpController mainMenu = Dialog("DialogMainMenu");
        game.DialogMainMenu = mainMenu;
        game.txtMoneyTop = Label("MoneyTop", mainMenu.gameObject);
        game.DialogSetting = Dialog("DialogSetting");
        game.DialogShopping = Dialog("DialogShopping");
        game.DialogUpgrade = Dialog("DialogUpgrade");
        game.DialogFreeScore = Dialog("DialogFreeScore");
        game.DialogHightScore = Dialog("DialogHightScore");
        game.DialogPauseGame = Dialog("DialogPauseGame");
        game.DialogGameOver = Dialog("DialogGameOver");
        // The six score labels are children of the game-over dialog and appear in Screen only
        // while it is open.
        GameObject over = game.DialogGameOver.gameObject;
        game.txtHightScore = Label("HightScore", over);
        game.txtToltalScore = Label("TotalScore", over);
        game.txtMoney = Label("Money", over);
        game.txtToltalMoney = Label("TotalMoney", over);
        game.txtTime = Label("Time", over);
        game.txtToltalTime = Label("TotalTime", over);
        // These two are plain UI roots without a PopUpController, so they are hidden by SetActive
        // rather than by an animator. Their names still start with Dialog, so Screen lists them
        // whenever they are active.
        game.DialogExit = Ui("DialogExit", null);
        game.DialogExit.SetActive(false);
        game.DialogAdvanceControl = Ui("DialogAdvanceControl", null);
        game.DialogAdvanceControl.SetActive(false);
        game.buttonCheckTouch = MakeButton("CheckTouch", game.DialogAdvanceControl, "Touch");
        game.buttonCheckJocktick = MakeButton("CheckJoystick", game.DialogAdvanceControl, "Joystick");
        game.buttonCheck2Jocktick_Touch = MakeButton("CheckJoystickTouch", game.DialogAdvanceControl, "Joystick and touch");
        game.spriterCheckNon = Art("CheckNon");
        game.spriterCheckClick = Art("CheckClick");

        GameObject hud = Ui("HUD", null);
        game.buttonPause = MakeButton("ButtonPause", hud, "");
        game.imageButtonPause = game.buttonPause.image;
        game.spritePause = Art("Pause");
        game.spritePlay = Art("Play");
        Image joystick = Picture("JoystickShoot", hud);
        joystick.sprite = Art("Joystick");
        game.buttonJocktickShoot = joystick.gameObject;
        Script<ScoreManager>(Ui("Score", hud, typeof(Text))).tx = game.txtMoneyTop;

        // PlayerShooting1 and PlayerHealth_1 go on this same object. Its Collider is the one every
        // touch command passes.
        GameObject playerObject = new GameObject("Player", typeof(Animator), typeof(AudioSource), typeof(PlayerMovement), typeof(Collider)) { tag = "Player" };
        PlayerShooting1 shooting = Script<PlayerShooting1>(playerObject);
        shooting.gunAudio = new GameObject("Gun", typeof(AudioSource)).GetComponent<AudioSource>();
        shooting.gunAudio.transform.SetParent(playerObject.transform);
        PlayerHealth_1 player = Script<PlayerHealth_1>(playerObject);
        player.attackClip = Clip("hurt");
        player.deathClip = Clip("death");
        playerObject.GetComponent<AudioSource>().clip = player.attackClip;
        player.HealthSider = Ui("HealthSlider", hud, typeof(Slider)).GetComponent<Slider>();
        player.HealthSider.value = player.startHealth;
        player.damageImage = Picture("DamageImage", hud);
        game.playerHealth = player;

        GunManager guns = Script<GunManager>(new GameObject("GunManager"));
        guns.playerShoot = shooting;
        guns.gameController = game;
        // Gun 0 is bought and has unlimited bullets.
        guns.gunCatorgarys = Enumerable.Range(0, 9).Select(i => new GunCatorgary
        {
            idGun = i, damage = 20 + 10 * i, BulletInSecond = 5 + i, speed = 10, radius = 1 + .25f * i,
            audioClip = Clip("gun" + (i + 1)), NumberBullet = i == 0 ? 1000000 : 100, DefaultNumberBullet = 100, isBuy = i == 0
        }).ToArray();
        // Gun i has damage 20 + 10i, 5 + i bullets a second and radius 1 + 0.25i, so gun 8 has 100
        // damage, 13 bullets a second and radius 3.
        guns.upgradeManager = Upgrade(game, guns);

        // Heart and Coin are single objects with a Collider; touch Heart or touch Coin finds them
        // by name.
        game.Heart = new GameObject("Heart", typeof(Collider));
        Script<HeatManager>(game.Heart);
        game.Coin = new GameObject("Coin", typeof(Collider));
        Script<CoinManager>(game.Coin);

        AdsManager ads = Script<AdsManager>(new GameObject("AdsManager"));
        ads.sharemanager = share;
        game.adsManager = ads;
        GameOverManager gameOver = Script<GameOverManager>(new GameObject("GameOverManager"));
        gameOver.playerHealth = player;
        // This needs Upgrade to have run above; before that, guns.upgradeManager is still null.
        gameOver.upGrade = guns.upgradeManager;
        gameOver.adsManager = ads;
        player.gameOverManager = gameOver;

        game.shareManager = share;
        // Leaderboard puts controls into DialogHightScore and DialogFreeScore, so both must be
        // assigned first.
        game.faceManager = Leaderboard(game, share);
        game.enemyManager = Enemies(game, player);

        ShowGunManager showGun = Script<ShowGunManager>(Ui("ShowGun", hud));
        showGun.imageShowGun = Picture("GunImage", showGun.gameObject);
        showGun.imageNext = Picture("GunNext", showGun.gameObject);
        showGun.imagePrevious = Picture("GunPrevious", showGun.gameObject);
        showGun.imagePrevious.color = new Color(.6f, .6f, .6f);
        // Sprite index i is named Gun(i + 1), matching the clip gun(i + 1) of the gun with idGun
        // i.
        showGun.spriteGun = Enumerable.Range(1, 9).Select(i => Art("Gun" + i)).ToArray();
        showGun.textNumberBullet = Label("GunBullets", showGun.gameObject);
        showGun.playerShoot = shooting;
    }

    UpgradeManager Upgrade(GameController game, GunManager guns)
    {
        GameObject dialog = game.DialogUpgrade.gameObject;
        // The UpgradeManager sits on the upgrade dialog itself, so every control below is its
        // child and is hidden with it.
        UpgradeManager upgrade = Script<UpgradeManager>(dialog);
        upgrade.gameController = game;
        upgrade.gunManager = guns;
        upgrade.animator = Ui("ImageGun", dialog, typeof(Animator)).GetComponent<Animator>();
        upgrade.textNumberBullet = Label("Bullets", dialog);
        upgrade.gameObjCostBullet = Ui("CostGun", dialog);
        // The cost label is a child of gameObjCostBullet, so deactivating that object hides the
        // price too. The same holds for the add-more cost and the three stat costs under their
        // images.
        upgrade.textCost = Label("GunCost", upgrade.gameObjCostBullet);
        upgrade.buttonBuy = MakeButton("ButtonBuy", dialog, "Buy");
        upgrade.btnNext = MakeButton("ButtonNext", dialog, ">");
        upgrade.btnPrevious = MakeButton("ButtonPrevious", dialog, "<");
        upgrade.btnPrevious.image.color = new Color(.6f, .6f, .6f);
        upgrade.buttonAddMoreBullet = MakeButton("ButtonAddMoreBullet", dialog, "+200 bullets");
        upgrade.textCostAddMore = Label("CostAddMore", upgrade.buttonAddMoreBullet.gameObject);
        GameObject costs = upgrade.gameObjectUpgraderCost = Ui("UpgraderCost", dialog);
        upgrade.buttonDamage = MakeButton("ButtonDamage", costs, "Damage");
        upgrade.buttonRadious = MakeButton("ButtonRadius", costs, "Radius");
        upgrade.buttonReload = MakeButton("ButtonReload", costs, "Reload");
        upgrade.costDamage = Picture("CostDamage", costs);
        upgrade.costRadius = Picture("CostRadius", costs);
        upgrade.costReload = Picture("CostReload", costs);
        upgrade.textCostDamage = Label("CostDamageText", upgrade.costDamage.gameObject);
        upgrade.textCostRadious = Label("CostRadiusText", upgrade.costRadius.gameObject);
        upgrade.textCostReload = Label("CostReloadText", upgrade.costReload.gameObject);
        upgrade.imageDamage = Picture("BarDamage", costs);
        upgrade.imageRadious = Picture("BarRadius", costs);
        upgrade.imageReload = Picture("BarReload", costs);
        upgrade.textPercentDamage = Label("PercentDamage", costs);
        upgrade.textPercentRadius = Label("PercentRadius", costs);
        upgrade.textPercentReload = Label("PercentReload", costs);
        upgrade.spriteDamage = Art("Damage");
        upgrade.spriteRadius = Art("Radius");
        upgrade.spriteReload = Art("Reload");
        upgrade.spriteMaxDamage = Art("MaxDamage");
        upgrade.spriteMaxRadius = Art("MaxRadius");
        upgrade.spriteMaxReload = Art("MaxReload");
        // Another plain root hidden by SetActive; its Notification label is where
        // DialogNotificaltion.setText writes.
        upgrade.gameDialogPopup = Ui("DialogNotification", null);
        Script<DialogNotificaltion>(upgrade.gameDialogPopup).txtNotification = Label("Notification", upgrade.gameDialogPopup);
        upgrade.gameDialogPopup.SetActive(false);
        // Costs start at 100 and double with each step; every stat stops at 50 percent.
        upgrade.gunInfos = Enumerable.Range(0, 9).Select(i => new GunInfo
        {
            CostGun = 1000 * i, CostDamage = 100, CostRadius = 100, CostTimeBetweenBullet = 100, CostNumberBullets = 200,
            maxPercentDamage = 50, maxPercentRadius = 50, maxPercentimeBetweenBullet = 50
        }).ToArray();
        // With the table above, gun i costs 1000·i coins, so gun 0 is free and gun 8 costs 8000.
        // The add-more-bullets price starts at 200.
        return upgrade;
    }

    FaceBookMananger Leaderboard(GameController game, ShareManager share)
    {
        GameObject dialog = game.DialogHightScore.gameObject;
        // The manager has its own root. Its login button, texts and list go under
        // DialogHightScore, and its share and invite buttons go under DialogFreeScore, so each
        // shows with its dialog.
        FaceBookMananger face = Script<FaceBookMananger>(new GameObject("FaceBookMananger"));
        face.gameController = game;
        face.shareManager = share;
        face.btnLogin = MakeButton("ButtonLogin", dialog, "Login");
        face.btnShare = MakeButton("ButtonShareLink", game.DialogFreeScore.gameObject, "Share");
        face.btnInvite = MakeButton("ButtonInvite", game.DialogFreeScore.gameObject, "Invite");
        face.imageAvatar = Picture("Avatar", dialog);
        face.txtName = Label("Name", dialog);
        face.txtScore = Label("HighScore", dialog);
        face.txtTop = Label("Top", dialog);
        face.txtInfor = Label("Info", dialog);
        face.txtInfor.text = "Log in with Facebook to see the leaderboard";
        face.listUser = Ui("ListUser", dialog, typeof(ScrollRect));

        // ListContent gets the list's ScrollRect, the Content grid inside it and one Item row as a
        // template.
        ListContent list = Script<ListContent>(Ui("ListContent", dialog));
        list.scroll = face.listUser.GetComponent<ScrollRect>();
        GameObject content = Ui("Content", face.listUser, typeof(GridLayoutGroup));
        list.listContent = (RectTransform)content.transform;
        list.gridLayout = content.GetComponent<GridLayoutGroup>();
        // Rows are 600 by 80 cells with 10 units between them, so row n starts 90n units down: the
        // third row (n = 2) at 180.
        list.gridLayout.cellSize = new Vector2(600, 80);
        list.gridLayout.spacing = new Vector2(0, 10);
        list.itemList = Ui("Item", content);
        ItemList item = Script<ItemList>(list.itemList);
        item.txtTop = Label("ItemTop", list.itemList);
        item.txtName = Label("ItemName", list.itemList);
        item.txtScore = Label("ItemScore", list.itemList);
        item.imageAvatar = Picture("ItemAvatar", list.itemList);
        item.spriteAvatarDefault = Art("AvatarDefault");
        return face;
    }

    EnemyManager Enemies(GameController game, PlayerHealth_1 player)
    {
        EnemyManager enemies = Script<EnemyManager>(new GameObject("EnemyManager"));
        enemies.gameController = game;
        enemies.playerHealth = player;
        enemies.core = new GameObject("Core", typeof(ParticleSystem)).GetComponent<ParticleSystem>();
        string[] kinds = { "Hellephant", "ZomBear", "Zombunny" };
        // One spawn point per kind, in the order of kinds: Hellephant at (0, 0, 20), ZomBear at
        // (10, 0, 20), Zombunny at (20, 0, 20).
        enemies.spawnPoints = kinds.Select((k, i) => new GameObject("SpawnPoint" + k).transform).ToArray();
        for (int i = 0; i < 3; i++) enemies.spawnPoints[i].position = new Vector3(10 * i, 0, 20);
        // Prefabs are not part of the scene: they stay inactive, and only their copies play.
        GameObject[] prefabs = kinds.Select(k => new GameObject(k, typeof(EnemyHealth_1), typeof(NavMeshAgent))).ToArray();
        foreach (GameObject prefab in prefabs) prefab.SetActive(false);
        // For level L and kind i there are 3L enemies, one every (8 − 2i) / L seconds. Level 1
        // gives 3 Hellephants every 8 s, 3 ZomBears every 6 s and 3 Zombunnies every 4 s. Level 3
        // gives 9 of each, every 2.67, 2 and 1.33 s.
        enemies.enemyCatorgaryLevels = Enumerable.Range(1, 3).Select(level => new EnemyCatorgaryLevel
        {
            NameCatorgiryLevel = "Level" + level,
            enemyItems = kinds.Select((k, i) => new EnemyItem
            {
                NameEnemy = k, objectEnemy = prefabs[i], SumEnemy = 3 * level, timeForEachEnemy = (8 - 2 * i) / (float)level
            }).ToArray()
        }).ToArray();
        return enemies;
    }

    /// <summary>
    /// Adds the component and registers it under its class name; a second script of the same class
    /// would replace the first in the table.
    /// </summary>
    T Script<T>(GameObject go) where T : MonoBehaviour
    {
        T script = go.AddComponent<T>();
        scripts[typeof(T).Name] = script;
        return script;
    }

    static GameObject Ui(string name, GameObject parent, params Type[] types)
    {
        GameObject go = new GameObject(name, new[] { typeof(RectTransform) }.Concat(types).ToArray());
        if (parent != null) go.transform.SetParent(parent.transform);
        return go;
    }

    /// <summary>
    /// A dialog is a root with an Animator and a PopUpController, and Shown reads its isShow and
    /// Open flags. So a dialog counts as open only through its animator.
    /// </summary>
    static PopUpController Dialog(string name) => Ui(name, null, typeof(Animator), typeof(PopUpController)).GetComponent<PopUpController>();

    static Text Label(string name, GameObject parent) => Ui(name, parent, typeof(Text)).GetComponent<Text>();

    static Image Picture(string name, GameObject parent) => Ui(name, parent, typeof(Image)).GetComponent<Image>();

    static Button MakeButton(string name, GameObject parent, string caption)
    {
        GameObject go = Ui(name, parent, typeof(Image), typeof(Button));
        // The caption is a child Text named after the button plus Text, so Screen prints lines
        // such as ButtonBuyText: Buy.
        Label(name + "Text", go).text = caption;
        return go.GetComponent<Button>();
    }

    // Art and sound are blank placeholders that only carry a name.
    static Sprite Art(string name) => new Sprite { name = name };

    static AudioClip Clip(string name) => new AudioClip { name = name };

    /// <summary>
    /// Runs one typed command; a call or a touch is followed by one frame. False when the game is to end.
    /// </summary>
    public bool Do(string line)
    {
        // Splitting into at most two words keeps the argument whole, spaces included. A blank line
        // gives no words and is skipped.
        string[] words = line.Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return true;
        // Without an argument this is null, and wait and key then throw; the host loop prints the
        // error and reads the next line.
        string argument = words.Length > 1 ? words[1].Trim() : null;
        switch (words[0])
        {
            case "quit":
                PlayerPrefs.Save();
                return false;
            case "wait":
                // Invariant culture means wait 1.5 is always one and a half seconds. Wait, key and
                // screen are not followed by an Engine.Frame call.
                Engine.Run(float.Parse(argument, CultureInfo.InvariantCulture));
                break;
            case "key":
                Engine.PressKey(Enum.Parse<KeyCode>(argument));
                break;
            case "screen":
                foreach (string shown in Screen()) Console.WriteLine(shown);
                break;
            case "touch":
                Engine.Touch(Engine.Find(argument), Get<PlayerHealth_1>().GetComponent<Collider>());
                Engine.Frame();
                break;
            default:
                Call(words[0], argument);
                Engine.Frame();
                break;
        }
        // Prefs are also saved when a script requested quitting, not only on the quit command.
        // Returning false then ends the host loop.
        if (Engine.QuitRequested) PlayerPrefs.Save();
        return !Engine.QuitRequested;
    }

    /// <summary>Class.Method [argument]: as a button's OnClick, or a game script, would call it.</summary>
    void Call(string name, string argument)
    {
        // Without a dot, parts[1] throws IndexOutOfRangeException, which the host prints as an
        // error.
        string[] parts = name.Split('.');
        MonoBehaviour target = scripts[parts[0]];
        MethodInfo method = target.GetType().GetMethod(parts[1], BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static);
        // A List<GunCatorgary> parameter receives the guns with isBuy set. Every other parameter
        // gets the same argument converted to its type, so an int given 3 receives 3. A missing
        // argument suits only reference types, which get null.
        object[] args = method.GetParameters().Select(p => p.ParameterType == typeof(List<GunCatorgary>)
            ? Get<GunManager>().gunCatorgarys.Where(g => g.isBuy).ToList()
            : Convert.ChangeType(argument, p.ParameterType, CultureInfo.InvariantCulture)).ToArray();
        // Exceptions inside the method arrive wrapped in TargetInvocationException, which is why
        // the host prints InnerException.
        object result = method.Invoke(method.IsStatic ? null : target, args);
        // A returned IEnumerator is started as a coroutine on the target, so it runs across later
        // frames; other non-void results print after =>.
        if (result is IEnumerator routine) target.StartCoroutine(routine);
        else if (method.ReturnType != typeof(void)) Console.WriteLine("=> " + result);
    }

    /// <summary>
    /// What the screen shows: the dialogs shown, then, outside a hidden dialog, every active Text,
    /// Slider and Image with a sprite, then the level's enemies and pickups counted by name.
    /// </summary>
    public List<string> Screen()
    {
        // Being a dialog depends only on the Dialog name prefix, so active plain roots such as
        // DialogExit and DialogNotification are listed too.
        List<string> lines = Engine.Active<RectTransform>().Where(t => t.name.StartsWith("Dialog") && Shown(t))
            .Select(t => "dialog: " + t.name).ToList();
        foreach (Text text in Engine.Active<Text>())
            if (Shown(text.transform)) lines.Add(text.name + ": " + text.text);
        foreach (Slider slider in Engine.Active<Slider>())
            if (Shown(slider.transform)) lines.Add(slider.name + ": " + slider.value);
        foreach (Image image in Engine.Active<Image>().Where(i => Shown(i.transform)))
        {
            // overrideSprite wins over sprite, matching where ItemList puts avatars; an Image with
            // neither prints nothing.
            Sprite shown = image.overrideSprite ?? image.sprite;
            if (shown != null) lines.Add(image.name + ": [" + shown.name + "]");
        }
        // Objects are grouped by name in first-seen order: two active objects named Zombunny and
        // the Heart give level: Zombunny 2, Heart 1. With none, the line is level: and a space.
        IEnumerable<string> level = Engine.Active<MonoBehaviour>().Where(b => b is EnemyHealth_1 || b is CoinManager || b is HeatManager)
            .GroupBy(b => b.name).Select(g => g.Key + " " + g.Count());
        lines.Add("level: " + string.Join(", ", level));
        return lines;
    }

    static bool Shown(Transform t)
    {
        // Walks from the object up to the root. Any level with a PopUpController hides it unless
        // that level's Animator is enabled and has isShow or Open set; with no PopUpController on
        // the way, as in the HUD, it counts as shown.
        for (; t != null; t = t.parent)
        {
            Animator anim = t.GetComponent<PopUpController>() == null ? null : t.GetComponent<Animator>();
            if (anim != null && !(anim.enabled && (anim.GetBool("isShow") || anim.GetBool("Open")))) return false;
        }
        return true;
    }
}
