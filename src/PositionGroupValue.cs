using System.Collections.Generic;
using UniRx;
using UnityEngine;

/// <summary>
/// Shared asset where each player registers its position property.
/// </summary>
[CreateAssetMenu(fileName = "PositionGroupValue", menuName = "Data/PositionGroupValue")]
public class PositionGroupValue : ScriptableObject
{
    public List<ReactiveProperty<Vector3>> props = new List<ReactiveProperty<Vector3>>();
}
