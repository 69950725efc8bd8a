using System;
using UniRx;
using UnityEngine;

/// <summary>
/// The shared game phase and the streams derived from it.
/// </summary>
[CreateAssetMenu(fileName = "GameStatus", menuName = "Data/GameStatus")]
public class GameStatus : ScriptableObject
{
    public ReactiveProperty<GameState> gameState = new ReactiveProperty<GameState>();
    /// <summary>Ticks once per frame while the state is InLevel.</summary>
    public IObservable<Unit> stayStream { get; private set; }
    /// <summary>Emits when the state becomes (or already is, on subscribe) Restart.</summary>
    public IObservable<Unit> restartState { get; private set; }
    IDisposable bridge;

    /// <summary>
    /// Republishes every later change of gameState on MessageBroker.Default; the value replayed at
    /// subscription is not published. InLevelPause stops game time, leaving it restores it. Calling
    /// Init again replaces the bridge.
    /// </summary>
    public void Init()
    {
        if (bridge != null) bridge.Dispose();
        var replayed = false;
        bridge = gameState.Subscribe(s =>
        {
            Time.timeScale = s == GameState.InLevelPause ? 0 : 1;
            if (replayed) MessageBroker.Default.Publish(s);
        });
        replayed = true;
        stayStream = Observable.EveryUpdate().Where(_ => gameState.Value == GameState.InLevel).Select(_ => Unit.Default);
        restartState = gameState.Where(s => s == GameState.Restart).Select(_ => Unit.Default);
    }
}
