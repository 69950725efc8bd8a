/*
 * Builds each kind of map from prefab parts, generates it, and compares its tilemaps, spawned
 * enemies and items against the grid or dungeon that produced it. Helpers reproduce the
 * generators' rules: the offset between map index and tile, the cell centre an enemy stands on,
 * the wall tile painted one row above, and the 3 by 3 neighbourhood of a spawn spot. Later tests
 * call the generators directly: cellular automata smoothing, the dungeon room and corridor layout,
 * and DungeonRoom.Spawn with recording spawnables. Any error or exception logged during a test
 * fails it through errors.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using DungeonBuild;
using UnityEngine;
using UnityEngine.Tilemaps;
using Xunit;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

// Each kind of map made from the example's prefabs (example/Maps.cs), then the rules they rest on.
public class MapTests : SceneTest
{
    /// <summary>
    /// Collects logged errors and exceptions; each map test ends by expecting it to be empty.
    /// </summary>
    readonly List<string> errors = new List<string>();

    /// <summary>
    /// Clears the player and game manager singletons, so a map built here only sees a player the
    /// test sets up itself through Player.
    /// </summary>
    public MapTests()
    {
        EngineLoop.Reset();
        MainPlayer.Instance = null;
        GameManager.Instance = null;
    }

    protected override void OnLog(string c, string s, LogType t) { if (t == LogType.Error || t == LogType.Exception) errors.Add(c); }

    static T Asset<T>() where T : ScriptableObject => ScriptableObject.CreateInstance<T>();
    // The status is initialised as MainManager does: the enemy's gun cools on its stay stream.
    static EnemyCfg Enemy() { var s = Asset<GameStatus>(); s.Init(); return Maps.Enemy("E", s, Asset<PositionGroupValue>(), null); }
    /// <summary>
    /// Maps are generated only on an instantiated copy, so the prefab stays ungenerated and can be
    /// built again.
    /// </summary>
    static MapManager Make(MapManager prefab) { var m = Object.Instantiate(prefab); m.GenerateMap(); return m; }
    static EnemyController[] Enemies(MapManager m) => m.GetComponentsInChildren<EnemyController>();
    static HashSet<Vector3> At(MapManager m) => Enemies(m).Select(e => e.transform.position).ToHashSet();
    /// <summary>
    /// An enemy on a marked cell stands at the cell's centre, e.g. cell (3, 4) gives (3.5, 4.5).
    /// </summary>
    static Vector3 Centre(Vector3Int c) => new Vector3(c.x + 0.5f, c.y + 0.5f, 0);
    static DungeonBrush Brush(MapManager m) => (DungeonBrush)m.brush;
    /// <summary>
    /// A wall is painted on the foreground one row above its cell, so a wall at cell (x, y) is
    /// found at tile y + 1.
    /// </summary>
    static bool Wall(MapManager m, int x, int y) => Brush(m).foreground.HasTile(new Vector3Int(x, y + 1, 0));
    static bool Floor(MapManager m, int x, int y) => Brush(m).floor.HasTile(new Vector3Int(x, y, 0));
    /// <summary>
    /// Half-open range: x from x0 to x1 - 1 and y from y0 to y1 - 1.
    /// </summary>
    static IEnumerable<(int, int)> Cells(int x0, int y0, int x1, int y1) =>
        Enumerable.Range(x0, x1 - x0).SelectMany(x => Enumerable.Range(y0, y1 - y0).Select(y => (x, y)));

    static PlayerConfigLevelList Levels(int n)
    {
        var l = Asset<PlayerConfigLevelList>();
        // n levels needing experience 1 to n, e.g. Levels(3) gives 1, 2 and 3.
        l.levels = Enumerable.Range(1, n).Select(i => new PlayerConfig { exp = i }).ToArray();
        return l;
    }

    static PlayerControl Player(int level)
    {
        var p = Maps.Part<PlayerControl>("Player");
        // Gives the player the given level on a 50-level list, then registers it as MainPlayer so
        // spawners can read its level.
        p.cfgCtrl = new PlayerConfigControl(Levels(50), level, 0);
        MainPlayer.Instance = p.gameObject.AddComponent<MainPlayer>();
        return MainPlayer.Instance.player = p;
    }

    static FoodCfg Food()
    {
        var i = Maps.Part<ItemOnMap>("Food");
        // The item pool is shared by every scene of the run, so its prefab is picked up as the scene's is.
        i.gameObject.AddComponent<BoxCollider2D>().isTrigger = true;
        i.spRenderer = i.gameObject.AddComponent<SpriteRenderer>();
        var f = Asset<FoodCfg>();
        f.icon = Maps.Blank(32, 32);
        f.itemOnMapPrefab = EngineLoop.MakePrefab(i);
        f.minSpawnCount = 1;
        f.maxSpawnCount = 3;
        f.InitPool();
        return f;
    }

    // The map index of a thing spawned at (x - 0.5, y - 0.5) * scaling.
    static (int, int) Index(Vector3 p, float s = 1) => (Mathf.RoundToInt((p.x + 0.5f) / s), Mathf.RoundToInt((p.y + 0.5f) / s));

    // A spawn spot: on the 4 by 3 scan, room floor outside the start and goal rooms, no corridor among the 8
    // neighbours; by a wall when asked (odd k are the 4 sides).
    static void AssertFreeSpot(Dungeon d, int x, int y, bool byWall)
    {
        // k runs across the 3 by 3 block: k % 3 - 1 is the x offset and k / 3 - 1 the y offset. k
        // 4 is the spot itself, and k 1 is the cell below it.
        var near = Enumerable.Range(0, 9).Select(k => d.map[x + k % 3 - 1, y + k / 3 - 1].type).ToList();
        Assert.True(x % 4 == 0 && y % 3 == 0 && d.map[x, y].type == Dungeon.floor && !near.Contains(Dungeon.corridor));
        Assert.True(d.map[x, y].room != d.startRoom && d.map[x, y].room != d.goalRoom);
        if (byWall) Assert.Contains(near.Where((t, k) => k % 2 == 1), Dungeon.walls.Contains);
    }

    [Fact]
    public void DungeonOfRoomsIsPaintedEnteredAndPopulated()
    {
        var food = Food();
        var enemy = Enemy();
        var box = Maps.Box(food);
        // Seed 2 fixes the layout and the spawn counts checked below.
        Random.InitState(2);
        var map = Make(Maps.DungeonMap(enemy, box, food));
        // The dungeon is a private field of the room config, read by reflection so its grid can be
        // compared with the painted tiles.
        var d = (Dungeon)typeof(DungeonRoom).GetField("_dungeon", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(map.cfg);
        foreach (var (x, y) in Cells(0, 0, d.map_size_x - 1, d.map_size_y - 1))
        {
            int t = d.map[x, y].type;
            // Map index is one more than the tile: types 1 and 3 paint floor at (x-1, y-1), and
            // type 4 and above paint wall with no floor.
            if (t == 1 || t == 3) Assert.True(Floor(map, x - 1, y - 1));
            else if (t >= 4) Assert.True(Wall(map, x - 1, y - 1) && !Floor(map, x - 1, y - 1));
        }

        var born = new Vector3(d.startRoom.x, d.startRoom.y, 0);
        Assert.Equal(born, map.bornPt.position);
        Player(0);
        // Entering the map puts the player on its born point at the start room's centre, which is
        // floor and also holds the Start marker.
        Asset<MapDispatch>().EnterMap(map, Vector3.zero);
        Assert.Equal(born, MainPlayer.Instance.transform.position);
        Assert.True(Floor(map, (int)born.x, (int)born.y));
        Assert.Equal(born, map.transform.Find("Start(Clone)").position);
        Assert.Equal(new Vector3(d.goalRoom.x, d.goalRoom.y, 0), map.transform.Find("Exit(Clone)").position);

        var doors = map.transform.Cast<Transform>().Where(t => t.name == "Door(Clone)").ToList();
        Assert.NotEmpty(doors);
        foreach (var door in doors)
        {
            var (x, y) = Index(door.position);
            Assert.Equal(Dungeon.corridor, d.map[x, y].type);
            // A door's side is where the room floor (type 1) touches it. The rotation is -90 ×
            // (side - 1): floor at x + 1 gives side 4, -270, which equals 90. IEEERemainder
            // accepts any equal angle.
            int side = d.map[x + 1, y].type == 1 ? 4 : d.map[x - 1, y].type == 1 ? 2 : d.map[x, y + 1].type == 1 ? 3 : 1;
            Assert.True(Math.Abs(Math.IEEERemainder(-90 * (side - 1) - door.eulerAngles.z, 360)) < 0.01);
        }

        // Door cells start the used set, so no enemy, box or item may share a cell with a door or
        // with each other.
        var spots = new HashSet<(int, int)>(doors.Select(t => Index(t.position)));
        var all = Enemies(map);
        Assert.InRange(all.Count(e => e.cfg == enemy), 3, 4);
        Assert.InRange(all.Count(e => e.cfg == box), 2, 3);
        // Items are shifted down one unit to undo their rise above the spawn point.
        var items = map.GetComponentsInChildren<ItemOnMap>().Select(i => i.transform.position + Vector3.down).ToList();
        Assert.InRange(items.Count, 1, 2);
        foreach (var (x, y) in all.Select(e => e.transform.position).Concat(items).Select(p => Index(p)))
        {
            AssertFreeSpot(d, x, y, false);
            Assert.True(spots.Add((x, y)));
        }
        Assert.Empty(errors);
    }

    [Fact]
    public void MooreAndVonNeumannCavesPaintTheirSmoothedGridWithWallBorders()
    {
        var local = Asset<LocalPlayerValue>();
        local.prop.Value = Player(0);
        foreach (var map in new[] { Make(Maps.MooreCave(Enemy(), Levels(50), local)), Make(Maps.VNCave(Enemy(), Levels(50))) })
        {
            Assert.True(map.cfg.edgesAreWalls);
            int w = map.width, h = map.height;
            // Regenerating with the map's own seed reproduces the grid it painted: 0 is floor and
            // anything else is wall.
            var g = map.cfg.GenerateMap(w, h, map.seed);
            Assert.Contains(0, g.Cast<int>());
            foreach (var (x, y) in Cells(0, 0, w - 1, h - 1))
            {
                Assert.True(g[x, y] == 0 ? Floor(map, x, y) : Wall(map, x, y) && !Floor(map, x, y));
                // Index 0 and index w - 2 or h - 2 form the wall border. The last index lies
                // outside the Cells range.
                if (x == 0 || y == 0 || x == w - 2 || y == h - 2) Assert.Equal(1, g[x, y]);
            }
            // TileRows gives one text row per map row, each map-width long, with the first row all
            // '#'.
            var rows = Maps.TileRows(map).TrimEnd('\n').Split('\n');
            Assert.Equal(h, rows.Length);
            Assert.All(rows, r => Assert.Equal(w, r.Length));
            Assert.Equal(new string('#', w), rows[0]);
        }
    }

    [Fact]
    public void TunnelIsCarvedRowByRowWithinTheMap()
    {
        Random.InitState(5);
        var map = Make(Maps.Tunnel());
        // Each row's floor cells form one run. Its count minus one equals its span, and it is at
        // most 2 × maxPathWidth + 1 wide.
        int ub = map.width - 1, max = map.cfg.maxPathWidth;
        var runs = new List<(int, int)>();
        for (int y = 0; y < map.height - 1; y++)
        {
            var cells = Enumerable.Range(0, ub).Where(x => Floor(map, x, y)).ToList();
            Assert.All(Enumerable.Range(0, ub), x => Assert.NotEqual(Wall(map, x, y), Floor(map, x, y)));
            Assert.NotEmpty(cells);
            Assert.Equal(cells.Count - 1, cells.Last() - cells.First());
            Assert.InRange(cells.Count, 1, 2 * max + 1);
            runs.Add((cells.First(), cells.Last()));
            // The first three rows hold the centred run of width 3: for width 30, ub is 29 and the
            // run spans 13 to 15. After that a run only changes on rows divisible by 3, and at
            // least one row differs from row 1.
            if (y < 3) Assert.Equal((ub / 2 - 1, ub / 2 + 1), runs[y]);
            else if (y % 3 != 0) Assert.Equal(runs[y - y % 3], runs[y]);
        }
        Assert.Contains(runs, r => r != runs[1]);
    }

    [Fact]
    public void TunnelOfOneSeedIsOneMap()
    {
        // The same seed must give the same grid, and another seed a different one.
        var cfg = Maps.Tunnel().cfg;
        var a = cfg.GenerateMap(30, 40, 3).Cast<int>().ToList();
        Assert.Equal(a, cfg.GenerateMap(30, 40, 3).Cast<int>());
        Assert.NotEqual(a, cfg.GenerateMap(30, 40, 4).Cast<int>());
    }

    [Fact]
    public void EnemiesStandOnMarkedCellsBySpawnerRules()
    {
        // EnemySpawn: level list of 50, so the live level 49 spawns on every cell and level 0 on about one in ten.
        var local = Asset<LocalPlayerValue>();
        local.prop.Value = Player(49);
        var enemy = Enemy();
        var moore = Maps.MooreCave(enemy, Levels(50), local);
        var marked = moore.GetComponent<GridInformation>().GetAllPositions(SwarmSpawner.k_SwarmDifficultyProperty);
        Assert.Equal(8, marked.Length);
        var map = Make(moore);
        // Each marked cell gets one enemy at its centre, parented directly to the map.
        Assert.Equal(marked.Select(Centre).ToHashSet(), At(map));
        Assert.Equal(8, Enemies(map).Length);
        Assert.All(Enemies(map), e => Assert.Same(map.transform, e.transform.parent));
        local.prop.Value.cfgCtrl.playerLevel.Value = 0;
        Assert.True(Enemies(Make(moore)).Length < 8);

        // SwarmSpawner: one enemy a cell below 15 cells; from 15 on each cell rolls against the saved level.
        var vn = Maps.VNCave(enemy, Levels(50));
        map = Make(vn);
        marked = map.GetComponent<GridInformation>().GetAllPositions(SwarmSpawner.k_SwarmDifficultyProperty);
        Assert.Equal(marked.Select(Centre).ToHashSet(), At(map));
        // Loads a DataStore so its saved level can be set for the swarm roll.
        DataStore.LoadFromJSONorDefault(Asset<DataStore>());
        foreach (var level in new[] { 0, 49 })
        {
            DataStore.Instance.level = level;
            map = Object.Instantiate(vn);
            // The 14 extra marked cells make 20 in all, past the 15-cell threshold. At level 49
            // all 20 spawn, while at level 0 some rolls fail.
            for (int i = 0; i < 14; i++) map.GetComponent<GridInformation>().SetPositionProperty(new Vector3Int(i, 0, 0), SwarmSpawner.k_SwarmDifficultyProperty, 1);
            map.GenerateMap();
            Assert.True(level == 0 ? Enemies(map).Length < 20 : Enemies(map).Length == 20);
        }

        // EnemySpawnPt: its enemy at its own position.
        map = Make(Maps.SpawnPtMap(enemy));
        var pt = map.GetComponentInChildren<EnemySpawnPt>().transform.position;
        Assert.Equal(pt, Assert.Single(Enemies(map)).transform.position);
        Assert.True(Floor(map, (int)pt.x, (int)pt.y));
        Assert.Empty(errors);
    }

    class Rec : SpawnableBase
    {
        public List<Vector3> at = new List<Vector3>();
        public override void PutOnMap(Vector3 pos, Transform parent, MapManager map) => at.Add(pos);
    }

    /// <summary>
    /// Builds a recorder with a spawn count range, a room to spawn in (0 for any), an option to
    /// stand by a wall, and a room to avoid (-1 for none).
    /// </summary>
    static Rec R(int min, int max, int room = 0, bool byWall = false, int avoid = -1)
    {
        var r = Asset<Rec>();
        r.minSpawnCount = min; r.maxSpawnCount = max; r.spawnRoom = room; r.spawnByWall = byWall; r.avoidRoom = avoid;
        return r;
    }

    [Fact]
    public void CellularAutomataSmoothingRules()
    {
        // Von Neumann: 4 walls around make a wall, exactly 2 keep the cell; index 0 and the last index are
        // never read as neighbours, and with edgesAreWalls a missing side counts as a wall.
        var g = new int[5, 5];
        for (int x = 0; x < 5; x++) for (int y = 0; y < 5; y++) g[x, y] = 1;
        g[2, 2] = 0;
        // A lone floor cell with four walls around it becomes wall.
        Assert.All(CelluarAutomataVN.SmoothVNCellularAutomata(g, false, 1).Cast<int>(), c => Assert.Equal(1, c));
        foreach (var v in new[] { 0, 1 })
        {
            g = new int[5, 5];
            g[2, 1] = g[1, 2] = 1;
            g[1, 1] = v;
            // Cell (1, 1) has exactly two walls among its read neighbours, (2, 1) and (1, 2), so
            // it keeps its value v. Its index-0 sides are not read.
            Assert.Equal(v, CelluarAutomataVN.SmoothVNCellularAutomata(g, false, 1)[1, 1]);
        }
        g = new int[6, 6];
        g[2, 1] = 1;
        // With edgesAreWalls the unread sides count as walls, so (1, 1) becomes wall. The last
        // index, (5, 3), is left as floor.
        g = CelluarAutomataVN.SmoothVNCellularAutomata(g, true, 1);
        Assert.Equal(1, g[1, 1]);
        Assert.True(g[0, 3] == 1 && g[4, 3] == 1 && g[3, 4] == 1 && g[5, 3] == 0);

        // Moore: over 4 of 8 walls make a wall, under 4 floor; cells past the scanned range add nothing, so
        // an all-wall grid loses its corner; the last column and row keep their values.
        var m = Asset<CelluarAutomataMoore>();
        m.smoothAmount = 2;
        m.edgesAreWalls = false;
        m.fillAmount = 1;
        // Fill 1 with no edge walls starts all wall. Corner (0, 0) has only three scanned
        // neighbours, under 4, so it turns to floor, while (7, 0) in the last column keeps its
        // wall.
        g = m.GenerateMap(8, 6, 1);
        Assert.Equal(0, g[0, 0]);
        Assert.True(g[0, 2] == 1 && g[3, 3] == 1 && g[7, 0] == 1 && g[0, 5] == 1);
        m.fillAmount = 0;
        m.edgesAreWalls = true;
        // Fill 0 with edge walls starts all floor. The smoothing then builds the border walls and
        // the cells next to them, and leaves the inside, such as (3, 2), as floor.
        g = m.GenerateMap(8, 6, 1);
        Assert.True(g[0, 3] == 1 && g[6, 3] == 1 && g[3, 4] == 1 && g[1, 1] == 1 && g[3, 2] == 0);
    }

    [Fact]
    public void DungeonGenerateLaysSizedRoomsJoinedByStraightCorridors()
    {
        Random.InitState(9);
        var d = new Dungeon { min_size = 4, max_size = 8, maximumRoomCount = 7, roomMargin = 3 };
        d.Generate();
        // Back from the start and goal centres to their corners; map index = room coordinate + 1.
        var rect = d.rooms.ToDictionary(r => r, r => r == d.startRoom || r == d.goalRoom ? (r.x - r.w / 2 + 1, r.y - r.h / 2 + 1) : (r.x + 1, r.y + 1));
        Assert.True(d.startRoom.w + d.startRoom.h + d.goalRoom.w + d.goalRoom.h == 16);
        foreach (var r in d.rooms)
        {
            var (x0, y0) = rect[r];
            // Widths stay between 4 and 7, below max_size 8.
            Assert.InRange(r.w, 4, 7);
            Assert.All(Cells(x0, y0, x0 + r.w, y0 + r.h), c => Assert.Same(r, d.map[c.Item1, c.Item2].room));
            foreach (var o in d.rooms.Where(o => o != r))
                Assert.True(x0 + r.w < rect[o].Item1 || rect[o].Item1 + o.w < x0 || y0 + r.h < rect[o].Item2 || rect[o].Item2 + o.h < y0);
            // The first room is where the layout starts and has no connection to check.
            if (r == d.rooms[0]) continue;
            // Corridor: from the room centres, aligned on the smaller room's centre line, all room or corridor.
            var c = r.connectedTo;
            int ax = rect[r].Item1 + r.w / 2, ay = rect[r].Item2 + r.h / 2, bx = rect[c].Item1 + c.w / 2, by = rect[c].Item2 + c.h / 2;
            // The corridor runs along the axis where the centres are farther apart, on the centre
            // line of the shorter room, which the other centre moves onto. The cells between must
            // all be room or corridor.
            if (Math.Abs(ax - bx) > Math.Abs(ay - by)) { if (r.h > c.h) ay = by; else by = ay; }
            else if (r.w > c.w) ax = bx; else bx = ax;
            Assert.True(ax == bx || ay == by);
            Assert.All(Cells(Math.Min(ax, bx), Math.Min(ay, by), Math.Max(ax, bx) + 1, Math.Max(ay, by) + 1), c => Assert.Contains(d.map[c.Item1, c.Item2].type, Dungeon.roomsandfloors));
        }
        // Wall codes by side: 8 floor at y-1, 9 at x-1, 10 at y+1, 11 at x+1.
        foreach (var (x, y) in Cells(1, 1, d.map_size_x - 1, d.map_size_y - 1).Where(c => d.map[c.Item1, c.Item2].type >= 8))
            Assert.Contains(new[] { d.map[x, y - 1], d.map[x - 1, y], d.map[x, y + 1], d.map[x + 1, y] }[d.map[x, y].type - 8].type, Dungeon.roomsandfloors);
    }

    [Fact]
    public void DungeonGenerateKeepsItsRoomsOnTheMapAndBranchesFromTheFirstRoomOnceEveryRoomIsADeadEnd()
    {
        // With the lobby's sizes and a margin under 2, seed 2869 walks its rooms a gap of 4 apart in one line.
        Random.InitState(2869);
        // A margin of 1 packs the lobby's five rooms in a line, and all of them still fit on the
        // map.
        var lobby = new Dungeon { min_size = 4, max_size = 8, maximumRoomCount = 5, roomMargin = 1 };
        lobby.Generate();
        Assert.Equal(5, lobby.rooms.Count);
        // With seed 140 every placed room turns a dead end; the walk back stops at the first room.
        Random.InitState(140);
        var d = new Dungeon { min_size = 4, max_size = 12, maximumRoomCount = 10, roomMargin = 2 };
        d.Generate();
        Assert.Equal(10, d.rooms.Count);
        // The walk back from a dead end stops at the first room, which is itself marked a dead
        // end.
        Assert.True(d.rooms[0].dead_end);
    }

    [Fact]
    public void DungeonSpawnPicksFreeSpotsByRoomWallAndCount()
    {
        Random.InitState(8);
        var d = new Dungeon { min_size = 5, max_size = 9, maximumRoomCount = 6, roomMargin = 2 };
        d.Generate();
        // A tunnel instance serves only as the parent and born point holder for the spawns.
        var map = Object.Instantiate(Maps.Tunnel());
        var cfg = Asset<DungeonRoom>();
        cfg.maximumRoomCount = 6;
        cfg.tileScaling = 2;
        int room = d.rooms[2].room_id;
        Rec any = R(3, 4), byWall = R(2, 3, byWall: true), inRoom = R(1, 2, room), avoid = R(2, 3, avoid: room), tooFar = R(1, 2, 99), rest = R(500, 501);
        cfg.spawnOptions.enemys = new SpawnableBase[] { any, byWall };
        cfg.spawnBoxOptions.boxes = new SpawnableBase[] { inRoom, avoid };
        cfg.spawnObjOptions.objs = new SpawnableBase[] { tooFar, rest };
        cfg.Spawn(d, map.transform, map);

        // tileScaling 2 doubles room coordinates, so the born point is the start room's centre
        // times 2.
        Assert.Equal(new Vector3(d.startRoom.x * 2, d.startRoom.y * 2, 0), map.bornPt.position);
        // Each recorder is expected to receive the lower end of its count range.
        Assert.Equal(3, any.at.Count);
        Assert.Equal(2, byWall.at.Count);
        Assert.Single(inRoom.at);
        // Room 99 does not exist, so its spawn room is reset to 0, meaning any room.
        Assert.Equal(0, tooFar.spawnRoom);
        var used = new HashSet<(int, int)>();
        foreach (var r in new[] { any, byWall, inRoom, avoid, tooFar, rest })
            foreach (var p in r.at)
            {
                // Positions are scaled by 2, e.g. x index 5 sits at 9, and (9 + 0.5) / 2 = 4.75
                // rounds back to 5.
                var (x, y) = Index(p, 2);
                AssertFreeSpot(d, x, y, r == byWall);
                Assert.True(used.Add((x, y)));
                if (r == inRoom) Assert.Equal(room, d.map[x, y].room.room_id);
                if (r == avoid) Assert.NotEqual(room, d.map[x, y].room.room_id);
            }
        // A count of 500 cannot fit, so placement stops when free spots run out, leaving between 1
        // and 499.
        Assert.InRange(rest.at.Count, 1, 499);
    }
}
