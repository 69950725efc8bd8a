/*
 * A life-steal item whose stacked ratio grows with count and which shows healed amounts as green
 * floating text from a pool.
 */
using System;
using UnityEngine;
using UniRx;

[CreateAssetMenuAttribute(fileName = "SuckBloodCfg", menuName = "Item/SuckBloodCfg", order = 0)]
public class SuckBloodCfg : ItemCfg
{
    ObjectPooler<ItemTextEffect> effectPool;
    public ItemTextEffect effectPrefab;
    public float suckRatio = 0.5f;
    public float effectRatio = 0.1f;
    public float nextRatio = 0.1f;

    public override void Init(PlayerItem player)
    {
        player.itemDic[typeof(SuckBloodCfg)] = this;
        if (effectPool == null)
        {
            effectPool = new ObjectPooler<ItemTextEffect>(effectPrefab);
            effectPool.PreloadAsync(3, 1).Subscribe();
        }
    }

    public override float EffectRatio(int itemCount)
    {
        return effectRatio + nextRatio * (itemCount - 1);
    }

    public void ShowEffect(Vector3 pos, int num)
    {
        var eff = effectPool.Rent();
        // Pooled texts are recolored green each time they are rented.
        eff.text.color = Color.green;
        eff.FlowText(num, pos).Subscribe(_ =>
        {
            // The text is returned to the pool once its float animation emits.
            effectPool.Return(eff);
        });
    }
}
