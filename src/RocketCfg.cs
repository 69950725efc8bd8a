/*
 * A rocket item with a random chance to trigger. Each trigger rents a rocket from a pool and
 * launches it after a short delay. The rocket goes back to the pool after 3 seconds. Init builds
 * the rocket pool and an explosion pool, and the explosion pool is handed to each rocket, so Init
 * must run before RocketEffect.
 */
using System;
using UnityEngine;
using UniRx;

[CreateAssetMenu(fileName = "RocketCfg", menuName = "Item/RocketCfg", order = 0)]
public class RocketCfg : ItemCfg
{
    ObjectPooler<RocketEffect> rocketEffectPool;
    public RocketEffect rocketPrefab;
    ObjectPooler<AnimEffect> bombEffectPool;
    public AnimEffect bombPrefab;
    public float possibility = 0.5f;
    public float effectRatio = 0.2f;
    public float nextRatio = 0.1f;
    public float delayToFly = 0.2f;

    public override float EffectRatio(int itemCount)
    {
        return effectRatio + nextRatio * (itemCount - 1);
    }

    public bool HasEffect()
    {
        // With possibility 0.5, about half of all calls return true.
        return UnityEngine.Random.Range(0f, 1f) < possibility;
    }
    public void RocketEffect(Transform firePt, PlayerItem playerItem)
    {
        var rocket = rocketEffectPool.Rent();
        rocket.Init(rocketEffectPool, bombEffectPool);
        // Launches after delayToFly seconds, and is cancelled if the rocket is disabled first or
        // the player's disposables are disposed.
        Observable.Timer(TimeSpan.FromSeconds(delayToFly)).TakeUntilDisable(rocket)
            .Subscribe(_ =>
            {
                rocket.Fly(firePt, playerItem);
            })
            .AddTo(playerItem.disposables);
        // Returns the rocket 3 s after renting it, unless it was disabled earlier.
        Observable.Timer(TimeSpan.FromSeconds(3)).TakeUntilDisable(rocket)
            .Subscribe(_ =>
            {
                rocketEffectPool.Return(rocket);
            })
            .AddTo(playerItem.disposables);
    }

    public override void Init(PlayerItem player)
    {
        player.itemDic[typeof(RocketCfg)] = this;
        if (rocketEffectPool == null)
        {
            rocketEffectPool = new ObjectPooler<RocketEffect>(rocketPrefab);
            rocketEffectPool.PreloadAsync(3, 3).Subscribe();
        }
        if (bombEffectPool == null)
        {
            bombEffectPool = new ObjectPooler<AnimEffect>(bombPrefab);
            bombEffectPool.PreloadAsync(3, 3).Subscribe();
        }
    }

    public override string EffectStr(PlayerConfig config, int count)
    {
        // For example, damage 10 with 1 item shows 12.
        return (config.damage * (1 + EffectRatio(count))).ToString();
    }
}
