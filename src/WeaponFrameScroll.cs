using UnityEngine;

public class WeaponFrameScroll : MonoBehaviour
{

    public WeaponFrameOnUI[] itemArray;

    public LoginPrizeCfg cfg;
    void Awake()
    {
        // Only the first n frames are shown, n coming from the prize count.
        int n = cfg.GetInitWeaponFrameNum(cfg.prizes.Length);
        for (int i = 0; i < itemArray.Length; i++)
        {
            var item = itemArray[i];
            item.gameObject.SetActive(i < n);
            if (i < n)
            {
                string txt = GetText(i);
                item.Init(txt);
            }
        }
    }

    string GetText(int ind)
    {
        string text = string.Empty;
        if (DataStoreLogin.Instance != null)
        {
            if (ind >= DataStoreLogin.Instance.weaponFrameNum)
            {
                // Example: with initWeaponFrame 2, index 3 asks the config for entry 2.
                int cfgInt = cfg.GetFrameCfg(ind - cfg.initWeaponFrame + 1);
                if (cfgInt > 0)
                {
                    // Empty text unless the config value is positive; the shown number is that
                    // value plus one.
                    text = I18n.__("WeaponSlot3", cfgInt + 1);
                }
            }
        }
        return text;
    }
}
