using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// What the test classes share: a save folder of their own, the log, and the example's scene driven by its commands.
/// </summary>
public abstract class SceneTest : IDisposable
{
    protected readonly List<string> log = new List<string>();

    protected SceneTest()
    {
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N")));
        Application.logMessageReceived += OnLog;
    }

    public virtual void Dispose() => Application.logMessageReceived -= OnLog;

    protected virtual void OnLog(string s, string trace, LogType type) => log.Add(s);

    protected static PlayerControl P => MainPlayer.Instance.player;
    protected static void Cmd(string line) => Assert.True(ExampleProgram.Run(line.Split(' ')));
    protected static Transform At(string path) => ExampleProgram.root.transform.Find(path);
    protected static bool Active(string path) => At(path).gameObject.activeInHierarchy;
    protected static string Txt(string path) => At(path).GetComponent<TMP_Text>().text;
    protected static float Fill(string path) => At(path).GetComponent<Image>().fillAmount;
    protected static T Cfg<T>() where T : ItemCfg => MainManager.Instance.itemDic.cfgs.OfType<T>().First();
    protected static T[] Live<T>() where T : Component => UnityEngine.Object.FindObjectsOfType<T>().Where(x => x.gameObject.activeInHierarchy).ToArray();

    // Starts the game as the example does and waits for the login check to answer; with claim, the day's prize
    // (if offered) is claimed and its panel closed.
    protected static void Start(string updateUrl = "null", bool claim = false)
    {
        EngineLoop.Reset();
        ExampleProgram.root = MainScene.Build(LoginTimeServer.Start(), updateUrl);
        for (int i = 0; i < 500 && !Active("Menu/StartObj") && !Active("Menu/LoginPrizePanel"); i++)
        {
            EngineLoop.RunFrames(1);
            Thread.Sleep(10);
        }
        // The login answer takes a varying number of frames: padding to a fixed count and seeding makes the
        // rest of each test repeatable.
        EngineLoop.RunFrames(Math.Max(0, 100 - Time.frameCount));
        UnityEngine.Random.InitState(1);
        if (claim && Active("Menu/LoginPrizePanel")) ClaimAndClose();
    }

    // The first start of a day: claim the day's prize and close the panel.
    protected static void ClaimAndClose()
    {
        Cmd("click Menu/LoginPrizePanel/Grid/LoginPrizeItem(Clone)/Get");
        Cmd("frames 1");
        Cmd("click Menu/LoginPrizePanel/Close");
    }

    // A new game as the example plays it (prize, Start, Single, intro): the dungeon, stage 1 of chapter 1. With
    // clear, the map's own enemies are put out of the way so each test places its own.
    protected static void NewGame(bool clear = true)
    {
        Start(claim: true);
        Cmd("click Menu/StartObj/Start");
        Cmd("click Menu/SingleOrMulti/Single");
        EngineLoop.RunFrames(160);
        if (!clear) return;
        foreach (var e in UnityEngine.Object.FindObjectsOfType<EnemyController>())
        {
            e.state.Value = EnemyState.dead;
            e.gameObject.SetActive(false);
        }
    }

    // The example's walking enemy (hp 20, with its gun or the given one), dropping food, put at the player's
    // position plus (x, y).
    protected static EnemyController Enemy(float x, float y, EnemyWeaponCfg gun = null)
    {
        var cfg = Maps.Enemy("Slime", P.gameStatus, P.playerGrp, MainManager.Instance.itemDic.cfgs[0]);
        if (gun != null) cfg.weaponCfg = gun;
        cfg.PutEnemy(P.transform.position + new Vector3(x, y), GameManager.Instance.mapDispatch.current);
        return UnityEngine.Object.FindObjectsOfType<EnemyController>().First(e => e.cfg == cfg);
    }
}
