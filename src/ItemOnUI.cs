/*
 * Shows one inventory or weapon slot. Set copies the config and icon and subscribes to the
 * quantity. Clicks, at most one per ten frames, go to the overridable OnItemClick.
 */
using DG.Tweening;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class ItemOnUI : MonoBehaviour
{
    public ItemCfg cfg;
    public Image pic;
    public TextMeshProUGUI countTxt;
    public Button button;
    public GameObject selectObj;

    private void Awake()
    {
        button.OnClickAsObservable().ThrottleFirstFrame(10).Subscribe(_ => { OnItemClick(); });
    }

    protected virtual void OnItemClick()
    {

    }

    public void Set(ItemCfgAndNum cfgNum)
    {
        cfg = cfgNum.cfg;
        pic.sprite = cfg.icon;
        cfgNum.num.Subscribe(n => SetCount(n)).AddTo(this);
    }

    public void Set(Weapon w)
    {
        cfg = w.cfg;
        pic.sprite = cfg.icon;
        w.num.Subscribe(n => SetCount(n)).AddTo(this);
    }

    public void SetCount(int count)
    {
        // For example, a count of 3 shows as "Lv 3".
        countTxt.text = "Lv " + count;
    }


    public void SetSelect(bool isSet)
    {
        selectObj.SetActive(isSet);
    }
}
