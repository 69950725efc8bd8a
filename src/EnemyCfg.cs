using UnityEngine;

/// <summary>
/// One kind of enemy: its prefab, move and weapon configs, hp and reward. Keeps its own pool of
/// instances; a returned enemy is only deactivated, so its transform and cfg stay valid.
/// </summary>
[CreateAssetMenu(fileName = "EnemyCfg", menuName = "Enemy/EnemyCfg", order = 0)]
public class EnemyCfg : SpawnableBase
{
    public EnemyController prefab;
    public EnemyMoveCfg moveCfg;
    public EnemyWeaponCfg weaponCfg;
    public float hp = 10;
    public int exp;
    public ItemCfg item;
    public int itemNum = 1;
    ObjectPooler<EnemyController> pool;

    ObjectPooler<EnemyController> Pool
    {
        get { return pool ?? (pool = new ObjectPooler<EnemyController>(prefab)); }
    }

    public float HP()
    {
        return hp;
    }

    public void PutEnemy(Vector3 pos, MapManager map)
    {
        var enemy = Pool.Rent();
        enemy.cfg = this;
        enemy.Init(pos, map);
    }

    public void Return(EnemyController enemy)
    {
        Pool.Return(enemy);
    }

    public override void PutOnMap(Vector3 pos, Transform parent, MapManager map)
    {
        PutEnemy(pos, map);
    }
}
