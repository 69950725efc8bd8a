/*
 * Binds an image's fill to a float property, tweening to each value over 0.1 seconds. The first
 * negative value ends the binding for good.
 */
using DG.Tweening;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class ProgressBar : MonoBehaviour
{
    public Image foregroundImage;

    public void Init(ReactiveProperty<float> floatProp)
    {
        floatProp.TakeWhile(x => x >= 0).Subscribe(x =>
        {
            OnValueChange(x);
        }).AddTo(this);
    }

    void OnValueChange(float fillAmount)
    {
        foregroundImage.DOFillAmount(fillAmount, 0.1f);
    }
}
