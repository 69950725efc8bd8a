using UnityEngine;

[CreateAssetMenu(fileName = "DirectionTunnel", menuName = "MapSettings/DirectionTunnel", order = 0)]
public class DirectionTunnel : MapSettings
{
    public override int[,] GenerateMap(int width, int height, float seed)
    {
        int[,] map = MapFunctions.GenerateArray(width, height, false);
        map = DirectionTunnelGen(map, minPathWidth, maxPathWidth, maxPathChange, roughness, windyness, seed);
        return map;
    }

    /// <summary>
    /// Carves a vertical path one row per y, starting from row 0 and the middle column.
    /// </summary>
    int[,] DirectionTunnelGen(int[,] map, int minPathWidth, int maxPathWidth, int maxPathChange, int roughness,
        int windyness, float seed)
    {
        int pathWidth = 1;

        // Width 11 gives GetUpperBound 10 and posX 5.
        int posX = map.GetUpperBound(0) / 2; //set a starting point(top middle)

        //making sure the starting point is in the middle and not going off the range when undefined,so it does not have to be a even number
        System.Random psuedoRandom = new System.Random(seed.GetHashCode());
        //create the starting posion of the path with size pathwidth
        for (int x = -pathWidth; x <= pathWidth; x++)
        {
            map[posX + x, 0] = 0;
        }

        //create the rest of the tunnell
        for (int y = 1; y < map.GetUpperBound(1); y++)
        {
            //line opening hight dictate how tall are the lines going horizontally
            if (y % 3 == 1 || y % 3 == 2)
            {
                // Rows where y % 3 is 1 or 2 reuse the current width and position, so changes only
                // happen at y = 3, 6, 9 and so on.
                for (int x = -pathWidth; x <= pathWidth; x++)
                {
                    map[posX + x, y] = 0;
                }
            }
            else
            {
                //change path width based on input (rough and windyness)
                if (psuedoRandom.Next(0, 100) > roughness)
                {
                    //if it satisfy the rough and windyness, change the width
                    int widthChange = psuedoRandom.Next(-maxPathWidth, maxPathWidth);
                    // Reached when Next(0, 100) exceeds roughness, so roughness 70 gives 29
                    // chances in 100. Next excludes its upper bound, so the step
                    // runs from -maxPathWidth to maxPathWidth - 1.
                    pathWidth += widthChange;
                    if (pathWidth < minPathWidth)
                    {
                        pathWidth = minPathWidth;
                    }

                    if (pathWidth > maxPathWidth)
                    {
                        pathWidth = maxPathWidth;
                    }
                }

                //change the position of the path
                if (psuedoRandom.Next(0, 100) > windyness)
                {
                    // Reached when Next(0, 100) exceeds windyness, so a higher windyness means
                    // fewer shifts.
                    int pathChange = psuedoRandom.Next(-maxPathChange, maxPathChange);
                    //change and check range
                    posX = posX + pathChange;
                    // Keeping posX at least maxPathWidth from both ends keeps posX ± pathWidth
                    // inside the row while pathWidth is no more than maxPathWidth.
                    if (posX < maxPathWidth)
                    {
                        posX = maxPathWidth;
                    }

                    if (posX > map.GetUpperBound(0) - maxPathWidth)
                    {
                        posX = map.GetUpperBound(0) - maxPathWidth;
                    }
                }

                //mark out the path
                for (int x = -pathWidth; x <= pathWidth; x++)
                {
                    //targeting only x axis because it is only the width of the path that changing
                    map[posX + x, y] = 0;
                }
            }

          
        }

        return map;
    }
}
