using UniRx;
using UnityEngine;

/// <summary>
/// Shared asset holding the item just eaten (drives the fly-in icon).
/// </summary>
[CreateAssetMenu(fileName = "ItemCfgValue", menuName = "Data/ItemCfgValue")]
public class ItemCfgValue : ScriptableObject
{
    public ReactiveProperty<ItemCfg> prop = new ReactiveProperty<ItemCfg>();
}
