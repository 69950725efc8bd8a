/*
 * Pooled floating damage number. FlowText sets the text and position and returns an observable
 * that runs scale, fade and rise tweens and completes when the rise ends. Returning it to the pool
 * restores text, scale and alpha and parks it at hidePos.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using DG.Tweening;
using UniRx;

//飘字的数字
public class HurtText : PoolableBase
{
    public TextMeshPro text;
    Vector3 hidePos = new Vector3(1000, 1, 0);
    public float upAmount = 1;
    public float duration = 1.5f;

    public IObservable<Unit> FlowText(int value, Vector3 position)
    {
        text.text = value.ToString();
        transform.position = position;

        // The animation starts only when the caller subscribes, since FromCoroutine runs the
        // coroutine per subscription.
        return Observable.FromCoroutine(textAnim);
    }

    IEnumerator textAnim()
    {
        text.transform.DOScale(0.98f * Vector3.one, duration);
        text.DOFade(0, duration);
        var twItem = transform.DOMoveY(transform.position.y + upAmount, duration);

        // Only the move tween is awaited; the scale and fade share its duration, so all three end
        // together.
        yield return twItem.WaitForCompletion();
    }


    public void Reset()
    {
        text.text = string.Empty;
        text.transform.localScale = Vector3.one;
        // Alpha is restored to 1 because the fade leaves the text fully transparent.
        transform.position = hidePos;
        var c = text.color;
        c.a = 1;
        text.color = c;
    }

    public override void OnBeforeRent()
    {
    }

    public override void OnBeforeReturn()
    {
        Reset();
    }
}
