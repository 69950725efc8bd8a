/*
 * Pooled floating number. FlowText makes the text opaque, writes the value and places it upPos
 * above the given point. It returns an observable that runs the animation only once subscribed and
 * completes when the rise of upAmount ends. Returning it to the pool restores full alpha, empty
 * text and unit scale, and parks it at a far-off position.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using DG.Tweening;
using TMPro;

public class ItemTextEffect : PoolableBase
{
    public TextMeshPro text;
    public SpriteRenderer icon;
    public float upAmount = 1;
    public float upPos = 1;

    Vector3 hidePos = new Vector3(1000, 1, 0);

    public IObservable<UniRx.Unit> FlowText(int value, Vector3 position)
    {
        text.color = new Color(text.color.r, text.color.g, text.color.b, 1);
        text.text = value.ToString();
        transform.position = position + Vector3.up * upPos;
        return Observable.FromCoroutine(textAnim);
    }

    IEnumerator textAnim()
    {
        float time = 1.5f;
        text.transform.DOScale(0.98f * Vector3.one, time);
        text.DOFade(0, time);
        // Only the move is awaited. The scale and fade share its 1.5-second duration, so they end
        // together.
        var process = transform.DOMoveY(transform.position.y + upAmount, time);
        yield return process.WaitForCompletion();
    }

    public override void OnBeforeRent()
    {
    }

    public override void OnBeforeReturn()
    {
        Reset();
    }

    public void Reset()
    {
        text.color = new Color(text.color.r, text.color.g, text.color.b, 1);
        text.text = string.Empty;
        text.transform.localScale = Vector3.one;
        transform.position = hidePos;
    }
}
