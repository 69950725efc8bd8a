/*
 * A net item that spawns one net effect on the player. While the game is in a level, it makes the
 * net strike every periodTime seconds. The net is destroyed on the first restart, and the timers
 * end with the player's disposables.
 */
using System;
using UniRx;
using UnityEngine;

[CreateAssetMenuAttribute(fileName = "NetCfg", menuName = "Item/NetCfg", order = 0)]
public class NetCfg : ItemCfg
{
    public GameStatus gameStatus;
    public NetEffect netPrefab;
    /// <summary>
    /// One instance per asset, shared by every Init call.
    /// </summary>
    NetEffect netInstance;
    public float effectRatio = 0.2f;
    public float nextRatio = 0.1f;
    public float radius = 2f;

    public float periodTime = 2f;

    public override float EffectRatio(int itemCount)
    {
        return effectRatio + nextRatio * (itemCount - 1);
    }

    public override void Init(PlayerItem player)
    {
        player.itemDic[typeof(NetCfg)] = this;
        if (netInstance == null)
        {
            netInstance = GameObject.Instantiate(netPrefab, player.transform);
            // Only the first restart after creation destroys the net and clears the field, so the
            // next Init creates a new one.
            gameStatus.restartState.First().Subscribe(_ =>
            {
                GameObject.Destroy(netInstance.gameObject);
                netInstance = null;
            }, ex => { });
        }
        // Each Init adds another interval, which lives until player.disposables is disposed.
        Observable.Interval(TimeSpan.FromSeconds(periodTime)).Where(_=>gameStatus.gameState.Value==GameState.InLevel)
            .Subscribe(_ => netInstance.HitBy(player)).AddTo(player.disposables);
    }

    public override string EffectStr(PlayerConfig config, int count)
    {
        // For example, damage 10 with 2 items shows 10 * 1.3 = 13.
        return (config.damage * (1 + EffectRatio(count))).ToString();
    }
}
