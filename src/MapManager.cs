using UnityEngine;

/// <summary>
/// Root of a map: generates the layout with its settings, paints it with its brush, then lets the
/// settings, the brush and every IPutable below put their things on it.
/// </summary>
public class MapManager : MonoBehaviour
{
    public MapSettings cfg;
    public IMapBrush brush;
    public Transform bornPt;
    public float seed;
    public int width = 64, height = 64;

    public void GenerateMap()
    {
        var tiles = cfg.GenerateMapTile(transform, seed);
        if (brush != null)
        {
            brush.ClearAllTiles();
            if (tiles != null) brush.PaintMapTile(tiles);
            else brush.PaintMap(cfg.GenerateMap(width, height, seed));
        }
        cfg.PutOn(this);
        if (brush != null) brush.PutOn(this);
        foreach (var p in GetComponentsInChildren<IPutable>()) p.PutOn(this);
    }
}
