/*
 * Holds shared bullet settings: damage, speed and a pooled hit effect. Init must create the pool
 * before ShowHitEffect can show anything.
 */
using UnityEngine;
using System;
using UniRx;

[CreateAssetMenu(fileName = "EnemyBulletCfg", menuName = "Enemy/EnemyBulletCfg", order = 0)]
public class EnemyBulletCfg : ScriptableObject
{
    public float damage;
    public AnimEffect shotEffectPrefab;
    public ObjectPooler<AnimEffect> shotWallPooler;
    public float speed = 10;
    public void Init()
    {
        // Builds and preloads the pool only once per asset.
        if (shotWallPooler == null)
        {
            shotWallPooler = new ObjectPooler<AnimEffect>(shotEffectPrefab);
            shotWallPooler.PreloadAsync(3, 3).Subscribe();
        }
    }

    public void ShowHitEffect(Vector3 pos)
    {
        // Without Init the pool is null and no effect is shown.
        if (shotWallPooler != null)
        {
            AnimEffect effect = shotWallPooler.Rent();
            effect.Init(shotWallPooler, pos);
        }
    }
    public float Damage()
    {
        // For example, 10 damage × a ratio of 2 gives 20.
        return damage * DataStore.Instance.finishRoundRatio;
    }
}
