/*
 * Builds a room-and-corridor dungeon from the room settings and then fills it with content.
 * GenerateMapTile must run before PutOn, because it creates and regenerates the cached _dungeon
 * that PutOn passes to Spawn. Spawn places the start, the exit and an optional ad door, then
 * samples a sparse grid of floor and corridor cells into a list of candidate locations. It
 * shuffles that list and spends it in order: doors first, then enemies, boxes and objects. Each
 * placement marks its location as used, so later passes skip it.
 */
using System.Collections.Generic;
using DungeonBuild;
using UnityEngine;

[CreateAssetMenu(fileName = "DungeonRoom", menuName = "MapSettings/DungeonRoom", order = 0)]
public class DungeonRoom : MapSettings
{
    /// <summary>
    /// Null until GenerateMapTile runs; it is created once there, regenerated on every call and
    /// then read by PutOn.
    /// </summary>
    private Dungeon _dungeon;

    /// <summary>
    /// The seed is not used here; only width and height reach the array.
    /// </summary>
    public override int[,] GenerateMap(int width, int height, float seed)
    {
       return MapFunctions.GenerateArray(width, height, true);
      
        
    }

    /// <summary>
    /// Transform and seed are unused. The layout comes from Dungeon.Generate, which is called only
    /// after the four room settings are copied in, so changed settings take effect on the next
    /// call.
    /// </summary>
    public override MapTile[,] GenerateMapTile(Transform transform, float seed)
    {
        if (_dungeon == null)
        {
            _dungeon = new Dungeon();
        }

        _dungeon.min_size = minRoomSize;
        _dungeon.max_size = maxRoomSize;
        _dungeon.maximumRoomCount = maximumRoomCount;
        _dungeon.roomMargin = roomMargin;
        _dungeon.Generate();

        return _dungeon.map;

        
    }

    /// <summary>
    /// Needs a prior GenerateMapTile call; otherwise _dungeon is still null.
    /// </summary>
    public override void PutOn(MapManager map)
    {
        Spawn(_dungeon, map.transform, map);
    }

    public void Spawn(Dungeon dungeon, Transform transform, MapManager mapManager)
    {
        // Room grid coordinates are scaled to world units: with tileScaling 2, a start room at (5,
        // 8) gives (10, 16, 0). The point is also copied to mapManager.bornPt.
        var bornPt = new Vector3(dungeon.startRoom.x * tileScaling,
            dungeon.startRoom.y * tileScaling, 0);
        mapManager.bornPt.position = bornPt;
        if (startPrefab != null)
        {
            GameObject start =
                Instantiate(startPrefab,
                 bornPt, Quaternion.identity);
            start.transform.parent = transform;
        }

        if (exitPrefab != null)
        {
            GameObject exit =
                Instantiate(exitPrefab,
                    new Vector3(dungeon.goalRoom.x * tileScaling,
                        dungeon.goalRoom.y * tileScaling, 0), Quaternion.identity);
            exit.transform.parent = transform;
        }

        // The ad door appears only when the ads singleton exists and a replay-level ad is ready.
        if (adDoorPrefab != null && AdsManager.Instance!=null && AdsManager.Instance.IsReady(AdsType.replayLevel))
        {
            // Takes the room at index maximumRoomCount / 2 and uses its centre. For example, room
            // x 10 and w 6 give adX 13.
            Room room = dungeon.rooms[dungeon.maximumRoomCount / 2];
            int adX = room.x +  room.w /2;
            int adY = room.y + room.h / 2;
            GameObject ad =
                Instantiate(adDoorPrefab,
                    new Vector3(adX * tileScaling,
                        adY * tileScaling, 0), Quaternion.identity);
            ad.transform.parent = transform;
            // Rewrites the 5 by 5 block around the ad door, clipped to the map, so the scan below
            // reads noSpawnFloor there instead of the original floor or corridor type.
            ClearDoorAround(dungeon, adX,  adY);
        }
        // Spawn list
        List<SpawnList> spawnedObjectLocations = new List<SpawnList>();
        // Samples every 4th column and every 3rd row rather than every cell, which keeps candidate
        // locations spread apart.
        for (int x = 0; x < dungeon.map_size_x; x += 4)
        {
            for (int y = 0; y < dungeon.map_size_y; y += 3)
            {
                //======  Spawn enemy ======
                if (dungeon.map[x, y].type == Dungeon.floor &&
                    !Dungeon.walls.Contains(dungeon.map[x, y - 1].type))
                {
                    //don't spawn in the start or goal room unless there are only a few rooms
                    if ((dungeon.startRoom != dungeon.map[x, y].room && 
                         dungeon.goalRoom != dungeon.map[x, y].room) ||
                        maximumRoomCount <= 3)
                    {
                        //add the location to a list, every floor type that is 
                        //not a wall type beside it(ones with * after the floor)
                        SpawnList floorList = new SpawnList();
                        // A floor cell is added only if the cell at y - 1 is not a wall. It must
                        // also lie outside the start and goal rooms, unless the room limit is 3 or
                        // less.
                        floorList.x = x;
                        floorList.y = y;
                        //it is saying walls has floor beside it
                        if (Dungeon.walls.Contains(dungeon.map[x + 1, y].type) ||
                            Dungeon.walls.Contains(dungeon.map[x - 1, y].type) ||
                            Dungeon.walls.Contains(dungeon.map[x, y + 1].type) ||
                            Dungeon.walls.Contains(dungeon.map[x, y - 1].type))
                        {
                            // Set when any of the four orthogonal neighbours has a wall type;
                            // spawnables with spawnByWall only use such locations.
                            floorList.byWall = true;
                        }

                        //seeing if the spanwer has corridor beside it
                        if (dungeon.map[x + 1, y].type == Dungeon.corridor
                            || dungeon.map[x - 1, y].type == Dungeon.corridor
                            || dungeon.map[x, y + 1].type == Dungeon.corridor
                            || dungeon.map[x, y - 1].type == Dungeon.corridor)
                        {
                            // byCorridor looks at all eight neighbours across this check and the
                            // diagonal one below. Any location flagged this way is never used by
                            // the spawnable passes.
                            floorList.byCorridor = true;
                        }

                        if (dungeon.map[x + 1, y + 1].type == Dungeon.corridor
                            || dungeon.map[x - 1, y - 1].type == Dungeon.corridor
                            || dungeon.map[x - 1, y + 1].type == Dungeon.corridor
                            || dungeon.map[x + 1, y - 1].type == Dungeon.corridor)
                        {
                            floorList.byCorridor = true;
                        }

                        //copy the room into the spawn list
                        floorList.room = dungeon.map[x, y].room;
                        //save it to spawn list, with all the location variable change
                        spawnedObjectLocations.Add(floorList);
                    }
                }

                //====== Spawn Doors ======
                //Check if it is door and no wall above
                else if (dungeon.map[x, y].type == Dungeon.corridor &&
                         !Dungeon.walls.Contains(dungeon.map[x, y - 1].type))
                {
                    // A corridor cell becomes a door location only if one of its four neighbours
                    // is floor. The checks run right, left, y + 1, then y - 1, and the first match
                    // wins. That match sets asDoor to 4, 2, 3 or 1 and takes its room from that
                    // floor cell. Corridor cells with no floor neighbour are not added.
                    SpawnList doorList = new SpawnList();
                    doorList.x = x;
                    doorList.y = y;
                    //format = direction of a door
                    // 1-2  
                    //        corridor
                    // 3-4  
                    if (dungeon.map[x + 1, y].type == Dungeon.floor)
                    {
                        // Flagging doors as byCorridor also keeps every spawnable pass off them.
                        doorList.byCorridor = true;
                        doorList.asDoor = 4;
                        doorList.room = dungeon.map[x + 1, y].room;
                        spawnedObjectLocations.Add(doorList);
                    }
                    else if (dungeon.map[x - 1, y].type == Dungeon.floor)
                    {
                        doorList.byCorridor = true;
                        doorList.asDoor = 2;
                        doorList.room = dungeon.map[x - 1, y].room;
                        spawnedObjectLocations.Add(doorList);
                    }
                    else if (dungeon.map[x, y + 1].type == Dungeon.floor)
                    {
                        doorList.byCorridor = true;
                        doorList.asDoor = 3;
                        doorList.room = dungeon.map[x, y + 1].room;
                        spawnedObjectLocations.Add(doorList);
                    }
                    else if (dungeon.map[x, y - 1].type == Dungeon.floor)
                    {
                        doorList.byCorridor = true;
                        doorList.asDoor = 1;
                        doorList.room = dungeon.map[x, y - 1].room;
                        spawnedObjectLocations.Add(doorList);
                    }
                }
            }
        }

        Debug.Log("spawnedobjectlocations " + spawnedObjectLocations.Count);

        // Fisher-Yates shuffle. Random.Range(int, int) excludes its upper bound, so index i swaps
        // with a random index from i to the last, possibly itself. Because of this, the
        // first-match search in Spawn lands on random locations.
        for (int i = 0; i < spawnedObjectLocations.Count; i++)
        {
            SpawnList temp = spawnedObjectLocations[i];
            int randomIndex = Random.Range(i, spawnedObjectLocations.Count);
            spawnedObjectLocations[i] = spawnedObjectLocations[randomIndex];
            spawnedObjectLocations[randomIndex] = temp;
        }

        // Order matters: doors claim their locations first, then enemies, boxes and objects each
        // take from what is left. Enemies go under the given transform; boxes and objects go under
        // its StaticObjs child.
        SpawnDoor(spawnedObjectLocations, transform, mapManager);
        Spawn(spawnedObjectLocations, transform, mapManager, spawnOptions.enemys);
        Transform staticObjs = transform.Find("StaticObjs");
        Spawn(spawnedObjectLocations, staticObjs, mapManager, spawnBoxOptions.boxes);
        Spawn(spawnedObjectLocations, staticObjs, mapManager, spawnObjOptions.objs);
    }

    /// <summary>
    /// Clears a 5 by 5 square centred on (x, y), skipping cells outside the map bounds.
    /// </summary>
    void ClearDoorAround(Dungeon dungeon, int x, int y)
    {
        for(int i = x -2; i <= x + 2; i++)
        {
            for(int j = y - 2; j <= y + 2; j ++)
            {
                if(i >= 0 && j >= 0 &&
                   i < dungeon.map_size_x &&
                   j < dungeon.map_size_y)
                {
                    dungeon.map[i, j].type = Dungeon.noSpawnFloor;
                }
            }
        }
    }

    void SpawnDoor(List<SpawnList> spawnedObjectLocations, 
        Transform transform, MapManager mapManager)
    {
        // Without a door prefab no doors are placed, but door locations stay flagged byCorridor
        // and remain unused.
        if (doorPrefab)
        {
            //Spawning doors
            for (int i = 0; i < spawnedObjectLocations.Count; i++)
            {
                //go through all locations of spawn and see if the door contains 
                //something to pass to it
                if (spawnedObjectLocations[i].asDoor > 0)
                {
                    SpawnList list = spawnedObjectLocations[i];
                    GameObject door =
                        Instantiate(doorPrefab,
                            new Vector3(
                                list.x * tileScaling - 0.5f, 
                                list.y * tileScaling - 0.5f, 0), Quaternion.identity);
                        // Rotates -90 degrees per step above 1: asDoor 1 gives 0, 2 gives -90, 3
                        // gives -180 and 4 gives -270.
                        door.transform.Rotate(Vector3.forward *
                                              (-90 * (spawnedObjectLocations[i].asDoor - 1)));
                    door.transform.parent = transform;
                    // Records the door so no later pass reuses this location.
                    spawnedObjectLocations[i].spawnedObject = door;
                }
            }
        }
    }

    void Spawn(List<SpawnList> spawnedObjectLocations, Transform transform,
        MapManager mapManager, SpawnableBase[] spawnList)
    {
        int spawnCount = 0;
        foreach (SpawnableBase spawn in spawnList)
        {
            // The integer Range excludes maxSpawnCount, so min 2 and max 5 yield 2, 3 or 4.
            spawnCount = Random.Range(spawn.minSpawnCount, spawn.maxSpawnCount);
            // Each pass either places one item or, when no location qualifies, still spends one
            // count. The loop therefore ends after at most spawnCount passes.
            while (spawnCount > 0)
            {
                bool spawnedItem = false;
                for (int i = 0; i < spawnedObjectLocations.Count; i++)
                {
                    bool shouldSpawn = false;

                    // A location qualifies only if it holds nothing yet, has no corridor neighbour
                    // and is not in the spawnable's avoidRoom.
                    if (!spawnedObjectLocations[i].spawnedObject
                        && !spawnedObjectLocations[i].byCorridor
                        && spawnedObjectLocations[i].room.room_id != spawn.avoidRoom)

                    {
                        // An out-of-range spawnRoom is overwritten with 0 on the spawnable itself,
                        // so it reads 0 on every later call too.
                        if (spawn.spawnRoom > maximumRoomCount)
                        {
                            spawn.spawnRoom = 0;
                        }

                        //It spawn random room
                        if (spawn.spawnRoom == 0)
                        {
                            // spawnRoom 0 accepts any room; any other value must equal the
                            // location's room_id. In both cases spawnByWall further limits the
                            // choice to byWall locations.
                            if (spawn.spawnByWall)
                            {
                                if (spawnedObjectLocations[i].byWall)
                                {
                                    shouldSpawn = true;
                                }
                            }
                            else
                            {
                                shouldSpawn = true;
                            }
                        }
                        else
                        {
                            if (spawnedObjectLocations[i].room.room_id == spawn.spawnRoom)
                            {
                                if (spawn.spawnByWall)
                                {
                                    if (spawnedObjectLocations[i].byWall)
                                    {
                                        shouldSpawn = true;
                                    }
                                }
                                else
                                {
                                    shouldSpawn = true;
                                }
                            }
                        }
                    }

                    if (shouldSpawn)
                    {
                        SpawnList list = spawnedObjectLocations[i];
                        // Uses the same half-unit offset as the doors.
                        Vector3 pos = new Vector3(list.x * tileScaling - 0.5f, list.y * tileScaling - 0.5f, 0);
                        spawn.PutOnMap(pos, transform, mapManager);

                        // Marks the location as used. The break then restarts the search from the
                        // front of the shuffled list for the next item.
                        spawnedObjectLocations[i].spawnedObject = true;
                        spawnCount -= 1;
                        spawnedItem = true;
                        break;
                    }
                }

                if (!spawnedItem)
                {
                    spawnCount -= 1;
                }
            }
        }
    }
}
