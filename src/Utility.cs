using System.IO;
using UnityEngine;

public static class Utility
{
    /// <summary>
    /// Unit vector (in the 2D plane) pointing from from to target.
    /// </summary>
    public static Vector2 Direction(Vector3 target, Vector3 from)
    {
        return ((Vector2)(target - from)).normalized;
    }

    /// <summary>
    /// Distance between a and b in the 2D plane.
    /// </summary>
    public static float Distance2D(Vector3 a, Vector3 b)
    {
        return ((Vector2)(a - b)).magnitude;
    }

    public static bool CheckLayer(Collision2D col, LayerMask mask)
    {
        return (mask.value & (1 << col.gameObject.layer)) != 0;
    }

    /// <summary>
    /// Save file path under persistentDataPath; the directory may not exist yet.
    /// </summary>
    public static string SavedDataPath(string name)
    {
        return Path.Combine(Application.persistentDataPath, name);
    }
}
