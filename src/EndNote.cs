/*
 * End-of-game panel whose restart clicks let only the first click in any two seconds through.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using System;

public class EndNote : MonoBehaviour
{
    public Button Restart;
    public AdsButtonObservable ReliveBtn;

    public IObservable<Unit> OnRestartClick()
    {
        return Restart.OnClickAsObservable().ThrottleFirst(TimeSpan.FromSeconds(2));
    }
}
