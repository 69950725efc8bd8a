/// <summary>
/// Called by MapDispatch.EnterMap on every active component under the entered map.
/// </summary>
public interface IAfterEnter
{
    void AfterEnter(MapManager map);
}
