using UniRx;
using UnityEngine;

/// <summary>
/// Shared asset holding an input axis (move or aim).
/// </summary>
[CreateAssetMenu(fileName = "Vector2Value", menuName = "Data/Vector2Value")]
public class Vector2Value : ScriptableObject
{
    public ReactiveProperty<Vector2> prop = new ReactiveProperty<Vector2>();
}
