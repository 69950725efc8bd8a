using UniRx;
using UnityEngine;

/// <summary>
/// A weapon as an item: eating it adds the weapon (or levels it up) instead of an item.
/// Shots hit the first enemy within bulletRadius of the aim line, up to range.
/// </summary>
[CreateAssetMenu(fileName = "WeaponCfg", menuName = "Item/WeaponCfg", order = 0)]
public class WeaponCfg : ItemCfg
{
    public float fireInterval = 0.3f;
    public float range = 8f;
    public float bulletRadius = 0.5f;
    /// <summary>
    /// Weapons lie on the map as WeaponOnMap, which shows their level, so they keep a pool of their own.
    /// </summary>
    static ActorPooler<WeaponOnMap> weaponPool;

    public override void InitPool()
    {
        if (weaponPool == null && itemOnMapPrefab is WeaponOnMap prefab)
        {
            weaponPool = new ActorPooler<WeaponOnMap>(prefab);
            weaponPool.PreloadAsync(3, 1).Subscribe();
        }
    }

    public override void PutItem(Vector3 position, PlayerControl player, int num = 1, MapManager map = null)
    {
        weaponPool.Rent().Init(this, num, position, player, map);
    }

    public override void ReturnItem(ItemOnMap item)
    {
        weaponPool.Return((WeaponOnMap)item);
    }

    public override float EffectRatio(int itemCount)
    {
        return itemCount;
    }

    public override void OnEatItem(PlayerControl player, int num)
    {
        player.GetComponent<PlayerItem>().PlaySound(getSound);
        player.GetComponent<WeaponManager>().AddWeapon(this, num);
    }
}
