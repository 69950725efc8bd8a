/*
 * Asset pairing an intro timeline with left and right text strings, created from the Data menu.
 */
using Cinemachine;
using UniRx;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.UI;

[CreateAssetMenu(fileName = "StartShowCfg", menuName = "Data/StartShowCfg", order = 0)]
public class StartShowCfg : ScriptableObject
{
    public PlayableAsset timeline;

    public string textLeft;
    public string textRight;
}
