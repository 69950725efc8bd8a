/*
 * Sets a weapon's icon from its config when Init is given the weapon.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class BulletCountUI : MonoBehaviour
{
    public TextMeshProUGUI num;
    public TextMeshProUGUI total;
    public Image weaponIcon;

    public void Init(Weapon weapon)
    {
        weaponIcon.sprite = weapon.cfg.icon;
    }

}
