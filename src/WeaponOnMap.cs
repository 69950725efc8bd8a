/*
 * Labels a weapon pickup's count as a level, showing "Lv 3" for 3 and nothing for 1 or less.
 */
using UnityEngine;

public class WeaponOnMap : ItemOnMap {
    public override void Init(ItemCfg acfg, int anum, Vector3 position, PlayerControl player = null, MapManager map = null) {
        base.Init(acfg, anum, position, player, map);
        if (numText != null) numText.text = num <= 1 ? string.Empty : "Lv " + num;
    }
}
