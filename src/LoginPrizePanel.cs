/*
 * Builds and refreshes the login reward grid. It grows the item list to at least one item per
 * configured day, then initializes the first prizes.Length items in order, each with its 0-based
 * day index. Existing items are reused, and any items beyond that count are left untouched.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LoginPrizePanel : MonoBehaviour
{
    public List<LoginPrizeItem> items;
    public LoginPrizeItem prefab;
    public LoginPrizeCfg cfg;
    public Transform grid;
    public GameObject closeBtn;

    public void Show()
    {
        var day = DataStoreLogin.Instance.loginDayCount;

        if(items.Count < cfg.prizes.Length)
        {
            var createCount = cfg.prizes.Length - items.Count;
            for (int i = 0; i < createCount; i++)
            {
                var item = GameObject.Instantiate(prefab);
                item.transform.SetParent(grid, false);
                items.Add(item);
            }
        }
        var indexToShow = 0;
        foreach (var config in cfg.prizes)
        {
            if (indexToShow < cfg.prizes.Length) 
            {
                items[indexToShow].Init(config, day, indexToShow,this);
                indexToShow++;
            }
        }
    }
}
