using UniRx;
using UnityEngine;

/// <summary>
/// The description to show and how many describable things are near; the note shows while count > 0.
/// </summary>
[CreateAssetMenu(fileName = "ItemDesValue", menuName = "Data/ItemDesValue")]
public class ItemDesValue : ScriptableObject
{
    public ReactiveProperty<ItemDes> prop = new ReactiveProperty<ItemDes>();
    public ReactiveProperty<int> count = new ReactiveProperty<int>();
}
