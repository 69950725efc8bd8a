/*
 * A stun item whose stacked ratio grows by nextRatio per extra item and which triggers with the
 * chance set by possibility.
 */
using System;
using UnityEngine;
using UniRx;

[CreateAssetMenuAttribute(fileName = "StunCfg", menuName = "Item/StunCfg", order = 0)]
public class StunCfg : ItemCfg
{
    public float effectRatio = 2f;
    public float nextRatio = 1f;
    public float possibility = 1f;
    public override void Init(PlayerItem player)
    {
        player.itemDic[typeof(StunCfg)] = this;
    }
    public override float EffectRatio(int itemCount)
    {
        // With the defaults, 3 items give 2 + 1 * 2 = 4.
        return effectRatio + nextRatio * (itemCount - 1);
    }
    public bool HasEffect()
    {
        // A possibility of 1 or more always returns true.
        return UnityEngine.Random.Range(0f, 1f) < possibility;
    }
}
