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

    public override float EffectRatio(int itemCount)
    {
        return itemCount;
    }

    public override void OnEatItem(PlayerControl other, int num)
    {
        other.GetComponent<PlayerItem>().PlaySound(getSound);
        other.GetComponent<WeaponManager>().AddWeapon(this, num);
    }
}
