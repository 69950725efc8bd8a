using UniRx;
using UnityEngine;

/// <summary>
/// The player's level and experience. Thresholds are cumulative: reaching prop.Value.exp raises
/// the level (several at once if enough), and the last level is full level.
/// </summary>
public class PlayerConfigControl
{
    public IntReactiveProperty playerLevel = new IntReactiveProperty();
    public IntReactiveProperty playerExp = new IntReactiveProperty();
    public ReactiveProperty<PlayerConfig> prop = new ReactiveProperty<PlayerConfig>();
    public BoolReactiveProperty fullLevel = new BoolReactiveProperty();
    readonly PlayerConfigLevelList list;

    public PlayerConfigControl(PlayerConfigLevelList levelList, int level, int exp)
    {
        list = levelList;
        playerLevel.Value = Mathf.Clamp(level, 0, list.LevelLength() - 1);
        prop.Value = list.Get(playerLevel.Value);
        playerExp.Value = exp;
        playerExp.Subscribe(_ => CheckLevel());
    }

    void CheckLevel()
    {
        while (!fullLevel.Value)
        {
            if (playerLevel.Value >= list.LevelLength() - 1)
            {
                fullLevel.Value = true;
            }
            else if (playerExp.Value >= prop.Value.exp)
            {
                playerLevel.Value++;
                prop.Value = list.Get(playerLevel.Value);
            }
            else break;
        }
    }

    /// <summary>
    /// The previous level's threshold; 0 at level 0.
    /// </summary>
    public int LastLevelExp()
    {
        return playerLevel.Value > 0 ? list.Get(playerLevel.Value - 1).exp : 0;
    }
}
