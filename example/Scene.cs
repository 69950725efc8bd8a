// The main scene and its assets, built in code as the engine would load them from the scene file.
using System.Collections.Generic;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Events;
using UnityEngine.Playables;
using UnityEngine.UI;

public static class MainScene
{
    // Strings by key: English, simplified Chinese.
    static readonly string[,] strings =
    {
        { "Day1", "Day {0}", "第{0}天" }, { "WeaponSlot3", "Slot {0}", "武器槽{0}" },
        { "get", "Get", "领取" }, { "got", "Got", "已领取" },
        { "Start", "Start", "开始" }, { "Single", "Single", "单人" }, { "Multi", "Multi", "多人" },
        { "Continue", "Continue", "继续" }, { "Restart", "New Game", "新游戏" }, { "Skip", "Skip", "跳过" },
        { "Quit?", "Quit?", "退出？" }, { "Yes", "Yes", "是" }, { "No", "No", "否" }, { "Close", "Close", "关闭" },
        { "food", "Food", "食物" }, { "food_des", "Heals {0}", "回复{0}" },
        { "gold", "Gold", "金币" }, { "gold_des", "Money {0}", "金钱{0}" },
        { "pet", "Pet", "宠物" }, { "pet_des", "A pet {0}", "宠物{0}" },
        { "pistol", "Pistol", "手枪" }, { "pistol_des", "Level {0}", "等级{0}" },
        { "rifle", "Rifle", "步枪" }, { "rifle_des", "Level {0}", "等级{0}" },
        { "Pause", "Pause", "暂停" }, { "Ability", "Abilities", "能力" }, { "EnemyBook", "Enemies", "敌人图鉴" },
        { "GunBook", "Guns", "枪械图鉴" }, { "AbbyBook", "Talents", "天赋" }, { "Home", "Home", "主页" },
        { "Setting", "Settings", "设置" }, { "Back", "Back", "返回" }, { "Next", "Next", "下一步" },
        { "Music", "Music", "音乐" }, { "Effects", "Effects", "音效" }, { "FixJoystick", "Fixed joystick", "固定摇杆" },
        { "AutoFocus", "Auto focus", "自动瞄准" }, { "Dir8", "8 directions", "八方向" },
        { "GuideMove", "Move with the left stick", "用左摇杆移动" }, { "GuideFire", "Aim and fire with the right stick", "用右摇杆瞄准射击" },
        { "oil", "Oil", "机油" }, { "oil_des", "Experience {0}", "经验{0}" }, { "key", "Key", "钥匙" }, { "key_des", "Keys {0}", "钥匙{0}" },
        { "maxhp", "Max HP", "生命上限" }, { "maxhp_des", "Max HP +{0}", "生命上限+{0}" },
        { "speed", "Speed", "速度" }, { "speed_des", "Speed +{0}", "速度+{0}" },
        { "attack", "Attack", "攻击" }, { "attack_des", "Damage +{0}", "伤害+{0}" },
        { "protect", "Protect", "护甲" }, { "protect_des", "Damage taken -{0}", "受到伤害-{0}" },
        { "cure", "Cure", "回复" }, { "cure_des", "Heals {0} every 4 s", "每4秒回复{0}" },
        { "suck", "Suck blood", "吸血" }, { "suck_des", "Heals {0} of the damage dealt", "回复造成伤害的{0}" },
        { "stick", "Stick", "重击" }, { "stick_des", "Deals {0} to unhurt enemies", "对未受伤的敌人造成{0}伤害" },
        { "stun", "Stun", "眩晕" }, { "stun_des", "Stun time {0}", "眩晕时间{0}" },
        { "rocket", "Rocket", "火箭" }, { "rocket_des", "Rockets deal {0}", "火箭造成{0}伤害" },
        { "net", "Net", "电网" }, { "net_des", "The net deals {0}", "电网造成{0}伤害" },
        { "bomb", "Dead bomb", "亡爆" }, { "bomb_des", "Killed enemies explode for {0}", "被击杀的敌人爆炸造成{0}伤害" },
    };

    /// <summary>
    /// Parent for template objects (Star, LoginPrizeItem, AbillityItem and the map item prefabs)
    /// before EngineLoop.MakePrefab takes them. Build points it at the new root before any helper
    /// uses it. Being static, it follows the most recent Build call.
    /// </summary>
    static Transform prefabs;

    /// <summary>
    /// Builds the scene under an inactive root, then activates it (Awake and OnEnable run); returns the root.
    /// timeURL: the login time server; updateUrl: the update address ("null" hides the update button).
    /// </summary>
    public static GameObject Build(string timeURL = null, string updateUrl = "null")
    {
        var root = new GameObject("MainScene");
        // Everything made below stays under this inactive root, so no component wakes while its
        // fields are still half set; the SetActive(true) at the end comes only after all wiring.
        root.SetActive(false);
        prefabs = root.transform;

        // Assets
        var gameStatus = Asset<GameStatus>();
        // Every Asset call makes a separate instance, so these value assets link parts only where
        // the same variable is handed out. moveAxis goes to MoveJoystick and PlayerControl;
        // fireAxis and firePress go to FireButton and PlayerControl; skillSignal goes to
        // SkillButton, JumpCD and PlayerControl.
        var localPlayer = Asset<LocalPlayerValue>();
        var isSingle = Asset<BoolValue>();
        var moveAxis = Asset<Vector2Value>();
        var fireAxis = Asset<Vector2Value>();
        var firePress = Asset<BoolValue>();
        var skillSignal = Asset<UnitValue>();
        var handFocus = Asset<BoolValue>();
        var dir8 = Asset<BoolValue>();
        var fixJoy = Asset<BoolValue>();
        var playerGrp = Asset<PositionGroupValue>();
        var eatItem = Asset<ItemCfgValue>();
        var selectWeapon = Asset<IntValue>();
        var itemDesc = Asset<ItemDesValue>();
        var mapDispatch = Asset<MapDispatch>();
        var i18n = Asset<I18n>();
        // Column 1 of the strings table is English and column 2 simplified Chinese; any other
        // index past 2 would overrun the table.
        i18n.langs.Add(Lang(SystemLanguage.English, 1));
        i18n.langs.Add(Lang(SystemLanguage.ChineseSimplified, 2));
        var loginPrizeCfg = Asset<LoginPrizeCfg>();
        // Five daily prizes: gold rises by 100 from 100 to 500, and days 2 and 4 also grant a
        // weapon frame.
        loginPrizeCfg.prizes = new[] { Prize(100, false), Prize(200, true), Prize(300, false), Prize(400, true), Prize(500, false) };
        var levelList = Asset<PlayerConfigLevelList>();
        levelList.levels = new PlayerConfig[5];
        // Level i (0 to 4) gets damage 10+5i, hp 100+20i and exp 100(i+1)², so level 0 is
        // 10/100/100 and level 4 is 30/180/2500; moveSpeed and jumpCoolTime are the same at every
        // level.
        for (int i = 0; i < 5; i++)
            levelList.levels[i] = new PlayerConfig { damage = 10 + 5 * i, hp = 100 + 20 * i, moveSpeed = 5, jumpCoolTime = 1, exp = 100 * (i + 1) * (i + 1) };

        var itemOnMap = ItemOnMapPrefab<ItemOnMap>("ItemOnMap");
        var goldOnMap = ItemOnMapPrefab<GoldOnMap>("GoldOnMap");
        // The FollowBehavior and its fresh FollowCfg go on the object ItemOnMapPrefab returned for
        // gold, so only the gold prefab carries them.
        goldOnMap.gameObject.AddComponent<FollowBehavior>().cfg = Asset<FollowCfg>();
        // Items get ids 1 to 3. Food and pet share the itemOnMap prefab while gold has its own.
        // Food's amount is 20 and gold's 1; pet sets none.
        var food = Item<FoodCfg>(1, "food", itemOnMap);
        food.amount = 20;
        var gold = Item<GoldCfg>(2, "gold", goldOnMap);
        gold.amount = 1;
        var pet = Item<PetItemCfg>(3, "pet", itemOnMap);
        var itemDic = Asset<ItemDic>();
        itemDic.cfgs = new ItemCfg[] { food, gold, pet };
        // Weapons live in their own dictionary with ids 101 and 102, distinct from the item ids 1
        // to 3.
        var weaponDic = Asset<WeaponDic>();
        var weaponOnMap = ItemOnMapPrefab<WeaponOnMap>("WeaponOnMap");
        // Both weapon configs are WeaponCfg instances stored as ItemCfg. The player setup casts
        // every entry back to WeaponCfg, so any other ItemCfg placed in this array would throw
        // InvalidCastException there.
        weaponDic.cfgs = new ItemCfg[] { Item<WeaponCfg>(101, "pistol", weaponOnMap), Item<WeaponCfg>(102, "rifle", weaponOnMap) };

        var levelModel = Asset<LevelModel>();
        // LevelModel's two counters are given fresh properties holding 0 before any component can
        // read them.
        levelModel.chapterNum = new IntReactiveProperty();
        levelModel.travelBossCount = new IntReactiveProperty();
        // A map per generator: dungeon, Moore cave, von Neumann cave, tunnel, spawn-point map (Levels.Build groups
        // them into chapters with the boss maps).
        var (oil, onMap) = Items.Build(root.transform, itemDic, gameStatus);
        // weaponDic.cfgs[1] is the rifle (id 102), so reordering the weapon array changes which
        // weapon Maps.Build receives.
        var maps = Maps.Build(gameStatus, playerGrp, levelList, localPlayer, oil, gold, weaponDic.cfgs[1], onMap);
        // The lobby reuses the dungeon room generator with the Lobby move type and its own start,
        // exit and door triggers; its map prefab goes to the menu rather than to Levels.
        var lobby = Asset<DungeonRoom>();
        lobby.playerMoveType = PlayerMoveType.Lobby;
        lobby.minRoomSize = 4;
        lobby.maxRoomSize = 8;
        lobby.maximumRoomCount = 5;
        lobby.roomMargin = 1;
        lobby.startPrefab = Maps.Trigger("Start");
        lobby.exitPrefab = Maps.Trigger("Exit");
        lobby.doorPrefab = Maps.Trigger("Door");
        var lobbyMap = EngineLoop.MakePrefab(Maps.Map("LobbyMap", lobby, 64, 64, 0));

        // MainManager first: its Awake loads the saves and initialises the assets before anyone reads them.
        var main = Add<MainManager>(root.transform, "MainManager");
        main.isSingleMode = isSingle;
        // The music AudioSource and BindObjs sit on the MainManager object itself.
        main.BgmAudioSource = main.gameObject.AddComponent<AudioSource>();
        main.bindObjs = main.gameObject.AddComponent<BindObjs>();
        main.gameStatus = gameStatus;
        main.itemDic = itemDic;
        main.weaponDic = weaponDic;
        main.i18nDic = i18n;
        main.levelModel = levelModel;
        main.localPlayer = localPlayer;
        main.dataStoreTemplate = Asset<DataStore>();
        main.dataStoreLoginTemplate = Asset<DataStoreLogin>();

        var analytics = Add<AnalyticManager>(root.transform, "AnalyticManager");
        analytics.levelModel = levelModel;
        analytics.gameStatus = gameStatus;
        analytics.localPlayer = localPlayer;
        analytics.defaultUpdateUrl = updateUrl;

        var cam = Add<Camera>(root.transform, "Main Camera");
        // Unity's Camera.main finds the camera by this MainCamera tag.
        cam.gameObject.tag = "MainCamera";

        var gm = Add<GameManager>(root.transform, "GameManager");
        gm.mapDispatch = mapDispatch;
        gm.gameStatus = gameStatus;
        gm.itemDic = itemDic;
        gm.WeaponDic = weaponDic;
        gm.i18nDic = i18n;
        gm.localPlayer = localPlayer;
        gm.levelModel = levelModel;

        // Menu: children 0 StartObj, 1 SingleOrMulti, 2 SingleModeSelect (its Panel's children 1 and 4 are
        // hidden by MenuUI.Awake), 3 Quit, 4 LoginPrizePanel, 5 Intro.
        var menu = Add<MenuUI>(root.transform, "Menu");
        // The child indices listed above come from the order of the Node, Add and LoginPanel calls
        // below, so reordering those calls moves the indices.
        main.menuObj = menu.gameObject;
        var m = menu.transform;
        menu.lobbyMap = lobbyMap;
        menu.i18nDic = i18n;
        menu.loginPrizeCfg = loginPrizeCfg;
        // Only a given timeURL overrides the field; null leaves whatever MenuUI already holds.
        if (timeURL != null) menu.timeURL = timeURL;
        // StartObj and Quit start hidden, while SingleOrMulti and SingleModeSelect start active.
        var start = Node(m, "StartObj", false);
        menu.StartObj = start;
        Btn(start.transform, "Start", menu.OnStartClick);
        // Buttons built without a click argument (LoginPrize, Single, Continue, Restart, Yes, No,
        // Skip) get no listener here; only their field references are kept.
        menu.loginPrizeBtn = Btn(start.transform, "LoginPrize");
        Btn(start.transform, "Weibo", menu.OnWeibo);
        Btn(start.transform, "Facebook", menu.OnFaceBook);
        Btn(start.transform, "Twitter", menu.OnTwitter);
        Btn(start.transform, "Qzone", menu.OnQzone);
        menu.updateButton = Btn(start.transform, "Update", menu.OnUpdateButton).gameObject;
        menu.SingleOrMultiObj = Node(m, "SingleOrMulti");
        menu.startBtn = Btn(menu.SingleOrMultiObj.transform, "Single");
        Btn(menu.SingleOrMultiObj.transform, "Multi", menu.OnMultiClick);
        menu.SingleModeSelectObj = Node(m, "SingleModeSelect");
        var panel = Node(menu.SingleModeSelectObj.transform, "Panel").transform;
        Label(panel, "Title", "Single");
        // The round counters are TextMeshPro texts that no field stores.
        Tmp(panel, "CurrRound", "0");
        menu.ContinueBtn = Btn(panel, "Continue");
        menu.RestartBtn = Btn(panel, "Restart");
        Tmp(panel, "HiRound", "0");
        menu.finishStar = Add<FinishStar>(panel, "FinishStar");
        // The Star template is parented to the scene root through prefabs, not to the panel.
        menu.finishStar.starPrefab = EngineLoop.MakePrefab(Add<Image>(prefabs, "Star")).gameObject;
        menu.QuitObj = Node(m, "Quit", false);
        Label(menu.QuitObj.transform, "Text", "Quit?");
        menu.confirmQuitBtn = Btn(menu.QuitObj.transform, "Yes");
        menu.cancelQuitBtn = Btn(menu.QuitObj.transform, "No");
        menu.loginPrizePanl = LoginPanel(m, loginPrizeCfg, menu);
        menu.director = Add<PlayableDirector>(m, "Intro", false);
        menu.director.playableAsset = Asset<PlayableAsset>();
        menu.director.playableAsset.duration = 3;
        menu.skipBtn = Btn(menu.director.transform, "Skip");
        // Translate snapshots the Text components present at this moment, inactive ones included,
        // so it must run after every menu label exists. TextMeshPro texts such as CurrRound are
        // not Text components and are left out.
        Translate(menu.gameObject);

        // The game UI must exist before Items.Slots, which looks it up by the name "GameUI" under
        // root.
        BuildGameUI(root.transform, gameStatus, levelModel, itemDic, localPlayer, moveAxis, fireAxis, firePress,
            skillSignal, handFocus, dir8, fixJoy, eatItem, selectWeapon, itemDesc);

        // The player
        var mp = Add<MainPlayer>(root.transform, "Player");
        // The tag, the 2D body and the 0.4-radius circle collider go on the player object, and
        // every component below shares that object.
        mp.gameObject.tag = "Player";
        mp.gameObject.AddComponent<Rigidbody2D>();
        mp.gameObject.AddComponent<CircleCollider2D>().radius = 0.4f;
        mp.gameObject.AddComponent<SpriteRenderer>().sprite = Maps.Blank(32, 32);
        var pi = mp.gameObject.AddComponent<PlayerItem>();
        // eatItem is the same asset later given to AbillityImgPool. selectWeapon is the one given
        // to the weapon scroll and to each weapon slot.
        pi.eatItemCfgValue = eatItem;
        pi.petItemCfg = pet;
        var wm = mp.gameObject.AddComponent<WeaponManager>();
        wm.selectWeaponId = selectWeapon;
        wm.startWeapons = System.Array.ConvertAll(weaponDic.cfgs, c => (WeaponCfg)c);
        var pc = mp.gameObject.AddComponent<PlayerControl>();
        mp.player = pc;
        pc.levelList = levelList;
        pc.playerMoveAxis = moveAxis;
        pc.playerFireAxis = fireAxis;
        pc.firePress = firePress;
        pc.playerSkillSignal = skillSignal;
        pc.handFocusValue = handFocus;
        pc.enable8dirValue = dir8;
        pc.gameStatus = gameStatus;
        pc.playerGrp = playerGrp;
        // FirePt is made by Node, so it is a RectTransform child of the player.
        pc.firePt = Node(mp.transform, "FirePt").transform;

        // Screens, Levels and the item slots are built last, all still under the inactive root.
        Screens.Build(root.transform, i18n);
        Levels.Build(root.transform, maps);
        // Transform.Find gives null if no GameUI child exists, and the GetComponent call would
        // then throw NullReferenceException.
        Items.Slots(root.transform.Find("GameUI").GetComponent<GameUI>(), itemDesc);
        root.SetActive(true);
        return root;
    }

    /// <summary>
    /// Builds the in-game UI under a GameUI object and wires in the value assets made by Build. The
    /// pause, package, book, end and guide parts are created inactive and stay hidden until
    /// something activates them.
    /// </summary>
    static void BuildGameUI(Transform root, GameStatus gameStatus, LevelModel levelModel, ItemDic itemDic, LocalPlayerValue localPlayer,
        Vector2Value moveAxis, Vector2Value fireAxis, BoolValue firePress, UnitValue skillSignal, BoolValue handFocus,
        BoolValue dir8, BoolValue fixJoy, ItemCfgValue eatItem, IntValue selectWeapon, ItemDesValue itemDesc)
    {
        var ui = Add<GameUI>(root, "GameUI");
        var t = ui.transform;
        ui.gameStatus = gameStatus;
        ui.levelModel = levelModel;

        ui.infoCanvas = Node(t, "InfoCanvas");
        var bar = Node(ui.infoCanvas.transform, "TopBar").transform;
        ui.hpText = Tmp(bar, "HP");
        ui.hpBar = Add<Image>(bar, "HPBar");
        ui.moneyText = Tmp(bar, "Money");
        ui.LvText = Tmp(bar, "Level");
        ui.expBar = Add<Image>(bar, "ExpBar");
        ui.pauseBtn = Btn(ui.infoCanvas.transform, "Pause");
        ui.abiltyBtn = Btn(ui.infoCanvas.transform, "Ability");
        ui.enemyBookBtn = Btn(ui.infoCanvas.transform, "EnemyBook");
        ui.gunBookBtn = Btn(ui.infoCanvas.transform, "GunBook");
        ui.abbyBookBtn = Btn(ui.infoCanvas.transform, "AbbyBook");

        ui.joysticKCanvas = Node(t, "JoystickCanvas");
        var js = ui.joysticKCanvas.transform;
        var move = Add<MoveJoystick>(js, "MoveJoystick");
        move.gameStatus = gameStatus;
        move.playerMoveAxis = moveAxis;
        var fire = Add<FireButton>(js, "Fire");
        fire.JoystickBase = Add<Image>(fire.transform, "Base");
        fire.Stick = Add<Image>(fire.transform, "Stick");
        // The cast holds because Add gives every object a RectTransform; an object made with Go
        // would make it throw InvalidCastException.
        fire.TouchZone = (RectTransform)fire.transform;
        fire.playerFireAxis = fireAxis;
        fire.firePress = firePress;
        fire.handFocusValue = handFocus;
        // With auto focus, the Fire1 button fires.
        var auto = Add<AutoFocusFireButton>(js, "AutoFire");
        auto.gameStatus = gameStatus;
        auto.firePress = firePress;
        var skill = Add<SkillButton>(js, "Skill");
        skill.gameStatus = gameStatus;
        skill.playerSkillSignal = skillSignal;
        var jump = Add<JumpCD>(js, "JumpCD");
        jump.playerSkillSignal = skillSignal;
        jump.cdImg = Add<Image>(jump.transform, "CD");

        ui.weaponCanvas = Node(t, "WeaponCanvas");
        ui.bulletCountUI = Add<BulletCountUI>(ui.weaponCanvas.transform, "BulletCount");
        ui.bulletCountUI.num = Tmp(ui.bulletCountUI.transform, "Num");
        ui.bulletCountUI.total = Tmp(ui.bulletCountUI.transform, "Total");
        ui.bulletCountUI.weaponIcon = Add<Image>(ui.bulletCountUI.transform, "Icon");
        ui.weaponScroll = Add<WeaponScroll>(ui.weaponCanvas.transform, "WeaponScroll");
        ui.weaponScroll.selectWeaponId = selectWeapon;
        // itemArray has 4 entries and the loop fills exactly 4, so change both together. Slots
        // start inactive, and each holds the same selectWeapon asset as the scroll.
        ui.weaponScroll.itemArray = new ItemOnUI[4];
        for (int i = 0; i < 4; i++)
        {
            var w = Slot<WeaponOnUI>(ui.weaponScroll.transform, "Slot" + i, false);
            w.selectWeaponId = selectWeapon;
            ui.weaponScroll.itemArray[i] = w;
        }

        ui.pauseCanvas = Node(t, "PauseCanvas", false);
        // PauseUI sits on the canvas object itself; its Buttons, BackQuery and Setting children
        // are wired into its fields.
        var pause = ui.pauseCanvas.AddComponent<PauseUI>();
        pause.gameUI = ui;
        pause.pauseUI = Node(ui.pauseCanvas.transform, "Pause");
        pause.btnObj = Node(pause.pauseUI.transform, "Buttons");
        pause.homeBtn = Btn(pause.btnObj.transform, "Home");
        pause.settingBtn = Btn(pause.btnObj.transform, "Setting");
        // Every Back button in the game UI calls ui.OnBack: this one and those in the setting
        // panel, the books and the ability canvases.
        Btn(pause.btnObj.transform, "Back", ui.OnBack);
        pause.backQueryObj = Node(pause.pauseUI.transform, "BackQuery", false);
        pause.yesBackBtn = Btn(pause.backQueryObj.transform, "Yes");
        pause.noBackBtn = Btn(pause.backQueryObj.transform, "No");
        // The setting panel starts hidden as a sibling of Pause under the pause canvas, and
        // pause.settingUI links to it.
        var set = Add<SettingUIMobile>(ui.pauseCanvas.transform, "Setting", false);
        pause.settingUI = set.gameObject;
        set.mixer = new AudioMixer();
        set.fixJoyStickValue = fixJoy;
        set.handFocusValue = handFocus;
        set.enable8dirValue = dir8;
        set.musicSlider = Add<Slider>(set.transform, "Music");
        set.musicSlider.onValueChanged.AddListener(set.SetMusicVol);
        set.sfxSlider = Add<Slider>(set.transform, "Sfx");
        set.sfxSlider.onValueChanged.AddListener(set.SetSfxVol);
        // Toggles start off by Tog's default, and their listeners are attached only after that
        // initial value is set.
        set.fixJoyStickToggle = Tog(set.transform, "FixJoystick", set.OnFixJoyStickToggle);
        set.autoFocusTogge = Tog(set.transform, "AutoFocus", set.OnAutoFocusToggle);
        set.dir8Toggle = Tog(set.transform, "Dir8", set.OnDir8Toggle);
        Btn(set.transform, "Back", ui.OnBack);

        ui.packageCanvas = Node(t, "PackageCanvas", false);
        // The same helper builds the ability panel and the talent book. AbbyBook meets its
        // AbillityPanel constraint, and the AbbyBook component it returns is not kept.
        ui.abilityPanel = AbilityList<AbillityPanel>(ui.packageCanvas, itemDic, localPlayer, ui);
        ui.gunBookCanvas = Node(t, "GunBookCanvas", false);
        Btn(ui.gunBookCanvas.transform, "Back", ui.OnBack);
        ui.enemyBookCanvas = Node(t, "EnemyBookCanvas", false);
        Btn(ui.enemyBookCanvas.transform, "Back", ui.OnBack);
        ui.abbyBookCanvas = Node(t, "AbbyBookCanvas", false);
        AbilityList<AbbyBook>(ui.abbyBookCanvas, itemDic, localPlayer, ui);

        // The lose screen starts hidden, and its relive control is an AdsButtonObservable rather
        // than a Button.
        ui.endLose = Add<EndNote>(t, "EndLose", false);
        ui.endLose.Restart = Btn(ui.endLose.transform, "Restart");
        ui.endLose.ReliveBtn = Add<AdsButtonObservable>(ui.endLose.transform, "Relive");

        ui.guide = Add<GuideUI>(t, "Guide", false);
        ui.guide.handFocusValue = handFocus;
        // Both guide steps start hidden. The guide has its own AutoFocus toggle, bound to the same
        // handFocus asset as the settings toggle and FireButton.
        ui.guide.steps = new[] { Node(ui.guide.transform, "Step0", false), Node(ui.guide.transform, "Step1", false) };
        ui.guide.nextButton = Btn(ui.guide.transform, "Next");
        ui.guide.autoFocusTogge = Tog(ui.guide.transform, "AutoFocus", ui.guide.OnAutoFocusToggle);

        var desc = Add<ItemDescUI>(t, "ItemDesc");
        desc.itemDescSignal = itemDesc;
        desc.node = Node(desc.transform, "Note");
        desc.nameText = Tmp(desc.node.transform, "Name");
        desc.descText = Tmp(desc.node.transform, "Desc");

        var fly = Add<AbillityImgPool>(t, "AbillityImgPool");
        fly.eatItemCfgValue = eatItem;
        // Flying images target the anchored position (-800, 400). The FlyImg template starts
        // inactive and has an Image added.
        fly.targetAnchorPos = new Vector2(-800, 400);
        fly.flyImg = Add<AbillityImg>(fly.transform, "FlyImg", false);
        fly.flyImg.gameObject.AddComponent<Image>();

        // Add creates the Loading child before t.Find runs, because C# evaluates the assignment's
        // target object first. If another child were also named Loading, Find would give the first
        // match.
        Add<LoadingUI>(t, "Loading").coverBg = Add<Image>(t.Find("Loading"), "Cover");
        // Translate runs last so it picks up every Text in the game UI.
        Translate(ui.gameObject);
    }

    /// <summary>
    /// Builds the hidden login prize panel: a Grid, a Close button, a row prefab whose fields are
    /// all set before MakePrefab, and six weapon frame slots. The panel, the row template and the
    /// frame scroll all hold the same cfg.
    /// </summary>
    static LoginPrizePanel LoginPanel(Transform parent, LoginPrizeCfg cfg, MenuUI menu)
    {
        var p = Add<LoginPrizePanel>(parent, "LoginPrizePanel", false);
        p.cfg = cfg;
        p.items = new List<LoginPrizeItem>();
        p.grid = Node(p.transform, "Grid").transform;
        p.closeBtn = Btn(p.transform, "Close", menu.OnCloseLoginPrize).gameObject;
        // The row template lives under the scene root, not under the panel.
        var item = Add<LoginPrizeItem>(prefabs, "LoginPrizeItem");
        var it = item.transform;
        item.DayText = Tmp(it, "Day");
        item.weaponFrameText = Tmp(it, "WeaponFrame");
        item.addGold = Tmp(it, "Gold");
        item.addFrame = Node(it, "Frame");
        // label false skips Btn's Text label, and a TextMeshPro Label is added instead, so this
        // text is not one that Translate collects.
        item.getBtn = Btn(it, "Get", null, false);
        item.btnText = Tmp(item.getBtn.transform, "Label");
        item.cfg = cfg;
        item.effect = Node(it, "Effect");
        item.asource = item.gameObject.AddComponent<AudioSource>();
        // A mono clip of 4410 samples at 44100 Hz, 0.1 s long, created without sample data.
        item.getClip = AudioClip.Create("get", 4410, 1, 44100, false);
        item.iconGray = Add<_2dxFX_GrayScale>(it, "Icon");
        p.prefab = EngineLoop.MakePrefab(item);
        var frames = Add<WeaponFrameScroll>(p.transform, "WeaponFrames");
        frames.cfg = cfg;
        // The loop is bounded by itemArray.Length, so the size 6 is set only here.
        frames.itemArray = new WeaponFrameOnUI[6];
        for (int i = 0; i < frames.itemArray.Length; i++)
        {
            frames.itemArray[i] = Add<WeaponFrameOnUI>(frames.transform, "Frame" + i);
            frames.itemArray[i].txt = Tmp(frames.itemArray[i].transform, "Text");
        }
        return p;
    }

    /// <summary>
    /// Adds T to the canvas object itself, then builds a Grid, a Back button and an AbillityItem
    /// row template; the T : AbillityPanel constraint lets AbillityPanel and AbbyBook share this
    /// wiring.
    /// </summary>
    static T AbilityList<T>(GameObject canvas, ItemDic itemDic, LocalPlayerValue localPlayer, GameUI ui) where T : AbillityPanel
    {
        var a = canvas.AddComponent<T>();
        a.itemDic = itemDic;
        a.localPlayer = localPlayer;
        a.items = new List<AbillityItem>();
        a.grid = Node(canvas.transform, "Grid").transform;
        Btn(canvas.transform, "Back", ui.OnBack);
        var row = Add<AbillityItem>(prefabs, "AbillityItem");
        row.icon = Add<Image>(row.transform, "Icon");
        // The grayscale effect shares the Icon object rather than getting a child of its own.
        row.iconGray = row.icon.gameObject.AddComponent<_2dxFX_GrayScale>();
        row.nameTxt = Tmp(row.transform, "Name");
        row.abilityTxt = Tmp(row.transform, "Ability");
        row.lvTxt = Tmp(row.transform, "Lv");
        row.lvDes = Node(row.transform, "LvDes");
        a.prefab = EngineLoop.MakePrefab(row);
        return a;
    }

    /// <summary>
    /// The params array itself is stored, so DoorCfg() gives an empty array and an array passed in
    /// is kept by reference.
    /// </summary>
    public static MapDoorCfg DoorCfg(params MapManager[] maps)
    {
        var d = Asset<MapDoorCfg>();
        d.maps = maps;
        return d;
    }

    /// <summary>
    /// Each call returns a new instance, and nothing is cached by type, so two calls for the same
    /// type never share state.
    /// </summary>
    public static T Asset<T>() where T : ScriptableObject => ScriptableObject.CreateInstance<T>();

    /// <summary>
    /// The description key is always the name key plus "_des" ("pistol" gives "pistol_des"). The
    /// map prefab is shared by every item given the same one.
    /// </summary>
    public static T Item<T>(int id, string key, ItemOnMap prefab) where T : ItemCfg
    {
        var c = Asset<T>();
        c.id = id;
        c.nameKey = key;
        c.descKey = key + "_des";
        c.icon = Maps.Blank(32, 32);
        c.itemOnMapPrefab = prefab;
        return c;
    }

    /// <summary>
    /// Builds a map item on a plain Transform under the root, with a sprite renderer, a trigger box
    /// collider, a TextMeshPro (not UGUI) Num child and a Frame child, then passes it through
    /// EngineLoop.MakePrefab.
    /// </summary>
    public static T ItemOnMapPrefab<T>(string name) where T : ItemOnMap
    {
        var i = Go<T>(prefabs, name);
        i.spRenderer = i.gameObject.AddComponent<SpriteRenderer>();
        i.gameObject.AddComponent<BoxCollider2D>().isTrigger = true;
        i.numText = Go<TextMeshPro>(i.transform, "Num");
        // Go<Transform> returns the new object's existing Transform, so only the Frame child is
        // created.
        i.frameObj = Go<Transform>(i.transform, "Frame").gameObject;
        return EngineLoop.MakePrefab(i);
    }

    static OneDayPrize Prize(int gold, bool frame) => new OneDayPrize { gold = gold, weaponFrame = frame };

    /// <summary>
    /// Copies every row in order: keys from column 0 and values from column col, so the two lists
    /// stay index-aligned. A col above 2 throws IndexOutOfRangeException.
    /// </summary>
    static I18n.Lang Lang(SystemLanguage l, int col)
    {
        var lang = new I18n.Lang { language = l };
        for (int i = 0; i < strings.GetLength(0); i++)
        {
            lang.keys.Add(strings[i, 0]);
            lang.values.Add(strings[i, col]);
        }
        return lang;
    }

    // Translates every label under obj (their authored text is the key).
    static void Translate(GameObject obj) =>
        obj.AddComponent<TranslateUIText>().textParts = obj.GetComponentsInChildren<Text>(true);

    // A component on a new child: UI objects get a RectTransform. The parent is set before the component
    // is added, so Awake waits for the scene's activation.
    public static T Add<T>(Transform parent, string name, bool active = true) where T : Component
    {
        // The RectTransform replaces the default Transform, so Node's Add<RectTransform> finds it
        // through GetComponent instead of adding one.
        var g = new GameObject(name, typeof(RectTransform));
        g.transform.SetParent(parent, false);
        // An inactive child stays inactive when the root activates, so its components do not wake
        // until it is itself activated.
        g.SetActive(active);
        return g.GetComponent<T>() ?? g.AddComponent<T>();
    }

    // A world object (plain Transform).
    public static T Go<T>(Transform parent, string name) where T : Component
    {
        var g = new GameObject(name);
        g.transform.SetParent(parent, false);
        return g.GetComponent<T>() ?? g.AddComponent<T>();
    }

    public static GameObject Node(Transform parent, string name, bool active = true) => Add<RectTransform>(parent, name, active).gameObject;

    // A button with its label; click is the listener the scene file would hold.
    public static Button Btn(Transform parent, string name, UnityAction click = null, bool label = true)
    {
        // The button's name also becomes its Text label, so the name serves as the translation
        // key.
        var b = Add<Button>(parent, name);
        b.gameObject.AddComponent<Image>();
        if (label) Label(b.transform, "Label", name);
        if (click != null) b.onClick.AddListener(click);
        return b;
    }

    public static Text Label(Transform parent, string name, string text)
    {
        var t = Add<Text>(parent, name);
        t.text = text;
        return t;
    }

    public static TextMeshProUGUI Tmp(Transform parent, string name, string text = "")
    {
        var t = Add<TextMeshProUGUI>(parent, name);
        t.text = text;
        return t;
    }

    public static Toggle Tog(Transform parent, string name, UnityAction<bool> changed, bool on = false)
    {
        var t = Add<Toggle>(parent, name);
        // isOn is set before the listener is added, so the starting value invokes no callback.
        t.isOn = on;
        t.onValueChanged.AddListener(changed);
        return t;
    }

    /// <summary>
    /// Puts an Image and a Button on the slot's own object and adds a Count text and an inactive
    /// Select marker as children.
    /// </summary>
    public static T Slot<T>(Transform parent, string name, bool active) where T : ItemOnUI
    {
        var s = Add<T>(parent, name, active);
        s.pic = s.gameObject.AddComponent<Image>();
        s.button = s.gameObject.AddComponent<Button>();
        s.countTxt = Tmp(s.transform, "Count");
        s.selectObj = Node(s.transform, "Select", false);
        return s;
    }
}
