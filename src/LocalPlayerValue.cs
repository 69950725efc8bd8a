using UniRx;
using UnityEngine;

/// <summary>
/// Shared asset holding the local player once a map is entered.
/// </summary>
[CreateAssetMenu(fileName = "LocalPlayerValue", menuName = "Data/LocalPlayerValue")]
public class LocalPlayerValue : ScriptableObject
{
    public ReactiveProperty<PlayerControl> prop = new ReactiveProperty<PlayerControl>();
}
