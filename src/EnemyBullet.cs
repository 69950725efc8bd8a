using UnityEngine;

/// <summary>
/// A pooled enemy bullet. Fly sends it along the given transform's right axis; on a collision it
/// damages what it hit (if hitable) and shows the hit effect. Its owner returns it.
/// </summary>
public class EnemyBullet : PoolableBase
{
    public EnemyBulletCfg cfg;

    public void Fly(Transform t)
    {
        GetComponent<Rigidbody2D>().velocity = t.right * cfg.speed;
    }

    void OnCollisionEnter2D(Collision2D col)
    {
        var hitable = col.rigidbody != null ? col.rigidbody.GetComponent<IHitable>() : null;
        if (hitable != null) hitable.OnHit(cfg.Damage());
        cfg.ShowHitEffect(transform.position);
    }

    public override void OnBeforeReturn()
    {
        GetComponent<Rigidbody2D>().velocity = Vector2.zero;
    }
}
