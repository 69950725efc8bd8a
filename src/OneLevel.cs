using UnityEngine;

/// <summary>
/// One chapter: a door config per stage (the boss stage last) and the bosses it takes to finish.
/// </summary>
[System.Serializable]
public class OneLevel
{
    public MapDoorCfg[] doorCfgs = new MapDoorCfg[0];
    public int bossCountPerChapter = 1;

    public bool IsNextChapter(int bossCount)
    {
        return bossCount >= bossCountPerChapter;
    }

    public MapDoorCfg GetMapDoorCfg(int bossCount)
    {
        return doorCfgs[Mathf.Clamp(bossCount, 0, doorCfgs.Length - 1)];
    }
}
