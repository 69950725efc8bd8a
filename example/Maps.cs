using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.Tilemaps;

/// <summary>
/// The map prefabs of the example's level, one per generator, and the enemy prefabs they spawn.
/// Each prefab is built under an inactive holder, so no message runs before it is instantiated.
/// </summary>
public static class Maps
{
    public static MapManager[] Build(GameStatus status, PositionGroupValue playerGrp, PlayerConfigLevelList levels,
        LocalPlayerValue localPlayer, ItemCfg enemyDrop, ItemCfg boxDrop, ItemCfg batDrop, SpawnableBase[] objs)
    {
        var enemy = Enemy("Slime", status, playerGrp, enemyDrop);
        return new[] { DungeonMap(enemy, Box(boxDrop), objs), MooreCave(enemy, levels, localPlayer), VNCave(enemy, levels),
            Tunnel(), SpawnPtMap(Bat(status, playerGrp, batDrop)) };
    }

    /// <summary>A walking enemy: idle far off, catching nearer, attacking close.</summary>
    public static EnemyCfg Enemy(string name, GameStatus status, PositionGroupValue playerGrp, ItemCfg drop)
    {
        var cfg = Walker<EnemyController>(name, status, playerGrp, 0.4f, 32, 8, 2, (e, _) => e.gameObject.layer = Items.EnemyLayer);
        cfg.hp = 20;
        cfg.exp = 10;
        cfg.item = drop;
        cfg.minSpawnCount = 3;
        cfg.maxSpawnCount = 5;
        return cfg;
    }

    /// <summary>
    /// A walking enemy that sleeps while the player is over 8 away, catches nearer, circles it within 5 and attacks
    /// within 2 (a tie keeps the earlier state).
    /// </summary>
    public static EnemyCfg Bat(GameStatus status, PositionGroupValue playerGrp, ItemCfg drop)
    {
        var cfg = Enemy("Bat", status, playerGrp, drop);
        var move = cfg.prefab.GetComponent<EnemyMove>();
        var patrol = MainScene.Asset<PatrolState>();
        patrol.PatrolRange = 5;
        patrol.moveInterval = 0.5f;
        var sleep = MainScene.Asset<SleepState>();
        sleep.range = 8;
        move.states = new[] { move.states[2], patrol, move.states[1], sleep };
        return cfg;
    }

    /// <summary>
    /// An enemy prefab of type T that idles far off, catches within catchRange and attacks within range with the
    /// plain gun of Combat.Arm; more adds to it before it becomes a prefab.
    /// </summary>
    public static EnemyCfg Walker<T>(string name, GameStatus status, PositionGroupValue playerGrp, float radius, int pixels,
        float catchRange, float range, System.Action<T, EnemyCfg> more) where T : EnemyController
    {
        var e = Part<T>(name);
        var g = e.gameObject;
        g.AddComponent<Rigidbody2D>();
        g.AddComponent<CircleCollider2D>().radius = radius;
        MainScene.Go<Animator>(g.transform, "BossBody");
        g.AddComponent<SpriteRenderer>().sprite = Blank(pixels, pixels);
        var move = g.AddComponent<EnemyMove>();
        var chase = MainScene.Asset<CatchState>();
        chase.catchRange = catchRange;
        chase.attackRange = range;
        var attack = MainScene.Asset<AttackState>();
        attack.range = range;
        move.states = new MoveState[] { MainScene.Asset<IdleState>(), chase, attack };
        foreach (var s in move.states) s.moveInterval = 0.5f;
        var cfg = MainScene.Asset<EnemyCfg>();
        cfg.name = name;
        Combat.Arm(e, cfg, status);
        more(e, cfg);
        cfg.prefab = EngineLoop.MakePrefab(e);
        cfg.moveCfg = MainScene.Asset<EnemyMoveCfg>();
        cfg.moveCfg.gameStatus = status;
        cfg.moveCfg.playerGrp = playerGrp;
        return cfg;
    }

    /// <summary>A box: an enemy that does not move and drops the item when broken.</summary>
    public static EnemyCfg Box(ItemCfg drop)
    {
        var e = Part<EnemyController>("Box");
        e.gameObject.AddComponent<BoxCollider2D>();
        e.gameObject.AddComponent<SpriteRenderer>().sprite = Blank(32, 32);
        var cfg = MainScene.Asset<EnemyCfg>();
        cfg.name = "Box";
        cfg.prefab = EngineLoop.MakePrefab(e);
        cfg.hp = 5;
        cfg.item = drop;
        cfg.minSpawnCount = 2;
        cfg.maxSpawnCount = 4;
        return cfg;
    }

    /// <summary>Rooms and corridors; enemies, boxes and objs (by their spawn counts) on free floor.</summary>
    public static MapManager DungeonMap(EnemyCfg enemy, EnemyCfg box, params SpawnableBase[] objs)
    {
        var cfg = MainScene.Asset<DungeonRoom>();
        cfg.minRoomSize = 6;
        cfg.maxRoomSize = 10;
        cfg.maximumRoomCount = 8;
        cfg.roomMargin = 2;
        cfg.tileScaling = 1;
        cfg.startPrefab = Trigger("Start");
        cfg.exitPrefab = Trigger("Exit");
        cfg.doorPrefab = Trigger("Door");
        cfg.adDoorPrefab = Trigger("AdDoor");
        cfg.spawnOptions.enemys = new SpawnableBase[] { enemy };
        cfg.spawnBoxOptions.boxes = new SpawnableBase[] { box };
        cfg.spawnObjOptions.objs = objs;
        return EngineLoop.MakePrefab(Map("DungeonMap", cfg, 0, 0, 0));
    }

    /// <summary>A Moore cave whose marked cells EnemySpawn rolls against the live player level.</summary>
    public static MapManager MooreCave(EnemyCfg enemy, PlayerConfigLevelList levels, LocalPlayerValue localPlayer) =>
        Cave<CelluarAutomataMoore, EnemySpawn>("MooreCave", 0.45f, 4, 3, 8, (cfg, s) =>
        {
            s.cfgs = new[] { enemy };
            s.levelList = levels;
            s.localPlayer = localPlayer;
            s.mapSetting = cfg;
        });

    /// <summary>A von Neumann cave whose marked cells (fewer than 15) SwarmSpawner fills one enemy each.</summary>
    public static MapManager VNCave(EnemyCfg enemy, PlayerConfigLevelList levels) =>
        Cave<CelluarAutomataVN, SwarmSpawner>("VNCave", 0.4f, 3, 5, 6, (cfg, s) =>
        {
            s.cfgs = new[] { enemy };
            s.levelList = levels;
        });

    // A 40x30 cave with a spawner S (set up by spawner) and count marked cells.
    static MapManager Cave<C, S>(string name, float fill, int smooth, float seed, int count, System.Action<C, S> spawner)
        where C : MapSettings where S : Component
    {
        var cfg = MainScene.Asset<C>();
        cfg.fillAmount = fill;
        cfg.smoothAmount = smooth;
        var m = Map(name, cfg, 40, 30, seed);
        spawner(cfg, MainScene.Go<S>(m.transform, typeof(S).Name));
        Mark(m, count);
        return EngineLoop.MakePrefab(m);
    }

    public static MapManager Tunnel()
    {
        var cfg = MainScene.Asset<DirectionTunnel>();
        cfg.minPathWidth = 1;
        cfg.maxPathWidth = 3;
        cfg.maxPathChange = 2;
        cfg.roughness = 50;
        cfg.windyness = 50;
        var m = Map("Tunnel", cfg, 30, 40, 0);
        // Rows 0 to 2 are carved in the middle (x 13 to 15) by the generator.
        m.bornPt.position = new Vector3(14.5f, 0.5f, 0);
        return EngineLoop.MakePrefab(m);
    }

    /// <summary>A Moore cave with an EnemySpawnPt on a floor cell near its middle, the born point on the first.</summary>
    public static MapManager SpawnPtMap(EnemyCfg enemy)
    {
        var cfg = MainScene.Asset<CelluarAutomataMoore>();
        cfg.fillAmount = 0.4f;
        cfg.smoothAmount = 4;
        var m = Map("SpawnPtMap", cfg, 30, 30, 11);
        var p = MainScene.Go<EnemySpawnPt>(m.transform, "EnemySpawnPt");
        p.enemy = enemy;
        var cells = FloorCells(m, 1);
        p.transform.position = Centre(cells[cells.Count / 3]);
        m.bornPt.position = Centre(cells[0]);
        return EngineLoop.MakePrefab(m);
    }

    /// <summary>
    /// The painted tiles as text, top row first: '.' floor, '#' wall, 'E' a live enemy, ' ' nothing.
    /// A wall shows as the wall top its brush puts on the foreground one cell above it.
    /// </summary>
    public static string TileRows(MapManager map)
    {
        var b = map.brush as DungeonBrush;
        var grid = map.GetComponent<Grid>();
        if (b == null || grid == null) return "";
        var enemies = new HashSet<Vector3Int>();
        foreach (var e in map.GetComponentsInChildren<EnemyController>()) enemies.Add(grid.WorldToCell(e.transform.position));
        char At(int x, int y)
        {
            var c = new Vector3Int(x, y, 0);
            return enemies.Contains(c) ? 'E' : b.floor.HasTile(c) ? '.' : b.foreground.HasTile(c + Vector3Int.up) ? '#' : ' ';
        }
        int x0 = int.MaxValue, y0 = int.MaxValue, x1 = int.MinValue, y1 = int.MinValue;
        for (int y = -2; y < 256; y++)
            for (int x = -2; x < 256; x++)
                if (At(x, y) != ' ')
                {
                    x0 = Mathf.Min(x0, x); x1 = Mathf.Max(x1, x);
                    y0 = Mathf.Min(y0, y); y1 = Mathf.Max(y1, y);
                }
        var sb = new StringBuilder();
        for (int y = y1; y >= y0; y--)
        {
            for (int x = x0; x <= x1; x++) sb.Append(At(x, y));
            sb.Append('\n');
        }
        return sb.ToString();
    }

    /// <summary>Floor cells of the map's seeded grid inside its border, every step-th row and column.</summary>
    public static List<Vector3Int> FloorCells(MapManager m, int step)
    {
        var g = m.cfg.GenerateMap(m.width, m.height, m.seed);
        var r = new List<Vector3Int>();
        for (int y = 1; y < m.height - 2; y += step)
            for (int x = 1; x < m.width - 2; x += step)
                if (g[x, y] == 0) r.Add(new Vector3Int(x, y, 0));
        return r;
    }

    static Vector3 Centre(Vector3Int c) => new Vector3(c.x + 0.5f, c.y + 0.5f, 0);

    // Marks up to count floor cells SwarmDifficulty (none of them the first) and puts the born point on the first floor cell.
    static void Mark(MapManager m, int count)
    {
        var info = m.GetComponent<GridInformation>();
        var cells = FloorCells(m, 4);
        for (int i = 0; i < cells.Count && i < count; i++)
            info.SetPositionProperty(cells[(i + 1) * cells.Count / (count + 1)], SwarmSpawner.k_SwarmDifficultyProperty, 1);
        m.bornPt.position = Centre(FloorCells(m, 1)[0]);
    }

    public static MapManager Map(string name, MapSettings cfg, int width, int height, float seed)
    {
        var m = Part<MapManager>(name);
        m.cfg = cfg;
        m.width = width;
        m.height = height;
        m.seed = seed;
        m.gameObject.AddComponent<Grid>();
        m.gameObject.AddComponent<GridInformation>();
        var b = m.gameObject.AddComponent<DungeonBrush>();
        b.cfg = MainScene.Asset<DungeonBrushCfg>();
        b.cfg.m_floor = TileAsset();
        b.cfg.m_wall = TileAsset();
        b.cfg.m_wallTop = TileAsset();
        b.cfg.m_wallBottom = TileAsset();
        b.floor = MainScene.Go<Tilemap>(m.transform, "Floor");
        b.walls = MainScene.Go<Tilemap>(m.transform, "Walls");
        b.foreground = MainScene.Go<Tilemap>(m.transform, "Foreground");
        m.brush = b;
        MainScene.Go<Transform>(m.transform, "StaticObjs");
        m.bornPt = MainScene.Go<Transform>(m.transform, "BornPt");
        return m;
    }

    // A trigger area (the start, exit and door objects of a dungeon).
    public static GameObject Trigger(string name)
    {
        var g = Part<BoxCollider2D>(name);
        g.isTrigger = true;
        return EngineLoop.MakePrefab(g).gameObject;
    }

    static Tile TileAsset()
    {
        var t = MainScene.Asset<Tile>();
        t.sprite = Blank(16, 16);
        return t;
    }

    public static Sprite Blank(int w, int h) => Sprite.Create(new Texture2D(w, h), new Rect(0, 0, w, h), new Vector2(0.5f, 0.5f));

    /// <summary>
    /// A prefab part: a component on a new object under an inactive holder, so no message runs while it is
    /// built; EngineLoop.MakePrefab then takes it out as the prefab.
    /// </summary>
    public static T Part<T>(string name) where T : Component
    {
        var holder = new GameObject("PrefabHolder");
        holder.SetActive(false);
        return MainScene.Go<T>(holder.transform, name);
    }
}
