using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;

/// <summary>
/// Keeps returned instances of a prefab inactive and hands them out again. Not serializable, so a
/// pool field on an asset stays null until code builds it.
/// </summary>
public class ObjectPooler<T> where T : Component
{
    readonly T prefab;
    readonly List<T> free = new List<T>();

    public ObjectPooler(T prefab)
    {
        this.prefab = prefab;
    }

    /// <summary>
    /// Cold: the instances are made only when the result is subscribed, all at once.
    /// </summary>
    public IObservable<Unit> PreloadAsync(int preloadCount, int threshold)
    {
        return Observable.Return(Unit.Default).Select(u =>
        {
            for (int i = 0; i < preloadCount; i++) Return(UnityEngine.Object.Instantiate(prefab));
            return u;
        });
    }

    /// <summary>
    /// Instances destroyed while pooled (for example with their scene) are skipped.
    /// </summary>
    public T Rent()
    {
        T item = null;
        while (item == null && free.Count > 0)
        {
            item = free[free.Count - 1];
            free.RemoveAt(free.Count - 1);
        }
        if (item == null) item = UnityEngine.Object.Instantiate(prefab);
        item.gameObject.SetActive(true);
        (item as PoolableBase)?.OnBeforeRent();
        return item;
    }

    /// <summary>
    /// A second return of the same instance, or a destroyed one, is ignored.
    /// </summary>
    public void Return(T item)
    {
        if (item == null || free.Contains(item)) return;
        (item as PoolableBase)?.OnBeforeReturn();
        item.gameObject.SetActive(false);
        free.Add(item);
    }
}
