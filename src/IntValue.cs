using UniRx;
using UnityEngine;

/// <summary>
/// Shared asset holding one number, such as the selected weapon id.
/// </summary>
[CreateAssetMenu(fileName = "IntValue", menuName = "Data/IntValue")]
public class IntValue : ScriptableObject
{
    public ReactiveProperty<int> prop = new ReactiveProperty<int>();
}
