using UnityEngine;

/// <summary>
/// The weapon configs: an ItemDic whose cfgs are WeaponCfg assets.
/// </summary>
[CreateAssetMenuAttribute(fileName = "WeaponDic", menuName = "Item/WeaponDic", order = 0)]
public class WeaponDic : ItemDic
{
}
