using UniRx;
using UnityEngine;

/// <summary>
/// Shared asset holding one flag (settings, fire button state).
/// </summary>
[CreateAssetMenu(fileName = "BoolValue", menuName = "Data/BoolValue")]
public class BoolValue : ScriptableObject
{
    public ReactiveProperty<bool> prop = new ReactiveProperty<bool>();
}
