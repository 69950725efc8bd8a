using UnityEngine;

[CreateAssetMenu(fileName = "PlayerConfigLevelList", menuName = "Data/PlayerConfigLevelList", order = 0)]
public class PlayerConfigLevelList : ScriptableObject
{
    public PlayerConfig[] levels;

    public int LevelLength()
    {
        return levels.Length;
    }

    /// <summary>
    /// Levels out of range give the nearest end.
    /// </summary>
    public PlayerConfig Get(int level)
    {
        return levels[Mathf.Clamp(level, 0, levels.Length - 1)];
    }
}
