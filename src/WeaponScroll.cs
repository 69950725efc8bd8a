/*
 * Mirrors the weapon manager's list onto a fixed pool of slot objects and highlights the current
 * weapon. Init clears the selection id to 0, returns slots left from an earlier game, and rents
 * and binds a slot for each existing weapon. It then follows add, remove and reset events and
 * changes of the current weapon, disposing with either the caller's disposables or this object.
 * Weapons beyond the free slots get no slot, and the highlight is reapplied only when the current
 * weapon changes.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using TMPro;
using UnityEngine.UI;
using UniRx;

public class WeaponScroll : MonoBehaviour
{
    public IntValue selectWeaponId;

    public ItemOnUI[] itemArray;

    List<ItemOnUI> itemList = new List<ItemOnUI>();
    ReactiveDictionary<WeaponCfg, int> weaponCountDic;
    WeaponManager wMgr;
    public void Init(PlayerControl p, CompositeDisposable disposables)
    {
        selectWeaponId.prop.Value = 0;
        wMgr = p.GetComponent<WeaponManager>();
        // Slots of an earlier game are freed: its list reset came after GameUI dropped these subscriptions.
        OnResetWeapon();
        foreach (var item in wMgr.weaponList)
        {
            InitItem(item);
        }

        wMgr.weaponList.ObserveAdd()
        .Subscribe(s => OnAddWeaponEvent(s))
        .AddTo(disposables)
        .AddTo(this);

        wMgr.weaponList.ObserveRemove()
        .Subscribe(s =>
        {
            OnRemoveWeapon(s);
        })
        .AddTo(disposables)
        .AddTo(this);

        wMgr.weaponList.ObserveReset()
        .Subscribe(s =>
        {
            OnResetWeapon();
        })
        .AddTo(disposables)
        .AddTo(this);

        wMgr.weapon.Subscribe(s =>
        {
            OnSelectWeaponChange(s);
        })
        .AddTo(disposables)
        .AddTo(this);

        // Marks the current weapon against the slots already bound.
        OnSelectWeaponChange(wMgr.weapon.Value);
    }

    void OnSelectWeaponChange(Weapon selected)
    {
        foreach (var item in itemList)
        {
            // Slots match by config id, not by reference, and a null weapon clears every
            // highlight. A weapon added later stays unmarked until the current weapon changes.
            item.SetSelect(selected != null && item.cfg != null && item.cfg.id == selected.cfg.id);
        }

    }

    void OnRemoveWeapon(CollectionRemoveEvent<Weapon> s)
    {
        // Removal matches by config reference. An unmatched weapon yields null, which Remove and
        // Return ignore.
        ItemOnUI slot = GetItem(s.Value.cfg);
        itemList.Remove(slot);
        Return(slot);
    }

    void OnAddWeaponEvent(CollectionAddEvent<Weapon> s)
    {
        OnAddItem(s.Value);
    }

    void InitItem(Weapon weapon)
    {
        ItemOnUI item = Rent();
        if (item != null)
        {
            item.Set(weapon);
            itemList.Add(item);
        }
    }

    void OnAddItem(Weapon w)
    {
        ItemOnUI item = Rent();
        if (item != null)
        {
            item.Set(w);
            itemList.Add(item);
        }
    }

    void OnResetWeapon()
    {
        foreach (var item in itemList)
        {
            Return(item);
        }
        itemList.Clear();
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

    ItemOnUI Rent()
    {
        for (int i = 0; i < itemArray.Length; i++)
        {
            // Takes the first free slot in array order, and returns null once every slot is
            // active.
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
}
