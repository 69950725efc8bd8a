using UniRx;
using UnityEngine;

/// <summary>
/// The start of the game in the menu scene: initialises the shared assets and the saves, and runs
/// the flow between menu, maps and cut scenes. GameManager sets up each map it is handed.
/// </summary>
public class MainManager : MonoBehaviour
{
    public static MainManager Instance;

    public BoolValue isSingleMode;
    public AudioSource BgmAudioSource;
    public BindObjs bindObjs;
    public GameObject menuObj;

    public GameStatus gameStatus;
    public ItemDic itemDic;
    public WeaponDic weaponDic;
    public I18n i18nDic;
    public LevelModel levelModel;
    public LocalPlayerValue localPlayer;
    public DataStore dataStoreTemplate;
    public DataStoreLogin dataStoreLoginTemplate;
    public BoolValue fixJoyStickValue, handFocusValue, enable8dirValue;

    MapManager currentMap;
    MapManager nextSceneMap;

    void Awake()
    {
        Instance = this;
        // The saves load before anything reads DataStore.Instance or DataStoreLogin.Instance.
        DataStore.LoadFromJSONorDefault(dataStoreTemplate);
        DataStoreLogin.LoadFromJSONorDefault(dataStoreLoginTemplate);
        // The stored settings go into the shared values the settings page and the player read.
        fixJoyStickValue.prop.Value = DataStore.Instance.fixJoyValue;
        handFocusValue.prop.Value = DataStore.Instance.handFocusValue;
        enable8dirValue.prop.Value = DataStore.Instance.enable8dirValue;
        gameStatus.Init();
        itemDic.Init();
        weaponDic.Init();
        i18nDic.Init();
        levelModel.Init();
    }

    // GameManager.Awake found the HUD while it was active; after a frame (the HUD's own Starts run) the
    // menu shows alone until a map is entered.
    System.Collections.IEnumerator Start()
    {
        yield return null;
        GameManager.Instance.gameUI.gameObject.SetActive(false);
    }

    /// <summary>
    /// New game: level 0, exp 0, chapter 0, and the gold of the claimed login prizes. The weapon
    /// frames are read from DataStoreLogin by the UI.
    /// </summary>
    public void InitStart()
    {
        var player = SetUpPlayer(0, 0);
        player.playerMoney.Value = DataStoreLogin.Instance.initGold;
        // Forced, so the boss count is zeroed even when the chapter already is 0.
        levelModel.chapterNum.SetValueAndForceNotify(0);
        EnterMap(levelModel.GetGameMap());
        if (AnalyticManager.Instance != null) AnalyticManager.Instance.OnEnterMap();
    }

    /// <summary>
    /// Restores the saved game: each saved entry goes through its own config's OnEatItem. The
    /// chapter goes in before the boss count because a chapter change zeroes the count.
    /// </summary>
    public void InitContinue()
    {
        var save = DataStore.Instance;
        var player = SetUpPlayer(save.level, save.exp);
        player.playerMoney.Value = save.money;
        levelModel.chapterNum.Value = save.chapterNum;
        levelModel.travelBossCount.Value = save.travelTime;
        EnterMap(levelModel.GetGameMap());
        if (AnalyticManager.Instance != null) AnalyticManager.Instance.OnEnterMap();
        // After the map entry has shown the HUD, whose item picture flies in for each restored entry.
        if (save.itemIdNumArray != null)
        {
            foreach (var e in save.itemIdNumArray)
            {
                var cfg = itemDic.GetCfg(e.id) ?? weaponDic.GetCfg(e.id);
                if (cfg != null) cfg.OnEatItem(player, e.num);
            }
        }
    }

    /// <summary>
    /// There is no game server: the named scene is the given lobby map, entered by InitMultiStart.
    /// </summary>
    public void SwitchScene(string name, MapManager map)
    {
        nextSceneMap = map;
    }

    /// <summary>
    /// Plays the lobby alone with the saved level.
    /// </summary>
    public void InitMultiStart()
    {
        SetUpPlayer(DataStore.Instance.level, DataStore.Instance.exp);
        EnterMap(nextSceneMap);
    }

    /// <summary>
    /// A cover door counts the level (and saves), then shows the door's cover map; its cut scene
    /// calls OnCutSceneEnd.
    /// </summary>
    public void EnterSceneDoor(MapDoorCfg cfg)
    {
        levelModel.ChangeTravelTime();
        var cover = cfg.RandomMap();
        if (cover == null) OnCutSceneEnd();
        else EnterMap(cover);
    }

    /// <summary>
    /// Enters the next level's map, or after the last chapter saves the finished round and goes back
    /// to the menu.
    /// </summary>
    public void OnCutSceneEnd()
    {
        if (levelModel.IsEnd())
        {
            DataStore.Instance.SaveAtFinish(levelModel, MainPlayer.Instance.player);
            SwitchMenu();
        }
        else
        {
            EnterMap(levelModel.GetGameMap());
        }
    }

    /// <summary>
    /// Back to the menu after a restart: the map is dropped and the HUD hidden.
    /// </summary>
    public void SwitchMenu()
    {
        GameManager.Instance.mapDispatch.Reset();
        if (currentMap != null) Destroy(currentMap.gameObject);
        // A restart from the pause screen closes it, so the next game starts with the HUD.
        GameManager.Instance.gameUI.OnBack();
        GameManager.Instance.gameUI.gameObject.SetActive(false);
        menuObj.SetActive(true);
        // The menu comes back as at a start (its own BackToStart), and without the intro.
        var menu = menuObj.GetComponent<MenuUI>();
        menu.BackToStart();
        menu.director.gameObject.SetActive(false);
        gameStatus.gameState.Value = GameState.Pause;
    }

    PlayerControl SetUpPlayer(int level, int exp)
    {
        var player = MainPlayer.Instance.player;
        // Drops what a previous run left on the player.
        player.Reset();
        MainPlayer.Instance.Init(level, exp);
        return player;
    }

    /// <summary>
    /// Makes and generates the map (so its born point is set), replaces the previous one and hands
    /// it to GameManager, which enters it a frame later and sets InLevel.
    /// </summary>
    void EnterMap(MapManager prefab)
    {
        gameStatus.gameState.Value = GameState.PreLoading;
        menuObj.SetActive(false);
        if (currentMap != null) Destroy(currentMap.gameObject);
        // The spawners read the local player while the map generates.
        var player = MainPlayer.Instance.player;
        localPlayer.prop.Value = player;
        currentMap = Instantiate(prefab);
        currentMap.GenerateMap();
        player.ChangeTo(currentMap.cfg.playerMoveType);
        GameManager.Instance.StartWith(currentMap);
        // The cover fades in on PreLoading; once it is full, PostLoading fades it out over the entered map.
        Observable.Timer(System.TimeSpan.FromSeconds(0.3f)).Subscribe(_ => MessageBroker.Default.Publish(GameState.PostLoading));
    }
}
