/*
 * TextMeshPro counterpart of the legacy text localizer. Child texts, inactive ones too, are keyed
 * by their starting non-empty content. On Start and on each SystemLanguage message, they get the
 * I18n translation and font.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using TMPro;

public class SettingUITextPro : MonoBehaviour
{
    Dictionary<TextMeshProUGUI, string> originTextDic = new Dictionary<TextMeshProUGUI, string>();
    void Start()
    {
        TextMeshProUGUI[] texts = GetComponentsInChildren<TextMeshProUGUI>(true);
        foreach (var t in texts)
        {
            if (!string.IsNullOrEmpty(t.text))
            {
                originTextDic[t] = t.text;
            }
        }
        MessageBroker.Default.Receive<SystemLanguage>().Subscribe(x => { SetText(); }).AddTo(this);
        SetText();
    }

    void SetText()
    {
        foreach (var item in originTextDic)
        {
            if (item.Key != null)
            {
                item.Key.text = I18n.__(item.Value);
                // The font is reassigned on every pass, so all these texts follow I18n.font.
                item.Key.font = I18n.font;
            }
        }
    }
}
