/*
 * Localizes every legacy Text under this object, inactive ones included. Start records each
 * non-empty text as its key and translates all of them through I18n. They are translated again
 * whenever a SystemLanguage message is published.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

public class SettingUIText : MonoBehaviour
{
    Dictionary<Text, string> originTextDic = new Dictionary<Text, string>();
    void Start()
    {
        Text[] texts = GetComponentsInChildren<Text>(true);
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
            // Skips texts destroyed since Start.
            if (item.Key != null)
            {
                item.Key.text = I18n.__(item.Value);
            }
        }
    }
}
