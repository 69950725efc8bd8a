/// <summary>
/// Grids for the map generators: 1 is wall, 0 is floor.
/// </summary>
public static class MapFunctions
{
    /// <summary>
    /// A width by height grid, all floor when empty, else all wall.
    /// </summary>
    public static int[,] GenerateArray(int width, int height, bool empty)
    {
        var map = new int[width, height];
        if (!empty)
        {
            for (int x = 0; x < width; x++)
                for (int y = 0; y < height; y++)
                    map[x, y] = 1;
        }
        return map;
    }

    /// <summary>
    /// Each cell is a wall with chance fillAmount (0..1), repeatable for a seed; with edgesAreWalls
    /// the border is all wall.
    /// </summary>
    public static int[,] GenerateCellularAutomata(int width, int height, float seed, float fillAmount, bool edgesAreWalls)
    {
        var rand = new System.Random(seed.GetHashCode());
        var map = new int[width, height];
        for (int x = 0; x < width; x++)
        {
            for (int y = 0; y < height; y++)
            {
                bool edge = x == 0 || y == 0 || x == width - 1 || y == height - 1;
                map[x, y] = (edgesAreWalls && edge) || rand.NextDouble() < fillAmount ? 1 : 0;
            }
        }
        return map;
    }
}
