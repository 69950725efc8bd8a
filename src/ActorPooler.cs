using UnityEngine;

/// <summary>
/// Pool for the items lying on the map; it works the same way as ObjectPooler.
/// </summary>
public class ActorPooler<T> : ObjectPooler<T> where T : Component
{
    public ActorPooler(T prefab) : base(prefab)
    {
    }
}
