using UnityEngine;

/// <summary>
/// Name and description keys (I18n) of a thing the item note panel can describe.
/// </summary>
[CreateAssetMenu(fileName = "ItemDes", menuName = "Item/ItemDes")]
public class ItemDes : ScriptableObject
{
    public string nameKey;
    public string desKey;
}
