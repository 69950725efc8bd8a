/*
 * A stackable protection item whose ratio is capped at maxRatio.
 */
using UnityEngine;

[CreateAssetMenuAttribute(fileName = "IncreaseProtect", menuName = "Item/IncreaseProtect", order = 0)]
public class IncreaseProtect : ItemCfg
{
    public float effectRatio = 0.2f;
    public float nextRatio = 0.1f;
    public float maxRatio = 1f;
    public override void Init(PlayerItem player)
    {
        player.itemDic[typeof(IncreaseProtect)] = this;
    }
    public override float EffectRatio(int itemCount)
    {
        // With the defaults, 2 items give 0.3, and the ratio never goes above 1.
        return Mathf.Clamp(effectRatio + nextRatio * (itemCount - 1), 0, maxRatio);
    }
}
