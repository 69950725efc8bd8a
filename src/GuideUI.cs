/*
 * Walks the player through a row of guide pages. guideStep drives OnStep, which shows only the
 * page at that index and reveals the next button one second later. Each click hides the button,
 * advances the step and stores it in PlayerPrefs under "Guide". A step equal to the page count
 * deactivates the guide. The toggle edits the shared hand-focus flag, inverted, and the flag is
 * saved on disable.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using System;

public class GuideUI : MonoBehaviour
{
    public Button nextButton;

    public GameObject[] steps;

    public Toggle autoFocusTogge;
    public BoolValue handFocusValue;

    public IntReactiveProperty guideStep = new IntReactiveProperty();

    public void OnAutoFocusToggle(bool on)
    {
        // The toggle means auto focus, so the hand-focus flag gets its opposite.
        handFocusValue.prop.Value = !on;
    }

    void Start()
    {
        guideStep.Subscribe(n => OnStep(n)).AddTo(this);
        nextButton.OnClickAsObservable().ThrottleFirstFrame(10).Subscribe(_ => { OnClickNext(); }).AddTo(this);

        guideStep.Value = 0;

        autoFocusTogge.isOn = !handFocusValue.prop.Value;
    }

    void OnDisable()
    {
        DataStore.Instance.SaveAutoFocusSetting(handFocusValue.prop.Value);
    }

    void OnStep(int n)
    {
        if (n == steps.Length)
        {
            gameObject.SetActive(false);
            return;
        }
        for (int i = 0; i < steps.Length; i++)
        {
            steps[i].SetActive(i == n);
        }

        Observable.Timer(TimeSpan.FromSeconds(1)).Subscribe(_ => { nextButton.gameObject.SetActive(true); }).AddTo(this);
    }

    void OnClickNext()
    {
        guideStep.Value++;
        PlayerPrefs.SetInt("Guide", guideStep.Value);
        nextButton.gameObject.SetActive(false);
    }
}
