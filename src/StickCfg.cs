/*
 * A bonus-damage item that applies only to enemies whose HP is above a share of their full HP.
 * Init must run before ShowEffect, because Init builds the effect pool.
 */
using UnityEngine;
using UniRx;

[CreateAssetMenuAttribute(fileName = "StickCfg", menuName = "Item/StickCfg", order = 0)]
public class StickCfg : ItemCfg
{
    ObjectPooler<AnimEffect> effectPool;
    public AnimEffect effectPrefab;
    public float enemyHpPercent = 0.9f;
    public float effectRatio = 0.2f;
    public float nextRatio = 0.1f;

    public override void Init(PlayerItem player)
    {
        player.itemDic[typeof(StickCfg)] = this;
        if (effectPool == null)
        {
            effectPool = new ObjectPooler<AnimEffect>(effectPrefab);
            effectPool.PreloadAsync(3, 3).Subscribe();
        }
    }
    public override float EffectRatio(int itemCount)
    {
        return effectRatio + nextRatio * (itemCount - 1);
    }

    public bool HasEffect(EnemyController enemy)
    {
        // With enemyHpPercent 0.9 and a full HP of 100, it applies only while the enemy has more
        // than 90 HP.
        return enemy != null && enemy.hp.Value > enemy.cfg.HP() * enemyHpPercent;
    }

    public void ShowEffect(Vector3 pos, float damage)
    {
        var ef = effectPool.Rent();
        // The effect plays one unit above the hit point.
        ef.Init(effectPool, pos + Vector3.up);
    }

    public override string EffectStr(PlayerConfig config, int count)
    {
        return (config.damage * (1 + EffectRatio(count))).ToString();
    }
}
