/*
 * One row of the login reward panel. Init fills it from a day's config and decides whether it is
 * locked, already claimed or claimable. A click on a claimable row saves the reward and switches
 * the row to claimed. While a row is claimable the panel's close button is hidden, and claiming
 * shows it again.
 */
using System;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using UniRx;

public class LoginPrizeItem : MonoBehaviour
{
    public TextMeshProUGUI DayText;
    public TextMeshProUGUI weaponFrameText;
    public TextMeshProUGUI addGold;
    public GameObject addFrame;
    public Button getBtn;
    public TextMeshProUGUI btnText;

    public LoginPrizeCfg cfg;
    public GameObject effect;
    public AudioSource asource;
    public AudioClip getClip;

    public _2dxFX_GrayScale iconGray;
    public PrizeState state;

    public LoginPrizePanel parentPanel;

    public void Init(OneDayPrize config, int day, int index, LoginPrizePanel panel)
    {
        parentPanel = panel;
        DayText.text = I18n.__("Day1", index + 1);
        weaponFrameText.text = I18n.__("WeaponSlot3", index + 1);
        addGold.text = config.gold.ToString();
        addFrame.SetActive(config.weaponFrame);
        // Days after the current login day are locked; otherwise a row counts as claimed when
        // stored gold already reaches that day's configured gold, e.g. stored 300 with day 2 set
        // to 200 marks day 2 claimed.
        if (index > day - 1)
        {
            state = PrizeState.cant;
        }
        else if (cfg.GetInitGold(index + 1) <= DataStoreLogin.Instance.initGold)
        {
            state = PrizeState.got;
        }
        else
        {
            state = PrizeState.get;
            parentPanel.closeBtn.SetActive(false);
        }
        btnText.text = I18n.__(state == PrizeState.got ? "got":"get");
        effect.SetActive(state == PrizeState.got);
        iconGray.enabled = state != PrizeState.get;
        getBtn.enabled = state == PrizeState.get;
    }

    void Start()
    {
        // After a click, further clicks during the next 10 frames are dropped.
        getBtn.OnClickAsObservable().ThrottleFirstFrame(10)
           .Subscribe(_ => { OnGet(); })
           .AddTo(this);
    }

    void OnGet()
    {
        if (DataStoreLogin.Instance != null)
        {
            var day = DataStoreLogin.Instance.loginDayCount;

            // Saves the gold and total frame count for the current login day, not this row's own
            // values.
            DataStoreLogin.Instance.SaveInitData(cfg.GetInitGold(day), cfg.GetInitWeaponFrameNum(day));
        }

        asource.PlayOneShot(getClip);
        effect.SetActive(true);
        getBtn.enabled = false;
        btnText.text = I18n.__("got");
        iconGray.enabled = true;
        parentPanel.closeBtn.SetActive(true);
    }
}
