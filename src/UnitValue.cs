using UniRx;
using UnityEngine;

/// <summary>
/// Shared signal asset; it replays nothing, each OnNext is one signal.
/// </summary>
[CreateAssetMenu(fileName = "UnitValue", menuName = "Data/UnitValue")]
public class UnitValue : ScriptableObject
{
    public Subject<Unit> prop = new Subject<Unit>();
}
