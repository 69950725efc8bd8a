using UnityEngine;
using UnityEngine.EventSystems;

public class DropSlot : MonoBehaviour, IDropHandler
{
    ItemOnUI itemOnUI;

    public DropSlotValue dragFromSlot;
    public ItemOnUIValue dragItemOnUI;

    /// <summary>
    /// Reparents without keeping the world position, then snaps the item to the slot centre.
    /// </summary>
    public void SetItem(ItemOnUI ui)
    {
        itemOnUI = ui;
        itemOnUI.transform.parent = transform;
        itemOnUI.transform.localPosition = Vector3.zero;
    }

    public void OnDrop(PointerEventData eventData)
    {
        // When the slot is occupied, its current item is sent back to the slot the drag came from,
        // swapping the two. This relies on dragFromSlot having been set when the drag began.
        if (itemOnUI != null)
        {
            dragFromSlot.prop.Value.SetItem(itemOnUI);
        }
        SetItem(dragItemOnUI.prop.Value);
    }
}
