/*
 * Plays timelines pushed through a shared reactive config value. Each non-null timeline is played
 * only while the director's object is active, after its tracks are bound by output name to the
 * scene's black bar and camera brain.
 */
using System;
using UnityEngine;
using UnityEngine.Playables;
using UniRx;
using Cinemachine;

public class StartShow : MonoBehaviour
{
    public PlayableDirector director;
    public StartShowCfgValue showStream;

    private GameObject blackBarObj;
    private GameObject mainBrain;
    // Use this for initialization
    void Start ()
    {
        showStream.prop
        .Subscribe(timeline =>
        {
            Show(timeline);
        })
        .AddTo(this);
    }

    void Show(PlayableAsset timeline)
    {
        if (timeline != null && director.gameObject.activeSelf)
        {
            BindObjs(timeline);
            Debug.Log("SHow timeLine");
            director.Play(timeline);
        }
    }

    void BindObjs(PlayableAsset playableAsset)
    {
        // References come from MainManager when it exists; otherwise the previously fetched ones,
        // or null, are kept, and tracks whose object is null are not rebound.
        if(MainManager.Instance != null)
        {
            blackBarObj = MainManager.Instance.bindObjs.blackBarObj;
            mainBrain = MainManager.Instance.bindObjs.mainBrain;
        }

        var outputs = playableAsset.outputs;
        foreach (var o in outputs)
        {
            // Only outputs named exactly as below are rebound, both black bar tracks target the
            // same object, and all other tracks keep their existing bindings.
            if (o.streamName == ("Activation Track Black") && blackBarObj != null)
            {
                Debug.Log(o.streamName);
                director.SetGenericBinding(o.sourceObject, blackBarObj);
            }else if(o.streamName == ("Animation Track Black") && blackBarObj != null)
            {
                Debug.Log(o.streamName);
                director.SetGenericBinding(o.sourceObject, blackBarObj);
            }
            else if (o.streamName == ("Cinemachine Track") && mainBrain != null)
            {
                Debug.Log(o.streamName);
                director.SetGenericBinding(o.sourceObject, mainBrain);
            }
        }
    }
}
