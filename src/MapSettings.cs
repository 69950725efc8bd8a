using UnityEngine;

/// <summary>
/// How the player moves on a map.
/// </summary>
public enum PlayerMoveType { Normal, Lobby }

[System.Serializable]
public class SpawnEnemyOptions
{
    public SpawnableBase[] enemys = new SpawnableBase[0];
}

[System.Serializable]
public class SpawnBoxOptions
{
    public SpawnableBase[] boxes = new SpawnableBase[0];
}

[System.Serializable]
public class SpawnObjOptions
{
    public SpawnableBase[] objs = new SpawnableBase[0];
}

/// <summary>
/// A map generator's settings. A generator returns a wall/floor grid from GenerateMap, or a tile
/// layout from GenerateMapTile (null when it has none); PutOn places its things after painting.
/// </summary>
public abstract class MapSettings : ScriptableObject
{
    public PlayerMoveType playerMoveType;
    // Cellular automata
    public float fillAmount = 0.45f;
    public bool edgesAreWalls = true;
    public int smoothAmount;
    // Direction tunnel
    public int minPathWidth, maxPathWidth, maxPathChange, roughness, windyness;
    // Dungeon rooms
    public int minRoomSize, maxRoomSize, maximumRoomCount, roomMargin;
    public float tileScaling = 1;
    public GameObject startPrefab, exitPrefab, adDoorPrefab, doorPrefab;
    public SpawnEnemyOptions spawnOptions = new SpawnEnemyOptions();
    public SpawnBoxOptions spawnBoxOptions = new SpawnBoxOptions();
    public SpawnObjOptions spawnObjOptions = new SpawnObjOptions();

    public abstract int[,] GenerateMap(int width, int height, float seed);

    public virtual DungeonBuild.MapTile[,] GenerateMapTile(Transform t, float seed)
    {
        return null;
    }

    public virtual void PutOn(MapManager map)
    {
    }
}
