/*
 * Exercises core pieces on their own, each test building fresh ScriptableObject instances and
 * advancing time only through EngineLoop.RunFrames. The pieces covered are the encoded save file,
 * level and chapter progress, dungeon room generation, object pooling, game state streams, player
 * level thresholds and translated strings. Several tests subscribe to MessageBroker.Default and
 * dispose the subscription before asserting, so only messages sent inside the using block are
 * counted.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DungeonBuild;
using UniRx;
using UnityEngine;
using Xunit;

/// <summary>
/// The core rules the jobs rest on: saving, levels, maps, pools, game state, player levels and strings.
/// </summary>
public class CoreTests : SceneTest
{
    /// <summary>
    /// xUnit builds a new instance of the class for every Fact, so the loop is reset before each
    /// test and frames from one test do not carry into the next.
    /// </summary>
    public CoreTests() => EngineLoop.Reset();

    [Fact]
    public void DataStoreRoundTripsThroughTheEncodedFile()
    {
        var template = ScriptableObject.CreateInstance<DataStore>();
        // On the first load, before any finishRound has been saved, the ratio is expected to be
        // exactly 1.
        DataStore.LoadFromJSONorDefault(template);
        Assert.Equal(1f, DataStore.Instance.finishRoundRatio);
        DataStore.Instance.finishRound = 2;
        DataStore.Instance.money = 7;
        DataStore.Instance.SaveToJSON();

        // The file on disk is not plain JSON: the field name is absent from the raw text, and only
        // passing the text through EncryptDecrypt yields the readable "money":7.
        var text = File.ReadAllText(Utility.SavedDataPath("DataStore_3"));
        Assert.DoesNotContain("money", text);
        Assert.Contains("\"money\":7", EncryptorDecryptor.EncryptDecrypt(text));

        // Loading again from the same template reads the saved file back instead of the defaults.
        // With finishRound 2 the ratio becomes 1 + ln 2, about 1.6931, checked to four decimals.
        DataStore.LoadFromJSONorDefault(template);
        Assert.Equal(7, DataStore.Instance.money);
        Assert.Equal(1f + Mathf.Log(2f), DataStore.Instance.finishRoundRatio, 4);
    }

    [Fact]
    public void LevelModelFollowsChaptersThroughOneLevel()
    {
        var map = new GameObject("map").AddComponent<MapManager>();
        var door = ScriptableObject.CreateInstance<MapDoorCfg>();
        door.maps = new[] { map };
        // Level 0 has two doors, with the real map behind the second one, and two bosses per
        // chapter. Level 1 has one door and one boss.
        var model = ScriptableObject.CreateInstance<LevelModel>();
        model.chapterNum = new IntReactiveProperty(3);
        model.travelBossCount = new IntReactiveProperty(5);
        model.levels = new[] {
            new OneLevel { doorCfgs = new[] { ScriptableObject.CreateInstance<MapDoorCfg>(), door }, bossCountPerChapter = 2 },
            new OneLevel { doorCfgs = new[] { door }, bossCountPerChapter = 1 } };
        // Init is expected to reset both counters to 0 even though they were built with 3 and 5.
        model.Init();
        Assert.Equal(0, model.chapterNum.Value);
        Assert.Equal(0, model.travelBossCount.Value);

        // A boss count of 1 selects door index 1 in chapter 0, which leads to the registered map.
        // With bossCountPerChapter 2, a count of 1 is not yet the next chapter but a count of 2
        // is.
        model.travelBossCount.Value = 1;
        Assert.Same(map, model.GetGameMap());
        Assert.False(model.mapLevel.Value.IsNextChapter(1));
        Assert.True(model.mapLevel.Value.IsNextChapter(2));

        // Changing the chapter restarts the boss count and moves mapLevel to levels[1].
        model.chapterNum.Value = 1;
        Assert.Equal(0, model.travelBossCount.Value);
        Assert.Same(model.levels[1], model.mapLevel.Value);
        Assert.False(model.IsEnd());
        // Chapter 2 equals levels.Length, so IsEnd is true, while mapLevel stays on the last level
        // instead of indexing past the array.
        model.chapterNum.Value = 2;
        Assert.True(model.IsEnd());
        Assert.Same(model.levels[1], model.mapLevel.Value);
    }

    [Fact]
    public void DungeonGenerateLaysConnectedRooms()
    {
        // A fixed seed makes the room count and layout repeat on every run.
        UnityEngine.Random.InitState(7);
        var d = new Dungeon { min_size = 4, max_size = 8, maximumRoomCount = 6, roomMargin = 2 };
        d.Generate();
        Assert.Equal(6, d.rooms.Count);
        Assert.NotNull(d.startRoom);
        Assert.NotNull(d.goalRoom);
        Assert.NotSame(d.startRoom, d.goalRoom);

        // Every room and corridor cell is reached from any other one.
        var open = new List<(int, int)>();
        for (int x = 0; x < d.map.GetLength(0); x++)
            for (int y = 0; y < d.map.GetLength(1); y++)
                if (d.map[x, y].type == Dungeon.floor || d.map[x, y].type == Dungeon.corridor) open.Add((x, y));
        Assert.Contains(open, c => d.map[c.Item1, c.Item2].type == Dungeon.corridor);
        // Depth-first flood fill over the four neighbours, starting from the first open cell. If
        // it reaches every open cell, floors and corridors form one connected region.
        var seen = new HashSet<(int, int)> { open[0] };
        var todo = new Stack<(int, int)>(seen);
        while (todo.Count > 0)
        {
            var (x, y) = todo.Pop();
            foreach (var n in new[] { (x + 1, y), (x - 1, y), (x, y + 1), (x, y - 1) })
                if (open.Contains(n) && seen.Add(n)) todo.Push(n);
        }
        Assert.Equal(open.Count, seen.Count);
    }

    [Fact]
    public void PoolRentsReturnsOnceAndEffectsReturnThemselves()
    {
        // The prefab hangs under an inactive holder, so it stays out of play. FindObjectsOfType
        // skips inactive objects, which is why the scene still counts as empty afterwards.
        var holder = new GameObject("holder");
        holder.SetActive(false);
        var prefab = new GameObject("effect").AddComponent<AnimEffect>();
        prefab.transform.SetParent(holder.transform);
        prefab.duration = 0.1f;
        EngineLoop.MakePrefab(prefab);

        var pool = new ObjectPooler<AnimEffect>(prefab);
        // Preloading two objects is an observable that does nothing until it is subscribed, so no
        // effect exists yet at the next assert.
        var preload = pool.PreloadAsync(2, 1);
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<AnimEffect>());
        preload.Subscribe();
        var a = pool.Rent();
        Assert.True(a.gameObject.activeSelf);
        // The second Return of the same object must not add it to the pool twice. The next two
        // rents prove this: the first gives a back and the second gives a different object.
        pool.Return(a);
        pool.Return(a);
        Assert.False(a.gameObject.activeSelf);
        Assert.Same(a, pool.Rent());
        Assert.NotSame(a, pool.Rent());

        // Init places the effect at the position and hands it the pool. Once its 0.1 s duration
        // runs out within six frames, it returns itself and is deactivated.
        a.Init(pool, new Vector3(1, 2, 0));
        Assert.Equal(new Vector3(1, 2, 0), a.transform.position);
        EngineLoop.RunFrames(6);
        Assert.False(a.gameObject.activeSelf);
    }

    [Fact]
    public void GameStatusRepublishesStateAndTicksInLevel()
    {
        var status = ScriptableObject.CreateInstance<GameStatus>();
        status.Init();
        var heard = new List<GameState>();
        var ticks = 0;
        using (MessageBroker.Default.Receive<GameState>().Subscribe(heard.Add))
        using (status.stayStream.Subscribe(_ => ticks++))
        {
            // The stay stream ticks only while the state is InLevel: no ticks before that, then
            // one tick per frame.
            EngineLoop.RunFrames(2);
            Assert.Equal(0, ticks);
            status.gameState.Value = GameState.InLevel;
            EngineLoop.RunFrames(3);
            Assert.Equal(3, ticks);
            var restarted = false;
            status.restartState.Subscribe(_ => restarted = true);
            // Setting Restart fires restartState synchronously inside the setter.
            status.gameState.Value = GameState.Restart;
            Assert.True(restarted);
        }
        // Only state changes made after the subscription are republished on the broker, in the
        // order they were set.
        Assert.Equal(new[] { GameState.InLevel, GameState.Restart }, heard);
    }

    [Fact]
    public void PlayerLevelsRiseAtCumulativeThresholds()
    {
        var list = ScriptableObject.CreateInstance<PlayerConfigLevelList>();
        // The thresholds add up: 150 passes the first 100 but not the further 200, so the level is
        // 1 and LastLevelExp reports the 100 already passed. At 1000 the level stops at the last
        // index, 2, and fullLevel turns true.
        list.levels = new[] { new PlayerConfig { exp = 100 }, new PlayerConfig { exp = 200 }, new PlayerConfig { exp = 300 } };
        var ctrl = new PlayerConfigControl(list, 0, 0);
        Assert.Equal(0, ctrl.LastLevelExp());
        ctrl.playerExp.Value = 150;
        Assert.Equal(1, ctrl.playerLevel.Value);
        Assert.Equal(100, ctrl.LastLevelExp());
        Assert.False(ctrl.fullLevel.Value);
        ctrl.playerExp.Value = 1000;
        Assert.Equal(2, ctrl.playerLevel.Value);
        Assert.True(ctrl.fullLevel.Value);
    }

    [Fact]
    public void I18nFormatsFallsBackAndAnnouncesItsLanguage()
    {
        var i18n = ScriptableObject.CreateInstance<I18n>();
        var en = new I18n.Lang { language = SystemLanguage.English };
        en.keys.Add("Day1"); en.values.Add("Day {0}");
        i18n.langs.Add(en);
        var heard = new List<SystemLanguage>();
        using (MessageBroker.Default.Receive<SystemLanguage>().Subscribe(heard.Add))
            i18n.Init();
        Assert.Equal(new[] { SystemLanguage.English }, heard);
        // The stored value is a format string, so the argument 3 fills {0}. A key with no entry
        // comes back as the key itself.
        Assert.Equal("Day 3", I18n.__("Day1", 3));
        Assert.Equal("Missing", I18n.__("Missing"));
    }
}
