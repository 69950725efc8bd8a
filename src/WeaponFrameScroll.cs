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
                item.Init(GetText(i));
            }
        }
    }

    string GetText(int index)
    {
        string text = string.Empty;
        if (DataStoreLogin.Instance != null)
        {
            if (index >= DataStoreLogin.Instance.weaponFrameNum)
            {
                // Example: with initWeaponFrame 2, index 3 asks the config for its second frame prize.
                int prizeIndex = cfg.GetFramePrizeIndex(index - cfg.initWeaponFrame + 1);
                if (prizeIndex > 0)
                {
                    // Empty text unless the prize index is positive; the shown number is that
                    // index plus one, the prize's day.
                    text = I18n.__("WeaponSlot3", prizeIndex + 1);
                }
            }
        }
        return text;
    }
}
