/*
 * Runs the cut scene between maps. It shows a one-based "chapter - travel" label, reports map
 * entry, and after durationTime seconds tells MainManager the scene has ended. When hasAd is set
 * and the player is past the first travel of a chapter, a one-in-ten roll may show an end ad
 * first, and the countdown then starts only after the ad closes.
 */
using System;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class CutSceneManager : MonoBehaviour {
    public LevelModel levelModel;
    public TextMeshPro levelText;
    public bool hasAd;
    public float durationTime = 5f;
    // Start is called before the first frame update
    void Start() {
        if (levelText != null && levelModel != null) {
            // Adds one to the zero-based counters, so chapter 0 with travel count 2 displays "1 -
            // 3".
            levelText.text = string.Format("{0} - {1}", levelModel.chapterNum.Value + 1, levelModel.travelBossCount.Value + 1);
        }
        if (AnalyticManager.Instance != null) {
            AnalyticManager.Instance.OnEnterMap();
        }
        // The integer Random.Range excludes its maximum, so it returns 0–9 and the ad branch is
        // taken one time in ten; it also requires a nonzero travel count and a ready ad.
        if (hasAd && levelModel.travelBossCount.Value > 0 && UnityEngine.Random.Range(0, 10) == 0
            && AdsManager.Instance != null && AdsManager.Instance.IsReady(AdsType.end)) {
            // The state handler is subscribed before ShowAd is called, so it is in place for any
            // state the ad reports.
            AdsManager.Instance.AdsStateResutOb(AdsType.end)
            .Subscribe(t => this.OnAdsStateChange(t.Item1, t.Item2)).AddTo(this);
            AdsManager.Instance.ShowAd(AdsType.end);
        }
        else {
            Observable.Timer(TimeSpan.FromSeconds(durationTime)).Subscribe(_ => OnEnd());
        }
    }

    void OnAdsStateChange(AdsState state, AdsResult result) {
        // Only the Closed state restarts the countdown; any other state leaves the scene waiting.
        if (state == AdsState.Closed) {
            if (AnalyticManager.Instance != null) {
                AnalyticManager.Instance.AdFinish(AdsType.end);
            }
            Observable.Timer(TimeSpan.FromSeconds(durationTime)).Subscribe(_ => OnEnd());
        }
    }

    void OnEnd() {
        if (MainManager.Instance != null) {
            MainManager.Instance.OnCutSceneEnd();
        }
    }
}
