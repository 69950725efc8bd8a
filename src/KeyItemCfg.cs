/*
 * A key pickup whose ratio is simply its count.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "KeyItemCfg", menuName = "Item/KeyItemCfg", order = 0)]
public class KeyItemCfg : ItemCfg
{
    public int amount;
    public override float EffectRatio(int itemCount)
    {
        return itemCount;
    }
}
