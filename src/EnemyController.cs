using System;
using UniRx;
using UnityEngine;

/// <summary>
/// A living enemy: Init readies it for one life (instances are reused), OnAttacked applies the
/// player's item effects and damage, and OnDead pays the reward and returns it to its cfg's pool.
/// </summary>
public class EnemyController : EnemyBase, IHitable
{
    public EnemyCfg cfg;
    /// <summary>Optional floating damage number.</summary>
    public HurtText hurtText;
    ObjectPooler<HurtText> hurtPool;
    protected MapManager map;

    /// <summary>
    /// EnemyMove is initialised before EnemyWeapon, which reads its state stream.
    /// </summary>
    public virtual void Init(Vector3 pos, MapManager amap)
    {
        map = amap;
        disposables.Clear();
        hp.Value = cfg.HP();
        state.Value = EnemyState.active;
        if (map != null) transform.SetParent(map.transform);
        transform.position = pos;
        var move = GetComponent<EnemyMove>();
        if (move != null && cfg.moveCfg != null) move.Init(this, cfg.moveCfg);
        var weapon = GetComponent<EnemyWeapon>();
        if (weapon != null && cfg.weaponCfg != null) weapon.Init(this, cfg.weaponCfg);
    }

    public void OnHit(float damage)
    {
        OnAttacked(damage, null);
    }

    /// <summary>
    /// Ignored once dead. A stick hit on a nearly unhurt enemy does more damage, a stun stops it
    /// for a while, and sucked blood heals the player by part of the damage.
    /// </summary>
    public void OnAttacked(float damage, PlayerItem playerItem)
    {
        if (state.Value == EnemyState.dead) return;
        PlayerControl player = null;
        if (playerItem != null)
        {
            player = playerItem.GetComponent<PlayerControl>();
            ItemCfg c;
            if (playerItem.itemDic.TryGetValue(typeof(StickCfg), out c) && ((StickCfg)c).HasEffect(this))
            {
                damage *= 1 + c.EffectRatio(playerItem.Count(c));
                ((StickCfg)c).ShowEffect(transform.position, damage);
            }
            if (playerItem.itemDic.TryGetValue(typeof(SuckBloodCfg), out c) && player != null)
            {
                int heal = Mathf.RoundToInt(damage * c.EffectRatio(playerItem.Count(c)));
                player.playerHP.Value = Mathf.Min(player.playerHP.Value + heal, player.playerMaxHP.Value);
                ((SuckBloodCfg)c).ShowEffect(player.transform.position, heal);
            }
            if (playerItem.itemDic.TryGetValue(typeof(StunCfg), out c) && ((StunCfg)c).HasEffect())
            {
                Stun(c.EffectRatio(playerItem.Count(c)));
            }
        }
        else if (MainPlayer.Instance != null)
        {
            player = MainPlayer.Instance.player;
        }
        hp.Value = Mathf.Max(0, hp.Value - damage);
        if (hurtText != null)
        {
            if (hurtPool == null) hurtPool = new ObjectPooler<HurtText>(hurtText);
            var t = hurtPool.Rent();
            t.FlowText(Mathf.RoundToInt(damage), transform.position).Subscribe(_ => hurtPool.Return(t));
        }
        if (hp.Value <= 0) OnDead(player);
    }

    /// <summary>
    /// Stops moving and cooling for the given seconds; a hit still lands meanwhile. Waking, it moves
    /// on as before (the move stream sends only a changed direction).
    /// </summary>
    public void Stun(float seconds)
    {
        if (state.Value != EnemyState.active) return;
        state.Value = EnemyState.sleep;
        var rb = GetComponent<Rigidbody2D>();
        var velocity = rb != null ? rb.velocity : Vector2.zero;
        if (rb != null) rb.velocity = Vector2.zero;
        Observable.Timer(TimeSpan.FromSeconds(seconds)).Subscribe(_ =>
        {
            if (state.Value != EnemyState.sleep) return;
            state.Value = EnemyState.active;
            if (rb != null) rb.velocity = velocity;
        }).AddTo(disposables);
    }

    /// <summary>
    /// A normal enemy pays its exp and drops its items at the moment of death, sets off a held
    /// dead bomb, then goes back to its cfg's pool.
    /// </summary>
    protected virtual void OnDead(PlayerControl player)
    {
        state.Value = EnemyState.dead;
        if (player != null)
        {
            player.cfgCtrl.playerExp.Value += cfg.exp;
            ItemCfg bomb;
            if (player.playerItem.itemDic.TryGetValue(typeof(DeadBombCfg), out bomb))
            {
                ((DeadBombCfg)bomb).DeadEffect(transform.position, player.playerItem.ItemDamage(bomb), player.playerItem);
            }
        }
        if (cfg.item != null) cfg.item.PutItem(transform.position, player, cfg.itemNum, map);
        var weapon = GetComponent<EnemyWeapon>();
        if (weapon != null) weapon.HideWeapon();
        cfg.Return(this);
    }
}
