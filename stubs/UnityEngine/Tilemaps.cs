// Stand-in for UnityEngine's Grid, UnityEngine.Tilemaps (Tilemap, TileBase, Tile) and 2D-extras' GridInformation (Unity engine, not rebuilt): cells and tiles kept in dictionaries.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    // Cell (0,0,0) starts at the grid's position; rotation and scale are not applied.
    public class Grid : Behaviour
    {
        public Vector3 cellSize = new Vector3(1, 1, 0);

        public Vector3 GetCellCenterLocal(Vector3Int cell) =>
            new Vector3((cell.x + 0.5f) * cellSize.x, (cell.y + 0.5f) * cellSize.y, (cell.z + 0.5f) * cellSize.z);

        public Vector3Int WorldToCell(Vector3 world)
        {
            var l = world - transform.position;
            return new Vector3Int(Cell(l.x, cellSize.x), Cell(l.y, cellSize.y), Cell(l.z, cellSize.z));
        }

        static int Cell(float v, float size) => size == 0 ? 0 : Mathf.FloorToInt(v / size);
    }
}

namespace UnityEngine.Tilemaps
{
    public class TileBase : ScriptableObject { }

    public class Tile : TileBase
    {
        public Sprite sprite;
    }

    public class Tilemap : Behaviour
    {
        readonly Dictionary<Vector3Int, TileBase> tiles = new Dictionary<Vector3Int, TileBase>();

        public void SetTile(Vector3Int position, TileBase tile)
        {
            if (tile == null) tiles.Remove(position);
            else tiles[position] = tile;
        }

        public TileBase GetTile(Vector3Int position) => tiles.TryGetValue(position, out var t) ? t : null;
        public bool HasTile(Vector3Int position) => tiles.ContainsKey(position);
        public void ClearAllTiles() => tiles.Clear();
    }

    // Named integer properties on cells.
    public class GridInformation : MonoBehaviour
    {
        readonly Dictionary<string, Dictionary<Vector3Int, int>> properties = new Dictionary<string, Dictionary<Vector3Int, int>>();

        public bool SetPositionProperty(Vector3Int position, string name, int value)
        {
            if (!properties.TryGetValue(name, out var cells)) properties[name] = cells = new Dictionary<Vector3Int, int>();
            cells[position] = value;
            return true;
        }

        // Every cell that carries the property, in the order they were first set.
        public Vector3Int[] GetAllPositions(string propertyName) =>
            properties.TryGetValue(propertyName, out var cells) ? cells.Keys.ToArray() : new Vector3Int[0];
    }
}
