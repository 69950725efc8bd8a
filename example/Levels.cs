// The level parts of the main scene, as the scene file would hold them: two chapters of two stages (a map,
// then a boss map), the cover map with its cut scene, the doors, the bosses with their timelines and HP bar.
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.UI;
using TMPro;

public static class Levels
{
    /// <summary>
    /// Chapter 1: the dungeon (its exit a cover door, its side doors plain doors to the tunnel or the spawn-point
    /// map, each with a cover door), then Boss1's arena; the other generators' maps stay as stages 3-5 for `enter`
    /// too. Chapter 2: the Moore cave (a plain door to the von Neumann cave, a cover door), then Boss2's arena,
    /// whose door ends the round.
    /// </summary>
    public static void Build(Transform root, MapManager[] maps)
    {
        var main = root.Find("MainManager").GetComponent<MainManager>();
        var lm = main.levelModel;
        // Dungeon, Moore cave, von Neumann cave, tunnel, spawn-point map (Maps.Build).
        var d = System.Array.ConvertAll(maps, m => MainScene.DoorCfg(m));
        var player = root.Find("Player").GetComponent<PlayerControl>();
        var slime = (EnemyCfg)maps[0].cfg.spawnOptions.enemys[0];

        var cover = Maps.Map("CoverMap", MainScene.Asset<CelluarAutomataMoore>(), 8, 8, 0);
        cover.gameObject.AddComponent<CoverManager>().isTimeMachine = true;
        var cut = cover.gameObject.AddComponent<CutSceneManager>();
        cut.levelModel = lm;
        cut.durationTime = 2;
        cut.levelText = MainScene.Go<TextMeshPro>(cover.transform, "Text");
        var toCover = MainScene.DoorCfg(EngineLoop.MakePrefab(cover));
        toCover.isCover = true;
        var toEnd = MainScene.DoorCfg();
        toEnd.isCover = true;
        ((DungeonRoom)maps[0].cfg).exitPrefab.AddComponent<MapDoor>().cfg = toCover;
        // Its side doors lead to the tunnel or the spawn-point map, each with a cover door onward (the tunnel's on
        // the middle it always carves, two rows above its born point).
        ((DungeonRoom)maps[0].cfg).doorPrefab.AddComponent<MapDoor>().cfg = MainScene.DoorCfg(maps[3], maps[4]);
        Door(maps[3], toCover, new Vector3Int(14, 2, 0));
        var spCells = Maps.FloorCells(maps[4], 1);
        Door(maps[4], toCover, spCells[spCells.Count - 1]);

        var moore = maps[1];
        var vn = maps[2];
        var toVN = MainScene.DoorCfg(vn);
        toVN.direction = Vector3.right;
        var vnCells = Maps.FloorCells(vn, 1);
        var cells = Maps.FloorCells(moore, 1);
        var c = cells.Find(x => vnCells.Contains(x) && vnCells.Contains(x - Vector3Int.right) && x.x > 20);
        Door(moore, toVN, c);
        Door(moore, toCover, cells[cells.Count - 1]);
        Door(vn, toCover, vnCells[vnCells.Count - 1]);

        // The boss shows: StartShow plays them on its director, binding the black bar and the camera.
        main.bindObjs.blackBarObj = MainScene.Node(root, "BlackBar", false);
        main.bindObjs.mainBrain = root.Find("Main Camera").gameObject;
        var show = MainScene.Go<StartShow>(root, "BossShow");
        show.director = show.gameObject.AddComponent<PlayableDirector>();
        show.showStream = MainScene.Asset<StartShowCfgValue>();
        // The shows' camera focus: their activation track shows it, standing where the boss is.
        var focus = MainScene.Go<FollowPosOnEnable>(show.transform, "Focus");
        focus.gameObject.SetActive(false);
        focus.posStream = MainScene.Asset<PositionValue>();
        var hp = MainScene.Add<BossHpUI>(root.Find("GameUI"), "BossHp");
        hp.bossHP = MainScene.Asset<FloatValue>();
        hp.bossMaxHP = MainScene.Asset<FloatValue>();
        hp.hpCanvas = MainScene.Node(hp.transform, "Canvas");
        hp.hpBar = MainScene.Add<Image>(hp.hpCanvas.transform, "Bar");
        hp.hpText = MainScene.Tmp(hp.hpCanvas.transform, "Text");
        object[] boss = { "bossHP", hp.bossHP, "bossMaxHP", hp.bossMaxHP, "showStream", show.showStream,
            "bossStartShow", Timeline(show.director, focus.gameObject), "bossEndShow", Timeline(show.director, focus.gameObject),
            "gameStatus", main.gameStatus, "bossPosition", focus.posStream };

        var gun1 = MainScene.Asset<Boss1GunCfg>();
        gun1.attack2bulletNum = 12;
        gun1.landDamage = 20;
        gun1.topLeft = MainScene.Asset<PositionValue>();
        gun1.bottomRight = MainScene.Asset<PositionValue>();
        var b1 = BossMap("Boss1Map", Boss<BossControl>("Boss1", gun1, main, player, boss), toCover);
        var bounds = MainScene.Go<InitBossBounder>(b1.transform, "Bounds");
        bounds.Boss1TopLeft = gun1.topLeft;
        bounds.Boss1BottomRight = gun1.bottomRight;
        bounds.topleft = Pt(b1, "TopLeft", 2, 14);
        bounds.bottomRight = Pt(b1, "BottomRight", 22, 2);
        var gun2 = MainScene.Asset<Boss2GunCfg>();
        gun2.attack1bulletNum = 3;
        gun2.attack2bulletNum = 4;
        gun2.miniCfg = slime;
        gun2.damage = 20;
        var boss2 = Boss<Boss3Control>("Boss2", gun2, main, player, boss);
        // Boss2's body plays the swing (attackgo): it dashes at the player, hits and stops on the clip's events.
        var body = boss2.prefab.transform.Find("BossBody");
        Set(body.gameObject.AddComponent<BossAnimCall>(), "bossGun", boss2.prefab.GetComponent<EnemyWeapon>(), "bossMove", boss2.prefab.GetComponent<EnemyMove>());
        body.GetComponent<Animator>().clips = new[] { new AnimatorClip { trigger = "attackgo", events = new[] {
            new AnimationEvent { functionName = "AnimMoveTowardsPlayer", time = 0.2f }, new AnimationEvent { functionName = "AnimRealAttack", time = 0.5f },
            new AnimationEvent { functionName = "AnimMoveStop", time = 0.7f } } } };
        var b2 = BossMap("Boss2Map", boss2, toEnd);

        lm.levels = new[] {
            new OneLevel { doorCfgs = new[] { d[0], MainScene.DoorCfg(EngineLoop.MakePrefab(b1)), d[2], d[3], d[4] }, bossCountPerChapter = 2 },
            new OneLevel { doorCfgs = new[] { d[1], MainScene.DoorCfg(EngineLoop.MakePrefab(b2)) }, bossCountPerChapter = 2 } };
    }

    /// <summary>
    /// A boss prefab: moves like the walking enemy but attacks from 6 away with the given gun (bullets of the
    /// example's enemy bullet); 150 hp, pays 100 exp and 5 gold.
    /// </summary>
    static EnemyCfg Boss<T>(string name, EnemyWeaponCfg gun, MainManager main, PlayerControl player, object[] fields) where T : EnemyController
    {
        var cfg = Maps.Walker<T>(name, main.gameStatus, player.playerGrp, 1, 64, 16, 6, (e, c) =>
        {
            e.gameObject.AddComponent<PlayableDirector>();
            e.gameObject.layer = Items.EnemyLayer;
            MainScene.Go<Transform>(e.transform.Find("BossBody"), "attack2firept");
            Set(gun, "gameStatus", main.gameStatus, "bulletPrefab", ((Boss1GunCfg)c.weaponCfg).bulletPrefab, "attackCoolTime", 2f,
                "bossAttack1Shake", MainScene.Asset<CameraShakeValue>(), "bossAttack2Shake", MainScene.Asset<CameraShakeValue>(),
                "filter2D", new ContactFilter2D { useLayerMask = true, layerMask = 1 << player.gameObject.layer });
            c.weaponCfg = gun;
            Set(e, fields);
            Set(e, "deadboomSmall", Effect("BoomSmall"), "deadboomBig", Effect("BoomBig"));
        });
        cfg.hp = 150;
        cfg.exp = 100;
        cfg.item = main.itemDic.cfgs[1];
        cfg.itemNum = 5;
        return cfg;
    }

    /// <summary>An open 24x16 arena: the player starts on the left, the boss stands in the middle, the door on the right.</summary>
    static MapManager BossMap(string name, EnemyCfg boss, MapDoorCfg exit)
    {
        var cfg = MainScene.Asset<CelluarAutomataMoore>();
        cfg.fillAmount = 0;
        var m = Maps.Map(name, cfg, 24, 16, 0);
        m.bornPt.position = new Vector3(3.5f, 8.5f, 0);
        Pt(m, "BossPt", 12.5f, 8.5f).AddComponent<EnemySpawnPt>().enemy = boss;
        Door(m, exit, new Vector3Int(21, 8, 0));
        return m;
    }

    // A door standing on the map's cell.
    static void Door(MapManager m, MapDoorCfg cfg, Vector3Int cell)
    {
        var door = Pt(m, cfg.isCover ? "Exit" : "Door", cell.x + 0.5f, cell.y + 0.5f);
        door.AddComponent<BoxCollider2D>().isTrigger = true;
        door.AddComponent<MapDoor>().cfg = cfg;
    }

    static GameObject Pt(MapManager m, string name, float x, float y)
    {
        var t = MainScene.Go<Transform>(m.transform, name);
        t.position = new Vector3(x, y, 0);
        return t.gameObject;
    }

    // A 2 s timeline with the tracks StartShow binds, and the focus's activation track bound in the director.
    static PlayableAsset Timeline(PlayableDirector director, GameObject focus)
    {
        var t = MainScene.Asset<PlayableAsset>();
        t.duration = 2;
        foreach (var n in new[] { "Activation Track Black", "Cinemachine Track", "Activation Track Focus" })
            t.outputs.Add(new PlayableBinding { streamName = n, sourceObject = MainScene.Asset<PlayableAsset>() });
        director.SetGenericBinding(t.outputs[2].sourceObject, focus);
        return t;
    }

    static AnimEffect Effect(string name) => EngineLoop.MakePrefab(Maps.Part<AnimEffect>(name));

    // Inspector fields by name, as the scene file sets them.
    static void Set(object o, params object[] nv)
    {
        for (int i = 0; i < nv.Length; i += 2) o.GetType().GetField((string)nv[i]).SetValue(o, nv[i + 1]);
    }
}
