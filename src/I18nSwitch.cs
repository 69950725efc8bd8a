/*
 * On Awake, shows exactly one of three language variants, chosen from the system language.
 */
using UnityEngine;

public class I18nSwitch : MonoBehaviour
{
    public GameObject enObj;
    public GameObject cnObj;
    public GameObject cntcObj;

    void Awake ()
    {
        SystemLanguage sysLang = Application.systemLanguage;

        // All three start hidden so only one stays active: Chinese and ChineseSimplified pick
        // cnObj, ChineseTraditional picks cntcObj, and any other language picks enObj.
        cnObj.SetActive(false);
        cntcObj.SetActive(false);
        enObj.SetActive(false);

        bool isChinese = (sysLang == SystemLanguage.Chinese || sysLang == SystemLanguage.ChineseSimplified);

        if (isChinese)
            cnObj.SetActive(true);
        else
        {
            if (sysLang == SystemLanguage.ChineseTraditional)
                cntcObj.SetActive(true);
            else
                enObj.SetActive(true);
        }
    }
}
