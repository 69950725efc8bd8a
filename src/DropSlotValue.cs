/*
 * Shared asset holding the DropSlot a UI drag started in, or null.
 */
using UnityEngine;
using UniRx;
[CreateAssetMenu(fileName = "DropSlotValue", menuName = "UI/DropSlotValue", order = 0)]
public class DropSlotValue : ScriptableObject
{
    public ReactiveProperty<DropSlot> prop = new ReactiveProperty<DropSlot>();
}
