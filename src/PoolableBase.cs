using UnityEngine;

/// <summary>
/// Base of pooled objects: the pool calls OnBeforeRent after activating and OnBeforeReturn before
/// deactivating.
/// </summary>
public class PoolableBase : MonoBehaviour
{
    public virtual void OnBeforeRent()
    {
    }

    public virtual void OnBeforeReturn()
    {
    }
}
