/*
 * Weapon slot whose click, once a config is bound, publishes that weapon's id to the shared
 * selection value.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class WeaponOnUI : ItemOnUI
{
    public IntValue selectWeaponId;

    protected override void OnItemClick()
    {
        if (cfg != null)
        {
            base.OnItemClick();
            selectWeaponId.prop.Value = cfg.id;
        }
    }
}
