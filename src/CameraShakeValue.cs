using DG.Tweening;
using UnityEngine;

/// <summary>
/// A camera shake preset: moves the main camera a little along a direction and back.
/// </summary>
[CreateAssetMenu(fileName = "CameraShakeValue", menuName = "Data/CameraShakeValue")]
public class CameraShakeValue : ScriptableObject
{
    public float strength = 0.2f;
    public float duration = 0.05f;

    public void Shake(Vector3 dir)
    {
        var cam = Camera.main;
        if (cam == null) return;
        var t = cam.transform;
        var origin = t.position;
        t.DOMove(origin + dir.normalized * strength, duration).OnComplete(() => t.DOMove(origin, duration));
    }
}
