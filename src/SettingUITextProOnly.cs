/*
 * Applies the current I18n font to every TextMeshPro text under this object, inactive ones
 * included, once at Start and again on each broadcast language change.
 */
using System;
using UnityEngine;
using UniRx;
using UnityEngine.UI;
using TMPro;

public class SettingUITextProOnly : MonoBehaviour
{
    private TextMeshProUGUI[] textList;
    // Use this for initialization
    void Start ()
    {
        textList = GetComponentsInChildren<TextMeshProUGUI>(true);
        MessageBroker.Default
            .Receive<SystemLanguage>()
            .Subscribe(x=>
                {
                    SetFont();
                })
            .AddTo(this);
        SetFont();
    }
    void SetFont()
    {
        if(textList != null)
        {
            for (int i = 0; i < textList.Length; i++)
            {
                textList[i].font = I18n.font;
            }
        }
    }
}
