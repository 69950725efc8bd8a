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
        LocalPlayerValue localPlayer, ItemCfg drop)
    {
        var enemy = Enemy("Slime", status, playerGrp, drop);
        return new[] { DungeonMap(enemy, Box(drop), drop), MooreCave(enemy, levels, localPlayer), VNCave(enemy, levels),
            Tunnel(), SpawnPtMap(enemy) };
    }

    /// <summary>A walking enemy: idle far off, catching nearer, attacking close.</summary>
    public static EnemyCfg Enemy(string name, GameStatus status, PositionGroupValue playerGrp, ItemCfg drop)
    {
        var e = Root(name).AddComponent<EnemyController>();
        var g = e.gameObject;
        g.layer = Items.EnemyLayer;
        g.AddComponent<Rigidbody2D>();
        g.AddComponent<CircleCollider2D>().radius = 0.4f;
        g.AddComponent<Animator>();
        g.AddComponent<SpriteRenderer>().sprite = Blank(32, 32);
        var move = g.AddComponent<EnemyMove>();
        var idle = ScriptableObject.CreateInstance<IdleState>();
        var chase = ScriptableObject.CreateInstance<CatchState>();
        chase.catchRange = 8;
        chase.attackRange = 2;
        var attack = ScriptableObject.CreateInstance<AttackState>();
        attack.range = 2;
        move.states = new MoveState[] { idle, chase, attack };
        foreach (var s in move.states) s.moveInterval = 0.5f;
        var cfg = ScriptableObject.CreateInstance<EnemyCfg>();
        cfg.name = name;
        Combat.Arm(e, cfg, status);
        cfg.prefab = Done(e);
        cfg.moveCfg = ScriptableObject.CreateInstance<EnemyMoveCfg>();
        cfg.moveCfg.gameStatus = status;
        cfg.moveCfg.playerGrp = playerGrp;
        cfg.hp = 20;
        cfg.exp = 10;
        cfg.item = drop;
        cfg.minSpawnCount = 3;
        cfg.maxSpawnCount = 5;
        return cfg;
    }

    /// <summary>A box: an enemy that does not move and drops the item when broken.</summary>
    public static EnemyCfg Box(ItemCfg drop)
    {
        var e = Root("Box").AddComponent<EnemyController>();
        e.gameObject.AddComponent<BoxCollider2D>();
        e.gameObject.AddComponent<SpriteRenderer>().sprite = Blank(32, 32);
        var cfg = ScriptableObject.CreateInstance<EnemyCfg>();
        cfg.name = "Box";
        cfg.prefab = Done(e);
        cfg.hp = 5;
        cfg.item = drop;
        cfg.minSpawnCount = 2;
        cfg.maxSpawnCount = 4;
        return cfg;
    }

    /// <summary>Rooms and corridors; enemies, boxes and objs (the item, 1 or 2 of it) on free floor.</summary>
    public static MapManager DungeonMap(EnemyCfg enemy, EnemyCfg box, ItemCfg obj)
    {
        var cfg = ScriptableObject.CreateInstance<DungeonRoom>();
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
        obj.minSpawnCount = 1;
        obj.maxSpawnCount = 3;
        cfg.spawnObjOptions.objs = new SpawnableBase[] { obj };
        var m = Map("DungeonMap", cfg, 0, 0, 0);
        return Done(m);
    }

    /// <summary>A Moore cave whose marked cells EnemySpawn rolls against the live player level.</summary>
    public static MapManager MooreCave(EnemyCfg enemy, PlayerConfigLevelList levels, LocalPlayerValue localPlayer)
    {
        var cfg = ScriptableObject.CreateInstance<CelluarAutomataMoore>();
        cfg.fillAmount = 0.45f;
        cfg.smoothAmount = 4;
        var m = Map("MooreCave", cfg, 40, 30, 3);
        var s = Child(m.transform, "EnemySpawn").AddComponent<EnemySpawn>();
        s.cfgs = new[] { enemy };
        s.levelList = levels;
        s.localPlayer = localPlayer;
        s.mapSetting = cfg;
        Mark(m, 8);
        return Done(m);
    }

    /// <summary>A von Neumann cave whose marked cells (fewer than 15) SwarmSpawner fills one enemy each.</summary>
    public static MapManager VNCave(EnemyCfg enemy, PlayerConfigLevelList levels)
    {
        var cfg = ScriptableObject.CreateInstance<CelluarAutomataVN>();
        cfg.fillAmount = 0.4f;
        cfg.smoothAmount = 3;
        var m = Map("VNCave", cfg, 40, 30, 5);
        var s = Child(m.transform, "SwarmSpawner").AddComponent<SwarmSpawner>();
        s.cfgs = new[] { enemy };
        s.levelList = levels;
        Mark(m, 6);
        return Done(m);
    }

    public static MapManager Tunnel()
    {
        var cfg = ScriptableObject.CreateInstance<DirectionTunnel>();
        cfg.minPathWidth = 1;
        cfg.maxPathWidth = 3;
        cfg.maxPathChange = 2;
        cfg.roughness = 50;
        cfg.windyness = 50;
        var m = Map("Tunnel", cfg, 30, 40, 0);
        // Row 0 is left floor by the generator.
        m.bornPt.position = new Vector3(1.5f, 0.5f, 0);
        return Done(m);
    }

    /// <summary>A Moore cave with an EnemySpawnPt on a floor cell near its middle.</summary>
    public static MapManager SpawnPtMap(EnemyCfg enemy)
    {
        var cfg = ScriptableObject.CreateInstance<CelluarAutomataMoore>();
        cfg.fillAmount = 0.4f;
        cfg.smoothAmount = 4;
        var m = Map("SpawnPtMap", cfg, 30, 30, 11);
        var p = Child(m.transform, "EnemySpawnPt").AddComponent<EnemySpawnPt>();
        p.enemy = enemy;
        var cells = FloorCells(m, 1);
        p.transform.position = Centre(cells[cells.Count / 3]);
        return Done(m);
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

    // Marks up to count floor cells SwarmDifficulty and puts the born point on the first floor cell.
    static void Mark(MapManager m, int count)
    {
        var info = m.GetComponent<GridInformation>();
        var cells = FloorCells(m, 4);
        for (int i = 0; i < cells.Count && i < count; i++)
            info.SetPositionProperty(cells[i * cells.Count / count], SwarmSpawner.k_SwarmDifficultyProperty, 1);
        m.bornPt.position = Centre(FloorCells(m, 1)[0]);
    }

    public static MapManager Map(string name, MapSettings cfg, int width, int height, float seed)
    {
        var m = Root(name).AddComponent<MapManager>();
        m.cfg = cfg;
        m.width = width;
        m.height = height;
        m.seed = seed;
        m.gameObject.AddComponent<Grid>();
        m.gameObject.AddComponent<GridInformation>();
        var b = m.gameObject.AddComponent<DungeonBrush>();
        b.cfg = ScriptableObject.CreateInstance<DungeonBrushCfg>();
        b.cfg.m_floor = TileAsset();
        b.cfg.m_wall = TileAsset();
        b.cfg.m_wallTop = TileAsset();
        b.cfg.m_wallBottom = TileAsset();
        b.floor = Child(m.transform, "Floor").AddComponent<Tilemap>();
        b.walls = Child(m.transform, "Walls").AddComponent<Tilemap>();
        b.foreground = Child(m.transform, "Foreground").AddComponent<Tilemap>();
        m.brush = b;
        Child(m.transform, "StaticObjs");
        m.bornPt = Child(m.transform, "BornPt").transform;
        return m;
    }

    static GameObject Trigger(string name)
    {
        var g = Root(name);
        g.AddComponent<BoxCollider2D>().isTrigger = true;
        return Done(g.transform).gameObject;
    }

    static Tile TileAsset()
    {
        var t = ScriptableObject.CreateInstance<Tile>();
        t.sprite = Blank(16, 16);
        return t;
    }

    public static Sprite Blank(int w, int h) => Sprite.Create(new Texture2D(w, h), new Rect(0, 0, w, h), new Vector2(0.5f, 0.5f));

    static GameObject Child(Transform parent, string name)
    {
        var g = new GameObject(name);
        g.transform.SetParent(parent, false);
        return g;
    }

    // A prefab root under a fresh inactive holder; Done takes it out and drops the holder.
    static GameObject Root(string name)
    {
        var holder = new GameObject("PrefabHolder");
        holder.SetActive(false);
        return Child(holder.transform, name);
    }

    public static T Done<T>(T c) where T : Component
    {
        var holder = c.transform.parent.gameObject;
        EngineLoop.MakePrefab(c);
        Object.DestroyImmediate(holder);
        return c;
    }
}
