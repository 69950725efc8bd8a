using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Tilemaps;

#region Initial This Class
/// <summary>
/// Places one enemy at each spawn-marked cell of the map's grid, or, once there are 15 or more
/// marked cells, rolls each cell against the player's level.
/// </summary>
public class SwarmSpawner : MonoBehaviour, IPutable
{
    public PlayerConfigLevelList levelList;
    public const string k_SwarmDifficultyProperty = "SwarmDifficulty";
    public EnemyCfg[] cfgs;
    /// <summary>
    /// Divides both the level count and the player's level, so the spawn chance rises in steps of 5
    /// levels.
    /// </summary>
    int fuzzPara = 5;
    public void PutOn(MapManager map)
    {
        var info = map.GetComponent<GridInformation>();
        var grid = map.GetComponent<Grid>();
        // Both components are needed: GridInformation holds the marked cells and Grid turns a cell
        // into a position, so a map lacking either gets no enemies.
        if (grid == null || info == null)
        {
            return;
        }
        // Every cell that carries this property is a spawn point, whatever value the property
        // holds.
        var list = info.GetAllPositions(k_SwarmDifficultyProperty);
        foreach (var pos in list)
        {
            // with 15 or more spawn points, decide spawn by level
            if (list.Length >= 15)
            {

                // Example: 50 levels gives lenBase 10 and a roll of 0..9 (upper bound exclusive);
                // at player level 12, level is 2, so rolls 0..2 spawn, a 3 in 10 chance per cell.
                int lenBase = levelList.LevelLength() / fuzzPara;
                int level = DataStore.Instance.level / fuzzPara;
                int roll = Random.Range(0, lenBase);
                // Integer division means levels 0..4 still spawn on a roll of 0. Once level
                // reaches lenBase - 1, every cell spawns.
                if (roll <= level)
                {
                    SpawnOneEnemy(map, grid, pos);
                }
            }
            // otherwise spawn directly.
            else
            {
                SpawnOneEnemy(map, grid, pos);
            }
        }

    }

    void SpawnOneEnemy(MapManager map, Grid g, Vector3Int pos)
    {
        // The int Random.Range excludes its upper bound, so every index is reachable. A null entry
        // means that cell gets no enemy.
        EnemyCfg cfg = cfgs[Random.Range(0, cfgs.Length)];
        Vector3 spawnPos = g.transform.position + g.GetCellCenterLocal(pos);
        // The cell centre may carry the grid's z, so z is forced to 0 to keep enemies on the 2D
        // plane.
        spawnPos.z = 0;
        if (cfg != null)
            cfg.PutEnemy(spawnPos, map);
    }
}
#endregion

#region Initial Map Build by room
namespace DungeonBuild
{
    /// <summary>
    /// Covers cells x..x+w-1 and y..y+h-1. At the end of Generate, startRoom and goalRoom have x
    /// and y moved to their centre cells.
    /// </summary>
    public class Room
    {
        public int x, y, w, h;
        public string relative_positioning = "x";
        /// <summary>
        /// Null only on the first room, and corridor building skips it.
        /// </summary>
        public Room connectedTo; // for dugeon builder
        public int branch;
        /// <summary>
        /// Set after repeated failed placements, so later rooms walk back past this one to branch
        /// from an earlier room.
        /// </summary>
        public bool dead_end;

        public int room_id;
    }

    public class SpawnList
    {
        public int x, y;
        public bool byWall;
        public bool byCorridor;
        public int asDoor;
        public Room room;
        public bool spawnedObject = false;
    }

    [System.Serializable]
    public class SpawnOption
    {
        public int minSpawnCount;
        public int maxSpawnCount;
        public bool spawnByWall;
        public GameObject gameObject;
        [Tooltip("Use 0 for random room, make sure spawn room isnt bigger than your room count")]
        public int spawnRoom; // what index of room it should spawn into
    }

    [System.Serializable]
    public class CustomRoom
    {
        [Tooltip("make sure room id isnt bigger than your room count")]
        public int roomId = 1; // if 1, its the first room generated

        public GameObject floorPrefab;
        public GameObject wallPrefab;
        public GameObject doorPrefab;
        public GameObject cornerPrefab;
    }

    #region Dungeon generation
    /// <summary>
    /// Generate also writes 4-7 for corners and 8-11 for walls, and never writes 2.
    /// </summary>
    public class MapTile
    {
        //0 = blank
        //1 = room
        //2 = wall
        //3 = corridor
        public int type;
        /// <summary>
        /// Room tiles point to their room, and walls and corners copy a neighbour's reference.
        /// Corridor tiles keep null.
        /// </summary>
        public Room room = null;
    }

    public class Dungeon
    {

        //Just some settings for the map size and rooms:
        public int map_size;
        public int map_size_x, map_size_y;

        public MapTile[,] map;

        public Room goalRoom; //End Room
        public Room startRoom; //Start Room

        public int min_size; // The minimum size of a room.
        public int max_size; // The maximum size of a room.
        public int maximumRoomCount; // max rooms it build.

        public int roomMargin; //Set more to have rooms spawn further away from each other.
        public int roomMarginTemp;

        public List<Room> rooms = new List<Room>();

        public static List<int> roomsandfloors = new List<int> { 1, 3 };
        /// <summary>
        /// Corner codes in the order they are assigned: 4 and 5 from the diagonal to the right, 7
        /// and 6 from the diagonal to the left.
        /// </summary>
        public static List<int> corners = new List<int> { 4, 5, 6, 7 };
        /// <summary>
        /// Wall codes by side: 8 floor at y-1, 9 at x-1, 10 at y+1, 11 at x+1.
        /// </summary>
        public static List<int> walls = new List<int> { 8, 9, 10, 11 };
        public static int noSpawnFloor = 12;
        public static int floor = 1;
        public static int corridor = 3;

        public void Generate()
        {

            int roomCount = maximumRoomCount;

            if (roomMargin < 2)
            {
                // Example: 10 rooms of max size 8 give a 240 by 240 map, room for the gap of up to
                // 4 between rooms. With roomMargin 3 the other branch gives 2 * (10 * (8 + 6)) = 280.
                // Memory grows with the square of this.
                map_size = maximumRoomCount * (max_size + 4) * 2;
            }
            else
            {
                map_size = 2 * (maximumRoomCount * (max_size + roomMargin * 2));
            }

            map = new MapTile[map_size, map_size]; //Creates the map

            //This just fills every element in the array with 0. Just to make sure we aren't picking something up that isn't there.
            for (int x = 0; x < map_size; x++)
            {
                for (int y = 0; y < map_size; y++)
                {
                    map[x, y] = new MapTile();
                    map[x, y].type = 0;
                }
            }

            //Still part of the above. Shouldnt really bother with this.
            rooms.Clear();
            int collision = 0;

            string prev = "set";
            // Holds the previous attempt's direction, so a new draw never repeats it.
            string prev2 = "set"; //Previous room had no direction set. This is to check if it's set to the same direction twice so we dont end up with 2 rooms in the same spot

            for (var n = 0; n < roomCount; n++)
            {

                Room room = new Room();
                Room spawn_at;

                if (rooms.Count == 0) // This means it's the first room we're creating.
                {
                    room.x = map_size / 2; //Middle of the map x axis
                    room.y = map_size / 2; //Middle of the map y axis
                    room.w = min_size;
                    room.h = min_size;
                    room.branch = 0;
                    spawn_at = room;

                }
                else //We're creating any other room than the first one.
                {

                    int branch = 0;
                    if (collision == 0)
                    {
                        branch = UnityEngine.Random.Range(5, 20);
                    }
                    room.branch = branch;
                    spawn_at = rooms[rooms.Count - 1];

                    //Just got to find something to branch from. Regarding to the above.
                    int d = 1;
                    // Walks back from the newest room until it finds one that is not a dead end, or
                    // to the first room when every room is one.
                    while (spawn_at.dead_end && d < rooms.Count)
                    {
                        d++;
                        spawn_at = rooms[rooms.Count - d];
                    }

                    if (prev == "set")
                    {
                        prev = directions[UnityEngine.Random.Range(0, directions.Count)];
                        // Redraws until the direction differs from the previous attempt's.
                        while (prev == prev2)
                        {
                            prev = directions[UnityEngine.Random.Range(0, directions.Count)];
                        }
                    }
                    //Small offset in the variable above.
                    roomMarginTemp = UnityEngine.Random.Range(0, roomMargin - 1);

                    // The direction names do not match the axes: "y" and "-y" move along x, and
                    // "x" and "-x" move along y.
                    if (prev == "y") // Spawn to the right
                    {
                        // Random.Range(3, 5) gives 3 or 4 tiles between the rooms, plus the
                        // margin.
                        room.x = spawn_at.x + spawn_at.w + UnityEngine.Random.Range(3, 5) + roomMarginTemp;
                        room.y = spawn_at.y;
                    }
                    else if (prev == "-y")//Spawn to the left
                    {
                        room.x = spawn_at.x - spawn_at.w - UnityEngine.Random.Range(3, 5) - roomMarginTemp;
                        room.y = spawn_at.y;
                    }
                    else if (prev == "x")//Spawn upwards
                    {
                        room.y = spawn_at.y + spawn_at.h + UnityEngine.Random.Range(3, 5) + roomMarginTemp;
                        room.x = spawn_at.x;
                    }
                    else if (prev == "-x")//Spawn downwards
                    {
                        room.y = spawn_at.y - spawn_at.h - UnityEngine.Random.Range(3, 5) - roomMarginTemp;
                        room.x = spawn_at.x;
                    }

                    //Height and Width are separate. Add Some fluff.
                    if (n == roomCount - 1)
                    {
                        // The last room, later goalRoom, is always the minimum size.
                        room.w = min_size;
                        room.h = min_size;
                    }
                    else
                    {
                        // max_size is exclusive, so sizes run from min_size to max_size - 1.
                        room.w = UnityEngine.Random.Range(min_size, max_size);
                        room.h = UnityEngine.Random.Range(min_size, max_size);
                    }

                    //Room is done. Have to remember where the room spawn from, and a reference of the room itself.
                    room.connectedTo = spawn_at;
                }

                bool collide = DoesCollide(room, 0);

                if (collide)
                {
                    // The failed attempt does not count, so the loop runs until roomCount rooms
                    // are placed.
                    n--;
                    collision++;
                    if (collision > 3)
                    {
                        // The fourth collision in a row retires this room as a branch source. prev
                        // is left as is, so the next source tries the same direction.
                        spawn_at.branch = 1;
                        spawn_at.dead_end = true;
                        collision = 0;

                    }
                    else
                    {
                        prev2 = prev;
                        prev = "set";
                    }
                    continue;
                }
                else
                {
                    room.room_id = n;
                    rooms.Add(room);
                    collision = 0;
                    prev2 = prev;
                    prev = "set";
                }
            }

            for (int i = 0; i < rooms.Count; i++) //Writing the rooms to the map.
            {
                Room room = rooms[i];
                for (int roomX = room.x; roomX < room.x + room.w; roomX++)
                {
                    for (int roomY = room.y; roomY < room.y + room.h; roomY++)
                    {
                        map[roomX, roomY].type = Dungeon.floor; //Writing as a Room
                        map[roomX, roomY].room = room; //Including reference
                    }
                }
            }

            // Starts at 1 because the first room has no connectedTo.
            for (int i = 1; i < rooms.Count; i++)
            {
                Room current = rooms[i];
                Room target = rooms[i].connectedTo;
                if (target == null)
                {
                    continue;
                }

                //Order: CURRENT connected/spawned to TARGET
                Room corridor = new Room();
                Room corridor2 = new Room();

                //Settings for corridor. 2 points so we can draw lines between them. 
                corridor.x = current.x + current.w / 2;
                corridor2.x = target.x + target.w / 2;

                corridor.y = current.y + current.h / 2;
                corridor2.y = target.y + target.h / 2;

                //This decides which room will be the lead.
                if (Mathf.Abs(corridor.x - corridor2.x) > Mathf.Abs(corridor.y - corridor2.y))
                {
                    // The row used is the shorter room's centre. Side-by-side rooms share the same
                    // y, so that row lies inside both. Example: y 10, heights 4 and 7, centres 12
                    // and 13; row 12 is inside 10..13 and 10..16.
                    if (current.h > target.h)
                    {
                        corridor.y = corridor2.y;
                    }
                    else
                    {
                        corridor2.y = corridor.y;
                    }
                }
                else
                {
                    if (current.w > target.w)
                        corridor.x = corridor2.x;
                    else
                        corridor2.x = corridor.x;
                }

                // After alignment only one axis differs, so the corridor is a straight line. It
                // starts from target's centre and walks toward current's.
                while (corridor2.x != corridor.x || corridor2.y != corridor.y)
                {

                    //Make the corridor towards the points we setup earlier.
                    if (corridor2.x != corridor.x)
                    {
                        if (corridor2.x > corridor.x)
                        {
                            corridor2.x--;
                        }
                        else
                        {
                            corridor2.x++;
                        }
                    }
                    else if (corridor2.y != corridor.y)
                    {
                        if (corridor2.y > corridor.y)
                        {
                            corridor2.y--;
                        }
                        else
                        {
                            corridor2.y++;
                        }
                    }

                    if (map[corridor2.x, corridor2.y].room == null) //Checking against colliding with a room. Fixes the "walls"
                    {
                        map[corridor2.x, corridor2.y].type = Dungeon.corridor;

                        // Widens the corridor to 3 tiles across the direction of travel. The cell
                        // that reaches current's centre gets no widening.
                        if (corridor2.x != corridor.x)
                        {
                            map[corridor2.x, corridor2.y + 1].type = Dungeon.corridor;
                            map[corridor2.x, corridor2.y - 1].type = Dungeon.corridor;
                        }
                        else
                        {
                            if (corridor2.y != corridor.y)
                            {
                                map[corridor2.x + 1, corridor2.y].type = Dungeon.corridor;
                                map[corridor2.x - 1, corridor2.y].type = Dungeon.corridor;
                            }
                        }
                    }
                }

            }

            //Cleaning up the map a bit. Removing empty slates. Took some time to figure out.
            int total = 1;
            int mx = map_size;
            // Rooms and corridors form one connected set, so occupied columns are contiguous and
            // this is a shift that puts the first occupied column at index 1. Column 0 stays
            // blank. The last column and row are never scanned.
            for (int X = 0; X < map_size - 1; X++)
            {
                bool columnempty = true;
                for (int Y = 0; Y < map_size - 1; Y++)
                {
                    if (map[X, Y].type != 0)
                    {
                        columnempty = false;
                        if (X < mx)
                        {
                            mx = X;
                        }
                    }
                }

                if (!columnempty)
                {
                    for (int Y = 0; Y < map_size - 1; Y++)
                    {
                        // Copy then reset relies on total staying below X, which holds while the
                        // first occupied column lies past column 1. Rooms start at the map centre.
                        map[total, Y] = map[X, Y];
                        map[X, Y] = new MapTile();
                    }
                    total++;
                }
            }
            total = 1;
            int my = map_size;
            for (int Y = 0; Y < map_size - 1; Y++)
            {
                bool rowempty = true;
                for (int X = 0; X < map_size - 1; X++)
                {
                    if (map[X, Y].type != 0)
                    {
                        rowempty = false;
                        if (Y < my)
                        {
                            my = Y;
                        }
                    }
                }

                if (!rowempty)
                {
                    for (int X = 0; X < map_size - 1; X++)
                    {
                        map[X, total] = map[X, Y];
                        map[X, Y] = new MapTile();
                    }
                    total++;
                }
            }
            //Makes the rooms be positioned correctly, this is because we've been removing the possible 0-tiles, so we have to move it a bit as well. FIXED.
            foreach (Room room in rooms)
            {
                // After shifting by mx rather than mx - 1, room coordinates are one less than the
                // map index, matching the x - 1, y - 1 offset in PaintMapTile.
                room.x -= mx;
                room.y -= my;
            }

            //Calculate map_size_x + y
            var sY = 0;
            // Counts occupied rows, which gives the height because the occupied rows are now
            // contiguous from index 1.
            for (int y = 0; y < map_size - 1; y++)
                for (int x = 0; x < map_size - 1; x++)
                {
                    if (map[x, y].type != 0)
                    {
                        sY++;
                        break;
                    }
                }

            var sX = 0;
            for (int x = 0; x < map_size - 1; x++)
                for (int y = 0; y < map_size - 1; y++)
                {
                    if (map[x, y].type != 0)
                    {
                        sX++;
                        break;
                    }
                }

            //Just cleaning the map and adding a small border at the bottom highest.
            sX += 4;
            sY += 4;

            // Example: 20 occupied columns give indices 0..23: blank column 0, occupied 1..20,
            // blank 21..23. The wall and corner passes use this border for x + 1 and y + 1.
            MapTile[,] map2 = new MapTile[sX, sY];

            for (int x = 0; x < sX; x++)
            {
                for (int y = 0; y < sY; y++)
                {
                    map2[x, y] = map[x, y];
                }
            }

            map = map2;
            map_size_x = sX;
            map_size_y = sY;

            //Create Initial Walls
            for (int x = 0; x < map_size_x - 1; x++)
            {
                for (int y = 0; y < map_size_y - 1; y++)
                {
                    // Only blank tiles become walls, and only next to room or corridor tiles.
                    // Later checks win, so the priority is 8, then 10, then 9, then 11.
                    if (map[x, y].type != 0)
                        continue;
                    //Right
                    if (map[x + 1, y].type == Dungeon.floor || map[x + 1, y].type == Dungeon.corridor)
                    {
                        map[x, y].type = 11;
                        map[x, y].room = map[x + 1, y].room;
                    }

                    if (x > 0)
                    {
                        //Left
                        if (map[x - 1, y].type == Dungeon.floor || map[x - 1, y].type == Dungeon.corridor)
                        {
                            map[x, y].type = 9;
                            map[x, y].room = map[x - 1, y].room;
                        }
                    }

                    //Down
                    if (map[x, y + 1].type == Dungeon.floor || map[x, y + 1].type == Dungeon.corridor)
                    {
                        map[x, y].type = 10;
                        map[x, y].room = map[x, y + 1].room;
                    }

                    if (y > 0)
                    {
                        //Up
                        if (map[x, y - 1].type == Dungeon.floor || map[x, y - 1].type == Dungeon.corridor)
                        {
                            map[x, y].type = 8;
                            map[x, y].room = map[x, y - 1].room;
                        }
                    }

                }
            }

            //Create Corners
            for (int x = 0; x < map_size_x - 1; x++)
            {
                for (int y = 0; y < map_size_y - 1; y++)
                {
                    // The tile itself is not tested, so a wall can become a corner. A neighbour
                    // already turned into a corner earlier in this pass no longer counts as a
                    // wall.
                    if (walls.Contains(map[x, y + 1].type) && walls.Contains(map[x + 1, y].type) && roomsandfloors.Contains(map[x + 1, y + 1].type))
                    {
                        map[x, y].type = 4;
                        map[x, y].room = map[x + 1, y + 1].room;
                    }

                    if (y > 0 && walls.Contains(map[x + 1, y].type) && walls.Contains(map[x, y - 1].type) && roomsandfloors.Contains(map[x + 1, y - 1].type))
                    {
                        map[x, y].type = 5;
                        map[x, y].room = map[x + 1, y - 1].room;
                    }

                    if (x > 0 && walls.Contains(map[x - 1, y].type) && walls.Contains(map[x, y + 1].type) && roomsandfloors.Contains(map[x - 1, y + 1].type))
                    {
                        map[x, y].type = 7;
                        map[x, y].room = map[x - 1, y + 1].room;
                    }

                    if (x > 0 && y > 0 && walls.Contains(map[x - 1, y].type) && walls.Contains(map[x, y - 1].type) && roomsandfloors.Contains(map[x - 1, y - 1].type))
                    {
                        map[x, y].type = 6;
                        map[x, y].room = map[x - 1, y - 1].room;
                    }

                }
            }

            goalRoom = rooms[rooms.Count - 1];
            if (goalRoom != null)
            {
                // Example: x 10 and w 5 give centre column 12.
                goalRoom.x = goalRoom.x + goalRoom.w / 2;
                goalRoom.y = goalRoom.y + goalRoom.h / 2;
            }
            startRoom = rooms[0];
            // With one room, startRoom is goalRoom and already moved to its centre.
            if (startRoom != goalRoom)
            {
                startRoom.x = startRoom.x + startRoom.w / 2;
                startRoom.y = startRoom.y + startRoom.h / 2;
            }

        }

        bool DoesCollide(Room room, int ignore) //Collision check.
        {

            int margin = 0; //Margin between rooms.

            for (int i = 0; i < rooms.Count; i++)
            {
                Room check = rooms[i];
                // Uses >= and <=, so rooms that touch edge to edge collide. Placed rooms keep at
                // least one empty row or column between them.
                if (room.x + room.w + margin >= check.x && room.x <= check.x + check.w + margin)
                {
                    if (room.y + room.h + margin >= check.y && room.y <= check.y + check.h + margin)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        float lineDistance(Room point1, Room point2)
        { //Unused
            int xs = 0;
            int ys = 0;

            xs = point2.x - point1.x;
            xs = xs * xs;

            ys = point2.y - point1.y;
            ys = ys * ys;

            return Mathf.Sqrt(xs + ys);
        }

        /// <summary>
        /// These strings must match the literals tested in Generate.
        /// </summary>
        static List<string> directions = new List<string> { "x", "y", "-y", "-x" };
    }
    #endregion
}
#endregion

[CreateAssetMenu(fileName = "DungeonBrushCfg", menuName = "MapSettings/DungeonBrushCfg", order = 0)]
public class DungeonBrushCfg : ScriptableObject
{
    [SerializeField]
    public TileBase m_wallTop;
    [SerializeField]
    public TileBase m_wall;
    [SerializeField]
    public TileBase m_wallBottom;
    [SerializeField]
    public TileBase m_floor;
}

public class DungeonBrush : IMapBrush
{
    public DungeonBrushCfg cfg;
    public Tilemap walls;
    public Tilemap foreground;
    public Tilemap floor;
    #region Initial dungeon surface by number
    //Initial dungeon original surface type by number
    public override void PaintMap(int[,] map)
    {
        // GetUpperBound returns the last index, so the loops run up to and including it.
        int maxX = map.GetUpperBound(0);
        int maxY = map.GetUpperBound(1);
        // Painting top to bottom lets each wall clear the face of the wall above. In a vertical
        // run, only the lowest cell keeps its wall tile and the rest show only the top tile.
        for (int y = maxY; y >= 0; --y)
        {
            for (int x = 0; x <= maxX; ++x)
            {
                if (map[x, y] == 0)
                {
                    PaintFloor(new Vector3Int(x, y, 0));
                }
                else
                {
                    PaintWall(new Vector3Int(x, y, 0), IsBottom(x, y, map));
                }
            }
        }
    }
    #endregion
    #region Initial dungeon surface by type

    //Initial dungeon original surface type by type
    public override void PaintMapTile(DungeonBuild.MapTile[,] map)
    {
        int maxX = map.GetUpperBound(0);
        int maxY = map.GetUpperBound(1);
        // Bottom to top: each wall clears the cell above before that cell is painted, so every
        // wall keeps its own face. The skipped last row and column are blank border.
        for (int y = 0; y < maxY; ++y)
        {
            for (int x = 0; x < maxX; ++x)
            {
                int type = map[x, y].type;
                if (DungeonBuild.Dungeon.roomsandfloors.Contains(type))
                {
                    // The -1 offset puts map index 1 on tile 0, matching room coordinates after
                    // Generate.
                    Vector3Int position = new Vector3Int(x - 1, y - 1, 0);
                    PaintFloor(position);
                }
                else if (type == 2 || DungeonBuild.Dungeon.corners.Contains(type) || DungeonBuild.Dungeon.walls.Contains(type))
                {
                    Vector3Int position = new Vector3Int(x - 1, y - 1, 0);
                    PaintWall(position, IsBottom(map[x, y]));
                }
            }
        }
    }
    #endregion
    #region Initial dungeon surface by MapTileList

    // Initial dungeon original surface type by Type
    private bool IsBottom(DungeonBuild.MapTile tile)
    {
        // Always false, so PaintMapTile never uses m_wallBottom.
        return false;
    }
    public override void PaintMapList(List<Vector3Int> tileList)
    {
        foreach (Vector3Int pos in tileList)
        {
            // z is a flag: 0 means floor, any other value means wall.
            if (pos.z == 0)
            {
                PaintFloor(pos);
            }
            else
            {
                PaintWall(pos, IsBottom(pos));
            }
        }
    }
    #endregion
    private void PaintFloor(Vector3Int pos)
    {
        // The floor layer is optional. walls and foreground are not checked.
        if (floor != null)
        {
            floor.SetTile(pos, cfg.m_floor);
        }
    }
    private void PaintWall(Vector3Int position,bool isBottom)
    {
        // Every wall puts its top tile on the foreground one cell above and clears any wall tile
        // there.
        foreground.SetTile(position + Vector3Int.up, cfg.m_wallTop);
        walls.SetTile(position + Vector3Int.up, null);
        TileBase wall = isBottom ? cfg.m_wallBottom : cfg.m_wall;
        walls.SetTile(position, wall);
    }
    private bool IsBottom(Vector3Int pos)
    {
        Vector3Int p = pos;
        p.z = 0;
        // z is reset to 0 to look up the floor painted from z 0 entries. A floor entry must appear
        // earlier in the list than the wall above it, or the wall is not treated as bottom. Without
        // the optional floor layer there is no floor below, so every wall is bottom.
        return floor == null || floor.GetTile(p + Vector3Int.down) == null;
    }
    #region initial dungeon original bg and outline
    private bool IsWall(int x, int y, int maxX, int maxY, int[,] map)
    {
        if (map[x, y] == 0) return true;
        if (x == 0 || x == maxX - 1 || y == 0 || y == maxY - 1)return true;
        return false;
    }
    #endregion
    #region initial dungeon original surface on bottom or not
    private bool IsBottom(int x, int y, int[,] map)
    {
        // Only row 0 reports true.
        if (y == 0) return true;
        return map[x, y-1] == 0 && false;
    }
    #region initial clear tiles
    public override void ClearAllTiles()
        {
            walls.ClearAllTiles();
            foreground.ClearAllTiles();
            if (floor != null)
                floor.ClearAllTiles();
        }
    #endregion
    #endregion
}
