/*
 * Binds boss health to the UI. The canvas is active only while HP is above zero, the text shows
 * clamped HP over max, and the bar tweens to the clamped fraction.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UniRx;
using UniRx.Async;
using System;
using DG.Tweening;

public class BossHpUI : MonoBehaviour
{
    public FloatValue bossHP;
    public FloatValue bossMaxHP;

    public GameObject hpCanvas;

    public Image hpBar;
    public TextMeshProUGUI hpText;

    // Start is called before the first frame update
    public void Start()
    {
        bossHP.prop.Select(n => n > 0)
        .Subscribe(b =>
        {
            hpCanvas.SetActive(b);
        }).AddTo(this);

        // For example, h=-5 and max=200.4 clamp and round to "0/200".
        bossHP.prop.CombineLatest(bossMaxHP.prop,  (h, max) => string.Format("{0}/{1}", Mathf.RoundToInt(Mathf.Clamp(h, 0, max)), Mathf.RoundToInt(max)))
            .Subscribe(s =>
            {
                hpText.text = s;
            }).AddTo(this);

        // A max of zero or less is filtered out, so the division never divides by zero. For
        // example, h=150 and max=100 clamp to 1.
        bossHP.prop.CombineLatest(bossMaxHP.prop.Where(x => x > 0), (h, max) => (Mathf.Clamp(h, 0, max)) / max)
            .Subscribe(x =>
            {
                OnHPChange(x);
            }).AddTo(this);
    }

    void OnHPChange(float fillAmount)
    {
        hpBar.DOFillAmount(fillAmount, 0.1f);
    }
}
