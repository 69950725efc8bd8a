using UnityEngine;
using UnityEngine.Serialization;

[CreateAssetMenu(fileName = "CelluarAutomataMoore", menuName = "MapSettings/CelluarAutomataMoore", order = 0)]
public class CelluarAutomataMoore : MapSettings
{
    /// <summary>
    /// Fills a random grid, then smooths that same array smoothAmount times and returns it.
    /// </summary>
    public override int[,] GenerateMap(int width, int height, float seed)
    {
        int[,] map = MapFunctions.GenerateCellularAutomata(width, height, seed, fillAmount, edgesAreWalls);
        map = SmoothMooreCellularAutomata(map, edgesAreWalls, smoothAmount);
        return map;
    }
  
    /// <summary>
    /// Cells are changed in place, so within one pass a cell's count already sees the new values of
    /// cells visited before it. Only indexes below GetUpperBound are visited, so the last column
    /// and row keep their generated values.
    /// </summary>
    int[,] SmoothMooreCellularAutomata(int[,] map, bool edgesAreWalls, int smoothCount)
    {
        //This is moore automata used in 434 Ceullular automata slide pg 38-39
        //Go smoothCount times for more smoothing
        for (int i = 0; i < smoothCount; i++)
        {
            //for all cell in map
            for (int x = 0; x < map.GetUpperBound(0); x++)
            {
                for (int y = 0; y < map.GetUpperBound(1); y++)
                {
                    //Check neighbour
                    int tilesAround = GetMooreSurroundingTiles(map, x, y, edgesAreWalls);

                    // The border here is index 0 and GetUpperBound - 1, the outermost cells this
                    // loop visits.
                    if (edgesAreWalls)
                    {
                        //set edges as wall if edage are walls is true
                        if (x == 0 || x == map.GetUpperBound(0) - 1 || y == 0 || y == map.GetUpperBound(1) - 1)
                        {
                            map[x, y] = 1;
                            continue;
                        }
                    }
                    //otherwise apply smoothanyway rule 43 moore cell auma 
                    if (tilesAround > 4)
                    {
                        // More than 4 of the 8 neighbours are walls; exactly 4 leaves the cell as
                        // it is.
                        map[x, y] = 1;
                    }
                    else if (tilesAround < 4)
                    {
                        map[x, y] = 0;
                    }
                }
            }
        }

        return map;
    }

  
 
    int GetMooreSurroundingTiles(int[,] map, int x, int y, bool edgesAreWalls)
    {
        //This method check all tiles surrounding the current tile
        int tileCount = 0;
        for (int checkingNeighbourX = x - 1; checkingNeighbourX <= x + 1; checkingNeighbourX++)
        {
            for (int checkingNeighbourY = y - 1; checkingNeighbourY <= y + 1; checkingNeighbourY++)
            {
                //ignor tile outside map
                if (checkingNeighbourX >= 0 && checkingNeighbourX < map.GetUpperBound(0) &&
                    checkingNeighbourY >= 0 && checkingNeighbourY < map.GetUpperBound(1))
                {
                    //ignore itself 
                    if (checkingNeighbourX != x || checkingNeighbourY != y)
                    {
                        // Neighbours outside the scanned range add nothing, so a corner cell
                        // counts at most 3. Values are summed, so walls must be 1 and floor 0.
                        tileCount += map[checkingNeighbourX, checkingNeighbourY];
                    }
                }
            }
        }

        return tileCount;
    }
}
