/*
 * Asset holding a reactive timeline slot; setting its value notifies subscribers such as
 * StartShow.
 */
using UnityEngine;
using UniRx;

[CreateAssetMenu(fileName = "StartShowCfgValue", menuName = "Data/StartShowCfgValue", order = 0)]
public class StartShowCfgValue : ScriptableObject
{
    public ReactiveProperty<UnityEngine.Playables.PlayableAsset> prop = new ReactiveProperty<UnityEngine.Playables.PlayableAsset>();
}
