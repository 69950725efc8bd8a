/*
 * Base brush whose virtual paint, clear and placement methods do nothing, so a subclass overrides
 * only the map forms it handles.
 */
using UnityEngine;
using System.Collections.Generic;

public class IMapBrush : MonoBehaviour
{
    public virtual void PaintMap(int [,] map) { }
    public virtual void PaintMapTile(DungeonBuild.MapTile[,] map) { }
    public virtual void PaintMapList(List<Vector3Int> tileList) { }
    public virtual void ClearAllTiles() { }
    public virtual void PutOn(MapManager mapManager) { }
}
