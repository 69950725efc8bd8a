using UniRx;
using UnityEngine;

/// <summary>
/// Shared asset holding one number, such as a boss's HP.
/// </summary>
[CreateAssetMenu(fileName = "FloatValue", menuName = "Data/FloatValue")]
public class FloatValue : ScriptableObject
{
    public ReactiveProperty<float> prop = new ReactiveProperty<float>();
}
