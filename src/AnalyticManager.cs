/*
 * Reports gameplay to Unity Analytics and exposes two remotely tunable flags. Awake publishes the
 * component as a static Instance. Start subscribes to the shared game state, seeds adsEnable and
 * updateUrl from inspector defaults, then hooks RemoteSettings so later remote values overwrite
 * them. Level events are named from the LevelModel as "chapter_travel". On a lose state the player
 * level and weapon counts are gathered into a reused dictionary and sent with the game-over event,
 * and OnGameStart clears that dictionary between runs.
 */
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using UnityEngine.Analytics;

public class AnalyticManager : MonoBehaviour {
    public static AnalyticManager Instance;
    public LevelModel levelModel;
    public GameStatus gameStatus;
    public LocalPlayerValue localPlayer;
    public bool defaultAdsEnable;
    public string defaultUpdateUrl = "null";
    /// <summary>
    /// Reused across reports: the "Lv" and "Wp_&lt;id&gt;" keys accumulate until OnGameStart clears
    /// them, so a weapon held earlier in the run still appears in a later report.
    /// </summary>
    Dictionary<string, object> para = new Dictionary<string, object>();
    /// <summary>
    /// Filled by SetAdsPara; its keys are overwritten in place rather than cleared.
    /// </summary>
    Dictionary<string, object> adspara = new Dictionary<string, object>();
    /// <summary>
    /// Uses the stored zero-based values, so chapter 2 with travel count 3 gives "2_3".
    /// </summary>
    string levelFmt = "{0}_{1}";
    /// <summary>
    /// Static so other code can read them without the instance; they are assigned only inside this
    /// class.
    /// </summary>
    public static bool adsEnable { get; private set; }
    public static string updateUrl { get; private set; }
    void Awake() {
        Instance = this;
    }

    void Start() {
        // AddTo(this) disposes the subscription when this component is destroyed.
        gameStatus.gameState.Subscribe(s => this.OnGameStateChange(s)).AddTo(this);
        adsEnable = defaultAdsEnable;
        updateUrl = defaultUpdateUrl;
        // Registered after the defaults are set, so a remote update that arrives later wins over
        // them.
        RemoteSettings.Updated += HandleRemoteUpdate;
    }

    void OnDestroy() {
        // RemoteSettings is static, so the handler must be removed or it would keep firing on a
        // destroyed component.
        RemoteSettings.Updated -= HandleRemoteUpdate;
    }

    void HandleRemoteUpdate() {
        // If a key is missing from the remote settings, the inspector default is used.
        adsEnable = RemoteSettings.GetBool("AdsEnable", defaultAdsEnable);
        updateUrl = RemoteSettings.GetString("UpdateUrl", defaultUpdateUrl);
    }

    /// <summary>
    /// Returns the level name and, as a side effect, refreshes para; localPlayer.prop and
    /// MainPlayer.Instance must already be set.
    /// </summary>
    string SetPara() {
        para["Lv"] = localPlayer.prop.Value.cfgCtrl.playerLevel.Value;
        foreach (var weapon in MainPlayer.Instance.player.weaponManager.weaponList) {
            // One key per weapon config id; for example, id 5 held at num 3 stores "Wp_5" = 3.
            para["Wp_" + weapon.cfg.id] = weapon.num.Value;
        }
        return string.Format(levelFmt, levelModel.chapterNum.Value, levelModel.travelBossCount.Value);
    }

    /// <summary>
    /// Snapshots the player and level context under short keys, with the ad type in "tp".
    /// </summary>
    void SetAdsPara(AdsType type) {
        adspara["tp"] = type;
        adspara["Lv"] = localPlayer.prop.Value.cfgCtrl.playerLevel.Value;
        adspara["Ep"] = localPlayer.prop.Value.cfgCtrl.playerExp.Value;
        adspara["Gd"] = localPlayer.prop.Value.playerMoney.Value;
        adspara["It"] = MainPlayer.Instance.player.playerItem.itemCountDic.Count;
        adspara["Wp"] = MainPlayer.Instance.player.weaponManager.weaponList.Count;
        adspara["Ch"] = levelModel.chapterNum.Value;
        adspara["Tr"] = levelModel.travelBossCount.Value;
    }

    void OnGameStateChange(GameState s) {
        // Only EndLose is reported; every other state falls through without an event.
        switch (s) {
            case GameState.EndLose:
                var mapName = SetPara();
                // GameOver carries the parameter dictionary, while LevelFail gets only the level
                // name.
                AnalyticsEvent.GameOver(mapName, para);
                AnalyticsEvent.LevelFail(mapName);
                break;
        }
    }

    public void OnEnterMap() {
        var mapName = string.Format(levelFmt, levelModel.chapterNum.Value, levelModel.travelBossCount.Value);
        print("levelStart " + mapName);
        AnalyticsEvent.LevelStart(mapName);
    }

    public void OnLeaveMap() {
        var mapName = string.Format(levelFmt, levelModel.chapterNum.Value, levelModel.travelBossCount.Value);
        print("levelComplete " + mapName);
        AnalyticsEvent.LevelComplete(mapName);
    }

    public void OnGameStart() {
        // Starting a run drops weapon keys left over from the previous one.
        para.Clear();
        AnalyticsEvent.GameStart();
    }

    // ads
    public void AdStart(AdsType type) {

    }

    public void AdSkip(AdsType type) {

    }

    public void AdFinish(AdsType type) {

    }

    public void AdOffer(AdsType type) {
    }
}
