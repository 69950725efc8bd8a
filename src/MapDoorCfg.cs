using UnityEngine;

/// <summary>
/// A door kind: the maps it may lead to, whether it leads to a cover (cut scene) map, and the
/// direction the player walks through it.
/// </summary>
[CreateAssetMenu(fileName = "MapDoorCfg", menuName = "Map/MapDoorCfg", order = 0)]
public class MapDoorCfg : ScriptableObject
{
    public bool isCover;
    public Vector3 direction;
    public MapManager[] maps = new MapManager[0];

    /// <summary>
    /// One of the maps at random, or null when there are none.
    /// </summary>
    public MapManager RandomMap()
    {
        return maps.Length == 0 ? null : maps[Random.Range(0, maps.Length)];
    }
}
