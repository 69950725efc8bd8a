/*
 * Fills one talent row from an item config and the held count. When the count is zero, the icon is
 * greyed and the level is hidden, and the description shows the effect at level 1.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

//显示的天赋的ui
public class AbillityItem : MonoBehaviour
{
    public Image icon;
    //获得了置灰
    public _2dxFX_GrayScale iconGray;
    public TextMeshProUGUI nameTxt;
    public TextMeshProUGUI abilityTxt;
    public TextMeshProUGUI lvTxt;
    public GameObject lvDes;

    public void Init(PlayerConfig config, ItemCfg cfg, int num)
    {
        icon.sprite = cfg.icon;
        iconGray.enabled = (num == 0);
        lvDes.SetActive(num >0);
        lvTxt.gameObject.SetActive(num > 0);
        lvTxt.text = num.ToString();
        nameTxt.text = I18n.__(cfg.nameKey);
        abilityTxt.text = I18n.__(cfg.descKey, cfg.EffectStr(config, (num == 0) ? 1 : num));
    }
}
