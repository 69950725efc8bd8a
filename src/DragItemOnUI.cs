using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.EventSystems;
[RequireComponent(typeof(ItemOnUI))]
public class DragItemOnUI : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public DropSlotValue dropSlotValue;

    public ItemOnUIValue dragItemOnUIValue;

    private ItemOnUI itemOnUI;
    void Awake()
    {
        itemOnUI=GetComponent<ItemOnUI>();
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        // The source slot is recorded, or null when the item sits inside no DropSlot.
        DropSlot slot = GetComponentInParent<DropSlot>();
        dropSlotValue.prop.Value = slot;

        // DropSlot.OnDrop reads this shared value to find which item landed.
        dragItemOnUIValue.prop.Value = itemOnUI;

        //最上面是backing 然后是mask 然后是dragItem
        transform.SetParent(transform.parent.parent);
    }

    /// <summary>
    /// Follows the pointer in screen space, which fits a screen-space canvas.
    /// </summary>
    public void OnDrag(PointerEventData eventData)
    {
        transform.position = eventData.position;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        // Dropped outside any slot, the item goes back to the slot it came from.
        if (GetComponentInParent<DropSlot>() == null && dropSlotValue.prop.Value != null)
        {
            dropSlotValue.prop.Value.SetItem(itemOnUI);
        }
    }
}
