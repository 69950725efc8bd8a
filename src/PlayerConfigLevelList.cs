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
    /// The level must be in range; PlayerConfigControl clamps it.
    /// </summary>
    public PlayerConfig Get(int level)
    {
        return levels[level];
    }
}
