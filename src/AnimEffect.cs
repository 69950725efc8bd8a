using System;
using UniRx;
using UnityEngine;

/// <summary>
/// A one-shot effect. Its animation plays on activation; with Init it returns itself to the pool
/// after duration. Without Init (a trail parented to the player) it simply stays.
/// </summary>
public class AnimEffect : PoolableBase
{
    public float duration = 0.5f;

    public void Init(ObjectPooler<AnimEffect> pool, Vector3 pos)
    {
        transform.position = pos;
        Observable.Timer(TimeSpan.FromSeconds(duration)).TakeUntilDisable(this)
            .Subscribe(_ => pool.Return(this));
    }
}
