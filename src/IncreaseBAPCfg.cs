/*
 * A stackable passive item whose ratio is capped at maxRatio.
 */
using UnityEngine;

[CreateAssetMenuAttribute(fileName = "IncreaseBAPCfg", menuName = "Item/IncreaseBAPCfg", order = 0)]
public class IncreaseBAPCfg : ItemCfg
{
    public float effectRatio = 0.2f;
    public float nextRatio = 0.1f;
    public float maxRatio = 1f;
    public override void Init(PlayerItem player)
    {
        player.itemDic[typeof(IncreaseBAPCfg)] = this;
    }
    public override float EffectRatio(int itemCount)
    {
        // With the defaults, 4 items give 0.2 + 0.3 = 0.5, and 9 or more items give the cap of 1.
        return Mathf.Clamp(effectRatio + nextRatio * (itemCount - 1), 0, maxRatio);
    }
}
