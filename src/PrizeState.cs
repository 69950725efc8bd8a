/// <summary>
/// A login prize is locked (cant), already claimed (got) or ready to claim (get).
/// </summary>
public enum PrizeState
{
    cant, got, get
}
