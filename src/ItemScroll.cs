/*
 * Mirrors the player's item dictionary onto a fixed set of slot objects used as a pool. An
 * inactive slot is rented for each entry, bound to it and tracked in itemList, then deactivated
 * again when its entry is removed or the dictionary is reset. Init first returns any slots left
 * from an earlier game and fills slots from the current entries. It then follows add, remove and
 * reset events through subscriptions tied both to the caller's disposables and to this object.
 * Entries beyond the number of free slots get no slot.
 */
using System.Collections.Generic;
using UniRx;
using UnityEngine;

public class ItemScroll : MonoBehaviour
{
    public ItemOnUI[] itemArray;

    List<ItemOnUI> itemList = new List<ItemOnUI>();
    ReactiveDictionary<int, ItemCfgAndNum> itemCountDic;

    public void Init(PlayerControl player, CompositeDisposable disposables)
    {
        var playerItem = player.GetComponent<PlayerItem>();
        itemCountDic = playerItem.itemCountDic;
        // Slots of an earlier game are freed: its dictionary reset came after GameUI dropped these subscriptions.
        Clear();
        foreach (var item in itemCountDic)
        {
            InitItem(item.Value);
        }

        playerItem.itemCountDic.ObserveAdd()
        .Subscribe(s => OnAddItemEvent(s))
        .AddTo(disposables)
        .AddTo(this);

        playerItem.itemCountDic.ObserveRemove()
        .Subscribe(s =>
        {
            OnRemoveItem(s);
        })
        .AddTo(disposables)
        .AddTo(this);

        playerItem.itemCountDic.ObserveReset()
        .Subscribe(s =>
        {
            Clear();
        })
        .AddTo(disposables)
        .AddTo(this);
    }

    void InitItem(ItemCfgAndNum cfgNum)
    {
        ItemOnUI item = Rent();
        if (item != null)
        {
            item.Set(cfgNum);
            itemList.Add(item);
        }
    }

    void OnAddItemEvent(DictionaryAddEvent<int, ItemCfgAndNum> s)
    {
        OnAddItem(s.Value);
    }

    void OnAddItem(ItemCfgAndNum cfgNum)
    {
        ItemOnUI item = Rent();
        if (item != null)
        {
            item.Set(cfgNum);
            itemList.Add(item);
        }
    }

    void OnRemoveItem(DictionaryRemoveEvent<int, ItemCfgAndNum> s)
    {
        // The slot is found by config reference. If none matches, the result is null, and both
        // List.Remove and Return ignore it.
        ItemOnUI slot = GetItem(s.Value.cfg);
        itemList.Remove(slot);
        Return(slot);
    }

    ItemOnUI GetItem(ItemCfg acfg)
    {
        foreach (var item in itemList)
        {
            if (item.cfg == acfg)
            {
                return item;
            }
        }
        return null;
    }

    void Clear()
    {
        foreach (var item in itemList)
        {
            Return(item);
        }
        itemList.Clear();
    }

    ItemOnUI Rent()
    {
        // The first inactive, non-null slot wins, so slots fill in array order. The result is null
        // when every slot is in use.
        for (int i = 0; i < itemArray.Length; i++)
        {
            if (itemArray[i] != null && itemArray[i].gameObject.activeSelf == false)
            {
                itemArray[i].gameObject.SetActive(true);
                return itemArray[i];
            }
        }
        return null;
    }

    void Return(ItemOnUI item)
    {
        if (item != null)
        {
            item.gameObject.SetActive(false);
        }
    }

    int Count(ItemCfg cfg)
    {
        // Items not in the dictionary count as 0.
        if (itemCountDic.ContainsKey(cfg.id))
        {
            return itemCountDic[cfg.id].num.Value;
        }
        return 0;
    }
}
