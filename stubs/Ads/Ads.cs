// Stand-in for the game's ad service (outside, not rebuilt): no ad is ever ready, so none is shown.
using System;
using UnityEngine;

public enum AdsType { end, replayLevel }
public enum AdsState { Loaded, Opened, Closed }
public enum AdsResult { Finished, Skipped, Failed }

public class AdsManager : MonoBehaviour
{
    // Null unless a scene holds one.
    public static AdsManager Instance { get; private set; }

    void Awake() { Instance = this; }

    void OnDestroy() { if (Instance == this) Instance = null; }

    public bool IsReady(AdsType type) => false;

    // No ad ever opens or closes, so nothing is sent.
    public IObservable<Tuple<AdsState, AdsResult>> AdsStateResutOb(AdsType type) => new UniRx.Subject<Tuple<AdsState, AdsResult>>();

    public void ShowAd(AdsType type) => Debug.Log("ShowAd " + type + ": no ad ready");
}

public class AdsButtonObservable : MonoBehaviour { }
