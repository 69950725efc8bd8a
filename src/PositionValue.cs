using UniRx;
using UnityEngine;

/// <summary>
/// Shared asset holding a scene object's position, such as a boss or a bound marker.
/// </summary>
[CreateAssetMenu(fileName = "PositionValue", menuName = "Data/PositionValue")]
public class PositionValue : ScriptableObject
{
    public ReactiveProperty<Vector3> prop = new ReactiveProperty<Vector3>();

    /// <summary>
    /// Holds go's position at once and follows it each frame until go is destroyed.
    /// </summary>
    public void Init(GameObject go)
    {
        prop.Value = go.transform.position;
        go.transform.ObserveEveryValueChanged(t => t.position)
            .Subscribe(p => prop.Value = p)
            .AddTo(go.transform);
    }
}
