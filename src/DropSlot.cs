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
        // swapping the two (with no such slot the drop is refused); when it is empty, the slot the
        // drag came from is left empty.
        DropSlot from = dragFromSlot.prop.Value;
        if (itemOnUI != null)
        {
            if (from == null) return;
            from.SetItem(itemOnUI);
        }
        else if (from != null)
        {
            from.itemOnUI = null;
        }
        SetItem(dragItemOnUI.prop.Value);
    }
}
