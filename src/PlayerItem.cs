using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;

/// <summary>
/// The items the player holds. itemCountDic (keyed by ItemCfg.id) holds the counts shown on the UI;
/// itemDic lets effects find a held config by its type.
/// </summary>
public class PlayerItem : MonoBehaviour
{
    public ReactiveDictionary<int, ItemCfgAndNum> itemCountDic = new ReactiveDictionary<int, ItemCfgAndNum>();
    public Dictionary<Type, ItemCfg> itemDic = new Dictionary<Type, ItemCfg>();
    /// <summary>
    /// Item effect subscriptions (intervals, timers, pets); cleared on Reset.
    /// </summary>
    public CompositeDisposable disposables = new CompositeDisposable();
    public ItemCfgValue eatItemCfgValue;
    public PetItemCfg petItemCfg;
    public int petNum;
    AudioSource audioSource;

    /// <summary>
    /// Adds num to the item's count, registers its effect and reapplies it with the new total.
    /// </summary>
    public void AddItem(ItemCfg cfg, int num)
    {
        ItemCfgAndNum entry;
        if (itemCountDic.TryGetValue(cfg.id, out entry))
        {
            entry.num.Value += num;
        }
        else
        {
            entry = gameObject.AddComponent<ItemCfgAndNum>();
            entry.cfg = cfg;
            entry.num.Value = num;
            itemCountDic.Add(cfg.id, entry);
        }
        cfg.Init(this);
        cfg.OnAdd(this, entry.num.Value);
        PlaySound(cfg.getSound);
        if (eatItemCfgValue != null) eatItemCfgValue.prop.SetValueAndForceNotify(cfg);
    }

    public int Count(ItemCfg cfg)
    {
        ItemCfgAndNum entry;
        return itemCountDic.TryGetValue(cfg.id, out entry) ? entry.num.Value : 0;
    }

    /// <summary>
    /// Damage of a damaging item: the level's base damage raised by the item's ratio, as its
    /// EffectStr shows it.
    /// </summary>
    public float ItemDamage(ItemCfg cfg)
    {
        return GetComponent<PlayerControl>().playerConfigValue.Value.damage * (1 + cfg.EffectRatio(Count(cfg)));
    }

    public void PlaySound(AudioClip clip)
    {
        if (clip == null) return;
        if (audioSource == null) audioSource = GetComponent<AudioSource>();
        if (audioSource == null) audioSource = gameObject.AddComponent<AudioSource>();
        audioSource.PlayOneShot(clip);
    }

    /// <summary>
    /// Adds to the pet count (one pet is placed per eaten pet item).
    /// </summary>
    public void SetPetNum(int num)
    {
        petNum += num;
    }

    public void Reset()
    {
        foreach (var item in itemCountDic)
        {
            item.Value.cfg.OnReset();
            Destroy(item.Value);
        }
        itemCountDic.Clear();
        itemDic.Clear();
        disposables.Clear();
        petNum = 0;
    }
}
