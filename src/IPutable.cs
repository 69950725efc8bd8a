/// <summary>
/// Called by MapManager.GenerateMap on every active component under the map, after painting.
/// </summary>
public interface IPutable
{
    void PutOn(MapManager map);
}
