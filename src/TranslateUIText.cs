/*
 * Translates a fixed set of UI Text components. At Start it keeps each non-empty text as a lookup
 * key and replaces it with its translation, repeating on every language change message. When no
 * I18n instance exists, nothing is recorded or translated.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UniRx;
using UnityEngine.UI;

public class TranslateUIText : MonoBehaviour
{
    public Text[] textParts;
    private Dictionary<Text, string> originTextDic = new Dictionary<Text, string>();
	// Use this for initialization
	void Start ()
    {
        if(I18n.Instance == null)
        {
            return;
        }

        foreach(var part in textParts)
        {
            if(!string.IsNullOrEmpty(part.text))
                originTextDic[part] = part.text;
        }

        MessageBroker.Default
            .Receive<SystemLanguage>()
            .Subscribe(x =>
            {
                SetText();
            })
            .AddTo(this);
        SetText();
    }
    void SetText()
    {
        foreach(var kv in originTextDic)
        {
            kv.Key.text = I18n.__(kv.Value);
        }
    }
}
