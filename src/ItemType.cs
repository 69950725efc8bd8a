/// <summary>
/// Kind of an item config; map items show their frame only for Effect items.
/// </summary>
public enum ItemType
{
    Effect
}
