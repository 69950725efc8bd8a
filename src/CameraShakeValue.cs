using DG.Tweening;
using UnityEngine;

/// <summary>
/// A camera shake preset: moves the main camera a little along a direction and back. A new shake
/// stops the running one at the rest point, so overlapping shakes always end at rest.
/// </summary>
[CreateAssetMenu(fileName = "CameraShakeValue", menuName = "Data/CameraShakeValue")]
public class CameraShakeValue : ScriptableObject
{
    public float strength = 0.2f;
    public float duration = 0.05f;
    Transform cam;
    Vector3 rest;
    Tween tween;

    public void Shake(Vector3 dir)
    {
        var c = Camera.main;
        if (c == null) return;
        var t = c.transform;
        if (tween != null && tween.IsActive() && cam == t)
        {
            tween.Kill();
            t.position = rest;
        }
        else rest = t.position;
        cam = t;
        tween = t.DOMove(rest + dir.normalized * strength, duration).OnComplete(() => tween = t.DOMove(rest, duration));
    }
}
