/*
 * Drives whole levels through the running scene: walking through doors, cover cut scenes, boss
 * shows and fights, the end of a round, continuing a saved game, and the analytics order.
 * Assertions read the current map, the game state, the decoded save file and the analytics lines
 * that OnLog collects. A typical path is NewGame, then Cmd "enter n" or "goto map/door", then a
 * few frames for the map switch, or about 100 frames for a cut scene or boss show.
 */
using System;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Playables;
using Xunit;

/// <summary>
/// The level jobs, each driven through the example's scene and commands, then the rules they rest on.
/// </summary>
public class LevelTests : SceneTest
{
    /// <summary>
    /// Keeps only messages starting with "Analytics ", with those 10 characters removed, so log
    /// holds just the event text.
    /// </summary>
    protected override void OnLog(string s, string trace, LogType type) { if (s.StartsWith("Analytics ")) log.Add(s.Substring(10)); }

    static LevelModel LM => MainManager.Instance.levelModel;
    static MapManager Current => GameManager.Instance.mapDispatch.current;
    static GameState State => P.gameStatus.gameState.Value;
    static Transform Map(string name) => UnityEngine.Object.FindObjectsOfType<MapManager>().First(m => m.name == name).transform;

    /// <summary>
    /// Decodes the save file into a fresh DataStore, so reading the save does not touch
    /// DataStore.Instance.
    /// </summary>
    static DataStore Saved()
    {
        var d = ScriptableObject.CreateInstance<DataStore>();
        JsonUtility.FromJsonOverwrite(EncryptorDecryptor.EncryptDecrypt(File.ReadAllText(Utility.SavedDataPath("DataStore_3"))), d);
        return d;
    }

    [Fact]
    public void PlainDoorTakesThePlayerToItsTargetMap()
    {
        NewGame(clear: false);
        // A dungeon side door, off the target's floor: the tunnel or the spawn-point map at its born point, whose
        // cover door leads on.
        Map("DungeonMap(Clone)").Find("Door(Clone)").position = new Vector3(-5, -5);
        Cmd("goto DungeonMap(Clone)/Door(Clone)");
        EngineLoop.RunFrames(2);
        Assert.Contains(Current.name, new[] { "Tunnel(Clone)", "SpawnPtMap(Clone)" });
        Assert.Equal(Current.bornPt.position, P.transform.position);
        // The intermediate map's exit opens the cover for chapter 1, stage 2.
        Cmd("goto " + Current.name + "/Exit");
        EngineLoop.RunFrames(5);
        Assert.Equal("1 - 2", Map("CoverMap(Clone)").Find("Text").GetComponent<TMP_Text>().text);
        LM.chapterNum.Value = 1;
        Cmd("enter 1");
        EngineLoop.RunFrames(3);
        var cave = Current;
        Assert.Equal("MooreCave(Clone)", cave.name);
        var door = cave.transform.Find("Door").position;
        Cmd("goto MooreCave(Clone)/Door");
        EngineLoop.RunFrames(2);
        Assert.Equal("VNCave(Clone)", Current.name);
        Assert.False(cave.gameObject.activeSelf);
        // The player arrives one unit left of the next cave's door, and the cave left behind is
        // deactivated.
        Assert.Equal(door - Vector3.right, P.transform.position);
    }

    [Fact]
    public void EveryStageStartsOnFloorClearOfEnemiesAndItsDoorsStandApart()
    {
        NewGame(clear: false);
        // Every chapter is tried with every door; "enter" counts doors from 1. Each start must be
        // on floor, with no enemy within one unit and no two doors in the same place.
        for (int c = 0; c < LM.levels.Length; c++)
            for (int n = 1; n <= LM.levels[c].doorCfgs.Length; n++)
            {
                LM.chapterNum.Value = c;
                Cmd("enter " + n);
                EngineLoop.RunFrames(3);
                Assert.True(GameManager.Instance.mapDispatch.IsFloor(P.transform.position), Current.name);
                Assert.DoesNotContain(Current.GetComponentsInChildren<EnemyController>(), e => (e.transform.position - P.transform.position).magnitude < 1);
                var doors = Current.GetComponentsInChildren<MapDoor>().Select(d => d.transform.position).ToList();
                Assert.Equal(doors.Count, doors.Distinct().Count());
            }
    }

    [Fact]
    public void CoverDoorShowsTheCutSceneThenTheNextStageAndSaves()
    {
        NewGame(clear: false);
        Cmd("goto DungeonMap(Clone)/Exit(Clone)");
        EngineLoop.RunFrames(5);
        Assert.Equal("1 - 2", Map("CoverMap(Clone)").Find("Text").GetComponent<TMP_Text>().text);
        // During the cover scene the game UI and the player are hidden, and the save already holds
        // chapter 0 with one boss counted.
        Assert.False(At("GameUI").gameObject.activeSelf);
        Assert.False(MainPlayer.Instance.gameObject.activeSelf);
        Assert.Equal((0, 1), (Saved().chapterNum, Saved().travelTime));
        // About 100 frames later the cut scene hands over to the boss map and shows the player
        // again.
        EngineLoop.RunFrames(100);
        Assert.Equal("Boss1Map(Clone)", Current.name);
        Assert.True(MainPlayer.Instance.gameObject.activeSelf);
        // The boss map's exit is the second boss of two: the chapter moves on and the count restarts.
        Cmd("goto Boss1Map(Clone)/Exit");
        EngineLoop.RunFrames(5);
        Assert.Equal("2 - 1", Map("CoverMap(Clone)").Find("Text").GetComponent<TMP_Text>().text);
        Assert.Equal((1, 0), (Saved().chapterNum, Saved().travelTime));
        EngineLoop.RunFrames(100);
        Assert.Equal("MooreCave(Clone)", Current.name);
    }

    /// <summary>
    /// Door 2 of chapter 0 is the boss map. It opens paused, with the boss hidden, while the
    /// director plays once with the black bar bound.
    /// </summary>
    [Fact]
    public void BossFightPausesShowsHpHurtsDiesAndPays()
    {
        NewGame(clear: false);
        Cmd("enter 2");
        EngineLoop.RunFrames(3);
        var boss = Current.GetComponentInChildren<BossControl>(true);
        var director = At("BossShow").GetComponent<PlayableDirector>();
        Assert.Equal(GameState.Pause, State);
        Assert.False(boss.gameObject.activeSelf);
        Assert.Single(director.played);
        Assert.Contains(director.bindings, b => b.Value == MainManager.Instance.bindObjs.blackBarObj);
        // The show's focus is shown where the boss stands, and hidden when the show ends.
        Assert.True(Active("BossShow/Focus"));
        Assert.Equal(Current.transform.Find("BossPt").position, At("BossShow/Focus").position);
        EngineLoop.RunFrames(100);
        Assert.Equal(GameState.InLevel, State);
        Assert.True(boss.gameObject.activeSelf);
        Assert.False(Active("BossShow/Focus"));
        Assert.True(At("GameUI/BossHp/Canvas").gameObject.activeSelf);
        Assert.Equal("150/150", At("GameUI/BossHp/Canvas/Text").GetComponent<TMP_Text>().text);
        P.transform.position = boss.transform.position + Vector3.left * 3;
        // Waits up to 600 frames for the boss to land its first hit.
        for (int i = 0; i < 600 && P.playerHP.Value == P.playerMaxHP.Value; i++) EngineLoop.RunFrames(1);
        Assert.True(P.playerHP.Value < P.playerMaxHP.Value);
        // The HP is raised so the player survives. A hit of 200 exceeds the boss's 150: the big
        // boom appears and the HP bar hides at once.
        P.playerHP.Value = 1000;
        boss.OnHit(200);
        Assert.Contains(UnityEngine.Object.FindObjectsOfType<AnimEffect>(), e => e.name == "BoomBig(Clone)");
        Assert.False(At("GameUI/BossHp/Canvas").gameObject.activeSelf);
        // 55 frames later the state is EndWin and the director has played a second time. After 100
        // more frames play resumes, with the player at level 1 and gold on the map.
        EngineLoop.RunFrames(55);
        Assert.Equal(GameState.EndWin, State);
        Assert.Equal(2, director.played.Count);
        EngineLoop.RunFrames(100);
        Assert.Equal(GameState.InLevel, State);
        Assert.Equal(1, P.cfgCtrl.playerLevel.Value);
        Assert.Contains(UnityEngine.Object.FindObjectsOfType<GoldOnMap>(), g => g.gameObject.activeInHierarchy);
    }

    [Fact]
    public void Boss1SlamStopsAtAStaticBodyAndStillFiresItsRing()
    {
        NewGame(clear: false);
        Cmd("enter 2");
        // 103 frames covers the 3 frames of entry plus the 100 of the boss show.
        EngineLoop.RunFrames(103);
        var boss = Current.GetComponentInChildren<BossControl>();
        ((Boss1GunCfg)boss.cfg.weaponCfg).attack1weight = 0;
        // The circle collider sits on the player's layer and stands in the boss's way. It is moved
        // under the boss every frame until bullets appear.
        var wall = new GameObject("Wall") { layer = P.gameObject.layer }.AddComponent<CircleCollider2D>();
        // Once the slam starts the player steps far off, leaving the static body alone under it.
        P.transform.position = boss.transform.position + Vector3.left * 3;
        // Waits until the boss's director starts playing, which marks the start of the slam.
        for (int i = 0; i < 300 && boss.GetComponent<PlayableDirector>().played.Count == 0; i++) EngineLoop.RunFrames(1);
        P.transform.position += Vector3.up * 100;
        for (int i = 0; i < 300 && Live<EnemyBullet>().Length == 0; i++)
        {
            wall.transform.position = boss.transform.position;
            EngineLoop.RunFrames(1);
        }
        // The slam, stopped short by the body, still fires a ring of 12 bullets.
        Assert.Equal(12, Live<EnemyBullet>().Length);
    }

    [Fact]
    public void Boss2SwingHurtsThePlayerWithinItsRange()
    {
        NewGame(clear: false);
        LM.chapterNum.Value = 1;
        Cmd("enter 2");
        EngineLoop.RunFrames(103);
        var boss = Current.GetComponentInChildren<Boss3Control>();
        var gun = (Boss2GunCfg)boss.cfg.weaponCfg;
        // Zeroing both other attack weights leaves only the swing. From two units away, it takes
        // exactly 20 HP.
        gun.attack1weight = gun.attack2weight = 0;
        P.transform.position = boss.transform.position + Vector3.left * 2;
        for (int i = 0; i < 300 && P.playerHP.Value == P.playerMaxHP.Value; i++) EngineLoop.RunFrames(1);
        Assert.Equal(P.playerMaxHP.Value - 20, P.playerHP.Value);
    }

    [Fact]
    public void LastChapterFinishesTheRoundWithAStarAndHarderEnemies()
    {
        NewGame(clear: false);
        LM.chapterNum.Value = 1;
        // A boss count of 1 in chapter 1 makes this boss map the last stage, so its exit ends the
        // round.
        LM.travelBossCount.Value = 1;
        Cmd("enter 2");
        EngineLoop.RunFrames(3);
        P.cfgCtrl.playerExp.Value = 5;
        Cmd("goto Boss2Map(Clone)/Exit");
        EngineLoop.RunFrames(2);
        Assert.Equal(1, Saved().finishRound);
        Assert.True(At("Menu").gameObject.activeSelf);
        // The menu is reached again as a fresh start and shows one finish star.
        Start(claim: true);
        Cmd("click Menu/StartObj/Start");
        Cmd("click Menu/SingleOrMulti/Single");
        Assert.Equal(1, At("Menu/SingleModeSelect/Panel/FinishStar").childCount);
        // After one finished round the ratio is 1 + ln 1.5, about 1.4055. The first slime bullet's
        // damage of 10 scales to about 14.055.
        var ratio = 1 + Mathf.Log(1.5f);
        Assert.Equal(ratio, DataStore.Instance.finishRoundRatio, 4);
        var slime = (EnemyCfg)((DungeonRoom)LM.levels[0].doorCfgs[0].maps[0].cfg).spawnOptions.enemys[0];
        Assert.Equal(10 * ratio, ((Boss1GunCfg)slime.weaponCfg).bulletPrefab.cfg.Damage(), 4);
    }

    [Fact]
    public void SavedGameContinuesWhereItWas()
    {
        NewGame(clear: false);
        P.cfgCtrl.playerExp.Value = 5;
        Cmd("goto DungeonMap(Clone)/Exit(Clone)");
        EngineLoop.RunFrames(5);
        Start(claim: true);
        Cmd("click Menu/StartObj/Start");
        Cmd("click Menu/SingleOrMulti/Single");
        // Continue restores the boss map of chapter 0 with one boss counted and the experience of
        // 5, and logs a LevelStart for 0_1.
        Cmd("click Menu/SingleModeSelect/Panel/Continue");
        EngineLoop.RunFrames(3);
        Assert.Equal("Boss1Map(Clone)", Current.name);
        Assert.Equal((0, 1, 5), (LM.chapterNum.Value, LM.travelBossCount.Value, P.cfgCtrl.playerExp.Value));
        Assert.Equal("LevelStart 0_1", log.Last());
    }

    [Fact]
    public void AnalyticsOfARoundComeInOrder()
    {
        NewGame(clear: false);
        Cmd("goto DungeonMap(Clone)/Exit(Clone)");
        EngineLoop.RunFrames(110);
        P.OnHit(1000);
        // Each entry is reduced to its first two words, so extra fields after the level key are
        // ignored.
        Assert.Equal(new[] { "GameStart", "LevelStart 0_0", "LevelComplete 0_0", "LevelStart 0_1", "GameOver 0_1", "LevelFail 0_1" },
            log.Select(s => s.Split(' ')[0] + (s.Contains(' ') ? " " + s.Split(' ')[1] : "")));
    }

    [Fact]
    public void CoverDoorBranchAndTheSaveFile()
    {
        NewGame(clear: false);
        // Cover: the level is complete, the boss counted and saved, and the door's cover map shown.
        P.playerMoney.Value = 7;
        // Entering the cover door directly logs the level as complete and starts a cut scene.
        GameManager.Instance.EnterDoor(null, Vector3.zero, LM.levels[0].doorCfgs[1].maps[0].GetComponentInChildren<MapDoor>(true).cfg);
        Assert.Equal("LevelComplete 0_0", log.Last());
        Assert.NotNull(UnityEngine.Object.FindObjectOfType<CutSceneManager>());
        var text = File.ReadAllText(Utility.SavedDataPath("DataStore_3"));
        // The raw file hides field names. Decoded, it holds level 0, experience 0, money 7,
        // chapter 0 and one boss counted.
        Assert.DoesNotContain("chapterNum", text);
        var d = Saved();
        Assert.Equal((0, 0, 7, 0, 1), (d.level, d.exp, d.money, d.chapterNum, d.travelTime));
        // Weapons (the two start weapons), then the pet last.
        Assert.Equal(new[] { 101, 102, 3 }, d.itemIdNumArray.Select(i => i.id));
    }
}
