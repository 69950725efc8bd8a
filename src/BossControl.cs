/*
 * Controls a boss that runs intro and outro timelines around the fight. Init builds the explosion
 * pools once and publishes the boss's maximum HP and position. AfterEnter pauses the game and
 * hides the boss for the intro timeline, then shows it, mirrors its HP into bossHP and resumes
 * play. On death it shows one large explosion, and after one second it sets EndWin, returns the
 * boss to its config and plays the outro. When the outro ends it resumes play and awards
 * experience and items.
 */
using UnityEngine;
using UnityEngine.Playables;
using UniRx;
using System;

public class BossControl : EnemyController, IAfterEnter
{
    public AnimEffect deadboomSmall;
    [System.NonSerialized]
    public ObjectPooler<AnimEffect> deadboomSmallPool;
    public AnimEffect deadboomBig;
    [System.NonSerialized]
    public ObjectPooler<AnimEffect> deadboomBigPool;
    public FloatValue bossHP;
    public FloatValue bossMaxHP;
    public StartShowCfgValue showStream;
    public PlayableAsset bossStartShow;
    public PlayableAsset bossEndShow;
    public GameStatus gameStatus;
    public PositionValue bossPosition;
    public override void Init(Vector3 pos, MapManager map)
    {
        base.Init(pos, map);
        // The pools are non-serialized and built only when missing, so reusing the boss does not
        // create them again.
        if (deadboomSmallPool == null)
        {
            deadboomSmallPool = new ObjectPooler<AnimEffect>(deadboomSmall);
            deadboomSmallPool.PreloadAsync(5, 1).Subscribe();
        }
        if (deadboomBigPool == null)
        {
            deadboomBigPool = new ObjectPooler<AnimEffect>(deadboomBig);
            deadboomBigPool.PreloadAsync(5, 1).Subscribe();
        }

        bossMaxHP.prop.Value = cfg.HP();
        bossPosition.Init(gameObject);
    }
    public void AfterEnter(MapManager map)
    {
        // Stays paused until the intro timer fires.
        gameStatus.gameState.Value = GameState.Pause;
        WaitTimeLine(bossStartShow).Subscribe(_ =>
        {
            gameObject.SetActive(true);
            // The subscription is added to disposables and tied to this object, so the HP
            // mirroring stops when either one is disposed.
            hp.Subscribe(h => { bossHP.prop.Value = h; }).AddTo(disposables).AddTo(this);
            gameStatus.gameState.Value = GameState.InLevel;
        });
    }
    IObservable<long> WaitTimeLine(PlayableAsset timeline)
    {
        // Force-notify resends the timeline even when the value is unchanged. The boss is then
        // hidden for timeline.duration seconds.
        showStream.prop.SetValueAndForceNotify(timeline);
        gameObject.SetActive(false);
        return Observable.Timer(TimeSpan.FromSeconds(timeline.duration));
    }
    protected override void OnDead(PlayerControl player)
    {
        // The state guard keeps repeated death calls from spawning more explosions or a second end
        // sequence.
        if (state.Value != EnemyState.dead)
        {
            state.Value = EnemyState.dead;
            var boom = deadboomBigPool.Rent();
            boom.Init(deadboomBigPool, transform.position);
            Observable.Timer(TimeSpan.FromSeconds(1f)).Subscribe(_ =>
            {
                EndDelay(player);
            });
        }
    }

    private void EndDelay(PlayerControl player)
    {
        gameStatus.gameState.Value = GameState.EndWin;
        // Handed back before the outro, while the item drop later still reads this transform's
        // position.
        cfg.Return(this);
        WaitTimeLine(bossEndShow).Subscribe(_ =>
         {
             gameStatus.gameState.Value = GameState.InLevel;
             player.cfgCtrl.playerExp.Value += cfg.exp;
             if (cfg.item != null) cfg.item.PutItem(transform.position, player, cfg.itemNum);
         });

    }
}
