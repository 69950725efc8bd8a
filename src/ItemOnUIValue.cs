/*
 * Asset wrapping a reactive ItemOnUI reference that several components can share and observe.
 */
using UniRx;
using UnityEngine;

[CreateAssetMenu(fileName = "ItemOnUIValue", menuName = "UI/ItemOnUIValue")]
public class ItemOnUIValue : ScriptableObject
{
    public ReactiveProperty<ItemOnUI> prop = new ReactiveProperty<ItemOnUI>();
}
