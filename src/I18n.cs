using System;
using System.Collections.Generic;
using TMPro;
using UniRx;
using UnityEngine;

/// <summary>
/// The translated strings, one table per language; authored texts are the keys.
/// </summary>
[CreateAssetMenu(fileName = "I18n", menuName = "Data/I18n")]
public class I18n : ScriptableObject
{
    [Serializable]
    public class Lang
    {
        public SystemLanguage language;
        public TMP_FontAsset font;
        public List<string> keys = new List<string>();
        public List<string> values = new List<string>();
    }

    public List<Lang> langs = new List<Lang>();

    public static I18n Instance;
    public static TMP_FontAsset font;
    static readonly Dictionary<string, string> table = new Dictionary<string, string>();

    /// <summary>
    /// Loads the table of the system language (generic Chinese reads the simplified one, a language
    /// without a table reads English), then tells every translated text to refresh.
    /// </summary>
    public void Init()
    {
        var sys = Application.systemLanguage;
        if (sys == SystemLanguage.Chinese) sys = SystemLanguage.ChineseSimplified;
        var lang = langs.Find(l => l.language == sys) ?? langs.Find(l => l.language == SystemLanguage.English);
        table.Clear();
        font = null;
        if (lang != null)
        {
            for (int i = 0; i < lang.keys.Count && i < lang.values.Count; i++)
            {
                table[lang.keys[i]] = lang.values[i];
            }
            font = lang.font;
            sys = lang.language;
        }
        Instance = this;
        MessageBroker.Default.Publish(sys);
    }

    /// <summary>
    /// The string for key, formatted with args; an unknown key gives the key itself.
    /// </summary>
    public static string __(string key, params object[] args)
    {
        string s;
        if (key == null || !table.TryGetValue(key, out s)) s = key;
        return args.Length == 0 || s == null ? s : string.Format(s, args);
    }
}
