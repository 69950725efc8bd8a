/*
 * A healing item that heals on a fixed cadence and shows the amount as floating text from a pool.
 * EffectRatio is stateful: it returns a heal amount only on every (secondsPerCure + 1)th call and
 * 0 otherwise.
 */
using System;
using UnityEngine;
using UniRx;

[CreateAssetMenuAttribute(fileName = "IncreaseCureCfg", menuName = "Item/IncreaseCureCfg", order = 0)]
public class IncreaseCureCfg : ItemCfg
{
    ObjectPooler<ItemTextEffect> effectPool;
    public ItemTextEffect effectPrefab;
    /// <summary>
    /// Call counter held on the asset, so every holder of this asset shares it.
    /// </summary>
    int count;
    public int hpEffectRatio = 5;
    public int hpNextRatio = 8;
    public int secondsPerCure = 3;

    public override void Init(PlayerItem player)
    {
        player.itemDic[typeof(IncreaseCureCfg)] = this;
        if (effectPool == null)
        {
            effectPool = new ObjectPooler<ItemTextEffect>(effectPrefab);
            effectPool.PreloadAsync(3, 1).Subscribe();
        }
    }
    public override float EffectRatio(int itemCount)
    {

        // With secondsPerCure 3, calls 1 to 3 return 0 and call 4 returns the heal before the
        // counter resets. With 2 items that heal is 5 + 8 = 13.
        if (count++ >= secondsPerCure)
        {
            count = 0;
            return hpEffectRatio + hpNextRatio * (itemCount - 1);
        }
        return 0;
    }

    public void ShowEffect(Vector3 pos, int num)
    {
        var eff = effectPool.Rent();
        // The text object goes back to the pool once its float animation emits.
        eff.FlowText(num, pos).Subscribe(_ =>
        {
            effectPool.Return(eff);
        });
    }

    public override string EffectStr(PlayerConfig config, int itemCount)
    {
        // Shows the heal amount directly, bypassing the call counter.
        return (hpEffectRatio + hpNextRatio * (itemCount - 1)).ToString();
    }
}
