/*
 * A boss controller that runs intro and outro timelines around the fight. Init builds the
 * explosion pools once and publishes the boss's maximum HP and position. AfterEnter pauses the
 * game, hides the boss while the intro timeline plays, then shows the boss, mirrors its HP into
 * bossHP and resumes play. On death it shows one large explosion. One second later it sets EndWin,
 * returns the boss to its config and plays the outro; when the outro ends it resumes play and
 * awards experience and items.
 */
using UnityEngine;
using UnityEngine.Playables;
using UniRx;
using System;
public class Boss3Control : EnemyController, IAfterEnter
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
        // The pools are non-serialized and built only when missing, so a reused boss keeps its
        // existing pools.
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
        // Play stays paused for the full intro, and the timer set by WaitTimeLine restores InLevel
        // afterwards.
        gameStatus.gameState.Value = GameState.Pause;
        WaitTimeLine(bossStartShow).Subscribe(_ =>
        {
            gameObject.SetActive(true);
            // Subscription lasts until the next Init or the boss's destroy, so a reused boss
            // mirrors its HP once.
            hp.Subscribe(h => { bossHP.prop.Value = h; }).AddTo(disposables).AddTo(this);
            gameStatus.gameState.Value = GameState.InLevel;
        });
    }
    IObservable<long> WaitTimeLine(PlayableAsset timeline)
    {
        // Force-notify makes listeners react even when the same timeline asset is sent again.
        showStream.prop.SetValueAndForceNotify(timeline);
        gameObject.SetActive(false);
        // The wait lasts the timeline's duration in seconds, and the boss stays inactive until the
        // timer fires.
        return Observable.Timer(TimeSpan.FromSeconds(timeline.duration));
    }
    protected override void OnDead(PlayerControl player)
    {
        // The state check makes the explosion and the end sequence run only once, even if the boss
        // is hit again after dying.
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
        // The boss is handed back before the outro, but transform.position is read again when the
        // outro ends to drop the items.
        cfg.Return(this);
        WaitTimeLine(bossEndShow).Subscribe(_ =>
        {
            gameStatus.gameState.Value = GameState.InLevel;
            // Experience and items are granted only after the outro timeline has finished.
            player.cfgCtrl.playerExp.Value += cfg.exp;
            if (cfg.item != null) cfg.item.PutItem(transform.position, player, cfg.itemNum);
        });

    }

}
