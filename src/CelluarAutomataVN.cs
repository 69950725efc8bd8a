using UnityEngine;

[CreateAssetMenu(fileName = "CelluarAutomataVN", menuName = "MapSettings/CelluarAutomataVN", order = 0)]
public class CelluarAutomataVN : MapSettings
{
    public override int[,] GenerateMap(int width, int height, float seed)
    {
        int[,] map = MapFunctions.GenerateCellularAutomata(width, height, seed, fillAmount, edgesAreWalls);
        map = SmoothVNCellularAutomata(map, edgesAreWalls, smoothAmount);
        return map;
    }

    /// <summary>
    /// Same in-place, pass-by-pass smoothing as the Moore version, but over the four side
    /// neighbours with a threshold of 2: 3 or 4 walls make a wall, 0 or 1 make floor, exactly 2
    /// keeps the cell.
    /// </summary>
    public static int[,] SmoothVNCellularAutomata(int[,] map, bool edgesAreWalls, int smoothCount)
    {
        //This is VN automata used in 434 Ceullular automata slide pg 36-37
        //Go smoothCount times for more smoothing
        for (int i = 0; i < smoothCount; i++)
        {
            //for all cell in map
            for (int x = 0; x < map.GetUpperBound(0); x++)
            {
                for (int y = 0; y < map.GetUpperBound(1); y++)
                {
                    //Check n4 neighbour
                    int tilesAround = GetVNSurroundingTiles(map, x, y, edgesAreWalls);

                    if (edgesAreWalls)
                    {
                        //set edges as wall if edage are walls is true
                        if (x == 0 || x == map.GetUpperBound(0) - 1 || y == 0 || y == map.GetUpperBound(1) - 1)
                        {
                            map[x, y] = 1;
                            continue;
                        }
                    }
                    //otherwise apply smoothanyway rule 22 VN cell auma 
                    if (tilesAround > 2)
                    {
                        map[x, y] = 1;
                    }
                    else if (tilesAround < 2)
                    {
                        map[x, y] = 0;
                    }
                }
            }
        }

        return map;
    }

    /// <summary>
    /// Index 0 is never read as a neighbour. With edgesAreWalls a cell at x of 1 counts its left
    /// side as wall, and without it that side adds nothing. The right and upper sides stop before
    /// GetUpperBound the same way.
    /// </summary>
    private static int GetVNSurroundingTiles(int[,] map, int x, int y, bool edgesAreWalls)
    {
        int tileCount = 0;
        //14 point appendix B Von Neumann Automata
        //for left side
        if (x - 1 > 0)
        {
            tileCount += map[x - 1, y];
        }
        else if (edgesAreWalls)
        {
            // Each missing side counts as a full wall, so a cell at (1, 1) starts at 2 and one
            // more wall neighbour turns it into wall.
            tileCount += 1;
        }

        //for down side
        if (y - 1 > 0)
        {
            tileCount += map[x, y - 1];
        }
        else if (edgesAreWalls)
        {
            tileCount += 1;
        }

        //for right side
        if (x + 1 < map.GetUpperBound(0))
        {
            tileCount += map[x + 1, y];
        }
        else if (edgesAreWalls)
        {
            tileCount += 1;
        }

        //for upper side
        if (y + 1 < map.GetUpperBound(1))
        {
            tileCount += map[x, y + 1];
        }
        else if (edgesAreWalls)
        {
            tileCount += 1;
        }

        return tileCount;
    }
}
