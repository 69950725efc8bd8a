/*
 * Coordinates play inside a level, either standalone or as a scene under MainManager. When
 * standalone, Awake initializes the shared data assets and Start generates the first map, places
 * the main player and calls Init. Under MainManager, StartWith supplies the map and Init runs one
 * frame later. Init binds the UI to the player, enters the map and sets the state to InLevel. A
 * Restart message is handled a frame late by OnRestart, which either resets and reinitializes or
 * hands back to MainManager's menu.
 */
using UniRx;
using UnityEngine;
using UnityEngine.Events;

public class GameManager : MonoBehaviour {
    public static GameManager Instance;

    public MapDispatch mapDispatch;
    public GameStatus gameStatus;
    public ItemDic itemDic;
    public WeaponDic WeaponDic;
    public I18n i18nDic;
    public LocalPlayerValue localPlayer;
    public LevelModel levelModel;
    [HideInInspector]
    public GameUI gameUI;
    [HideInInspector]
    public MapManager initMap;
    [HideInInspector]
    public Camera mainCam;

    /// <summary>
    /// Cleared on every restart.
    /// </summary>
    public CompositeDisposable disposables = new CompositeDisposable();
    public void EnterDoor(MapManager target, Vector3 position, MapDoorCfg cfg) {
        // A cover door leaves the current map and hands the scene change to MainManager; any other
        // door moves the player within the map dispatcher.
        if (cfg.isCover) {
            if (AnalyticManager.Instance != null) {
                AnalyticManager.Instance.OnLeaveMap();
            }
            if (MainManager.Instance != null) {
                MainManager.Instance.EnterSceneDoor(cfg);
            }
        }
        else {
            // Steps back by the door's direction, so a door at (5,0,0) facing (1,0,0) places the
            // player at (4,0,0).
            this.mapDispatch.EnterMap(target, position - cfg.direction);
        }
    }

    public void OnRestart() {
        disposables.Clear();
        if (MainManager.Instance == null) {
            this.mapDispatch.Reset();
            this.Init();
        }
        else {
            MainManager.Instance.SwitchMenu();
        }
    }

    void Awake() {
        Instance = this;
        // Under MainManager these assets are not initialized here.
        if (MainManager.Instance == null) {
            gameStatus.Init();
            itemDic.Init();
            WeaponDic.Init();
            i18nDic.Init();
            levelModel.Init();
        }
        mainCam = Camera.main;
        gameUI = FindObjectOfType<GameUI>();
        // The restart is handled one frame after the message instead of during its dispatch.
        MessageBroker.Default.Receive<GameState>().Where(s => s == GameState.Restart).DelayFrame(1).Subscribe(s => this.OnRestart()).AddTo(this);
    }

    void Start() {
        if (MainManager.Instance == null) {
            initMap = FindObjectOfType<MapManager>();
            initMap.GenerateMap();
            MainPlayer.Instance.Init(0, 0);
            MainPlayer.Instance.player.ChangeTo(initMap.cfg.playerMoveType);
            MainPlayer.Instance.transform.position = initMap.bornPt.position;
            localPlayer.prop.Value = MainPlayer.Instance.player;
            this.Init();
        }
    }

    public void StartWith(MapManager nextMap) {
        // The gameplay UI is hidden on maps that carry a CoverManager.
        gameUI.gameObject.SetActive(nextMap.GetComponent<CoverManager>() == null);
        initMap = nextMap;
        this.localPlayer.prop.Value.transform.position = initMap.bornPt.position;
        // Init is deferred one frame after the player is placed.
        Observable.TimerFrame(1).Subscribe(_ => this.Init());
    }

    void Init() {
        gameUI.Init(localPlayer.prop.Value);
        mapDispatch.EnterMap(initMap, Vector3.zero);
        gameStatus.gameState.Value = GameState.InLevel;
    }
}
