using UnityEngine;

/// <summary>
/// Something a MapSettings places on the spots of a generated map (DungeonRoom.Spawn).
/// </summary>
public abstract class SpawnableBase : ScriptableObject
{
    public int minSpawnCount, maxSpawnCount;
    /// <summary>room_id never used; -1 avoids no room.</summary>
    public int avoidRoom = -1;
    /// <summary>0 means any room.</summary>
    public int spawnRoom;
    public bool spawnByWall;

    public abstract void PutOnMap(Vector3 pos, Transform parent, MapManager map);
}
