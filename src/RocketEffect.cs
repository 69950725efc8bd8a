using UnityEngine;

/// <summary>
/// A rocket from the Rocket item: leaves firePt along its right axis, homes on the nearest enemy,
/// and on reaching it shows a bomb and deals the item's damage. The item returns it after 3 s.
/// </summary>
public class RocketEffect : PoolableBase
{
    public float speed = 8f;
    public float hitRadius = 0.5f;
    ObjectPooler<RocketEffect> pool;
    ObjectPooler<AnimEffect> bombPool;
    PlayerItem owner;
    ItemCfg cfg;
    Vector3 dir;

    public void Init(ObjectPooler<RocketEffect> pool, ObjectPooler<AnimEffect> bombPool)
    {
        this.pool = pool;
        this.bombPool = bombPool;
    }

    public void Fly(Transform firePt, PlayerItem playerItem)
    {
        transform.position = firePt.position;
        dir = firePt.right;
        owner = playerItem;
        cfg = playerItem.itemDic[typeof(RocketCfg)];
    }

    void Update()
    {
        if (owner == null) return;
        var target = WeaponManager.NearestEnemy(transform.position, 1000f);
        if (target != null)
        {
            var to = target.transform.position - transform.position;
            to.z = 0;
            if (to.sqrMagnitude <= hitRadius * hitRadius)
            {
                Hit(target);
                return;
            }
            dir = to.normalized;
        }
        transform.position += dir * (speed * Time.deltaTime);
    }

    void Hit(EnemyController enemy)
    {
        bombPool.Rent().Init(bombPool, enemy.transform.position);
        enemy.OnAttacked(owner.ItemDamage(cfg), owner);
        pool.Return(this);
    }

    public override void OnBeforeReturn()
    {
        owner = null;
    }
}
