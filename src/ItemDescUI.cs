/*
 * Shows an item's name and description from a shared signal asset. Each new non-null ItemDes that
 * differs from the last is localized into the two texts, and the panel node is visible only while
 * the signal's count is above zero.
 */
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class ItemDescUI : MonoBehaviour
{
    public ItemDesValue itemDescSignal;
    public GameObject node;
    public TextMeshProUGUI nameText;
    public TextMeshProUGUI descText;

    public void Start()
    {
        // The count is reset before subscribing, so the panel starts hidden until something raises
        // the count.
        itemDescSignal.count.Value = 0;
        itemDescSignal.prop
        .Where(t => t != null)
        .DistinctUntilChanged()
        .Subscribe(t => { Show(t); })
        .AddTo(this);
        itemDescSignal.count
        .Select(count => count > 0)
        .Subscribe(b => ShowNote(b))
        .AddTo(this);
    }

    public void ShowNote(bool visible)
    {
        node.SetActive(visible);
    }

    public void Show(ItemDes des)
    {
        nameText.text = I18n.__(des.nameKey);
        descText.text = I18n.__(des.desKey);
    }
}
