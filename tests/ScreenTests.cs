/*
 * Tests that drive the game's screens the way a player would, mostly by calling Play to reach a
 * running level from a save. They then issue text commands (click, key, toggle, slider, frames)
 * and check which canvases are active and what GameState holds. DataStore.Instance carries saved
 * progress and settings across the several Play calls inside one test. That lets tests check what
 * survives leaving and restarting. The system-language variable set by one test is cleared in
 * Dispose.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The screens, each driven through the example's scene and commands.
/// </summary>
public class ScreenTests : SceneTest
{
    public override void Dispose()
    {
        base.Dispose();
        // Clearing the language variable after base cleanup keeps a language chosen by
        // MenuAndHudInTheSystemLanguage from reaching later tests.
        Environment.SetEnvironmentVariable("UNITY_SYSTEM_LANGUAGE", null);
    }

    // A saved game, continued: the map is entered at once.
    static void Play()
    {
        Start(claim: true);
        // A fresh store has exp 0, so the code stores exp 1, saves and starts again. The scene
        // then always begins from a store with progress, which Continue loads.
        if (DataStore.Instance.exp == 0)
        {
            DataStore.Instance.exp = 1;
            DataStore.Instance.SaveToJSON();
            Start(claim: true);
        }
        Cmd("click Menu/StartObj/Start");
        Cmd("click Menu/SingleOrMulti/Single");
        Cmd("click Menu/SingleModeSelect/Panel/Continue");
        EngineLoop.RunFrames(3);
    }

    /// <summary>
    /// Reads the current value of the reactive game state, so each assertion sees the state after
    /// the last command.
    /// </summary>
    static GameState State => GameManager.Instance.gameStatus.gameState.Value;
    static string Label(string path) => At(path + "/Label").GetComponent<Text>().text;
    const string pause = "GameUI/PauseCanvas/Pause/";

    /// <summary>
    /// A paused screen must show its own canvas in place of the HUD, so the info, joystick and
    /// weapon canvases are all required to be off.
    /// </summary>
    static void AssertPaused(string canvas)
    {
        Assert.Equal(GameState.InLevelPause, State);
        Assert.True(Active("GameUI/" + canvas));
        foreach (var c in new[] { "InfoCanvas", "JoystickCanvas", "WeaponCanvas" }) Assert.False(Active("GameUI/" + c));
    }

    static void AssertBack()
    {
        Assert.Equal(GameState.InLevel, State);
        Assert.True(Active("GameUI/InfoCanvas"));
        Assert.False(Active("GameUI/PauseCanvas"));
    }

    [Fact]
    public void PauseBackEscapeAndHome()
    {
        Play();
        Cmd("click GameUI/InfoCanvas/Pause");
        AssertPaused("PauseCanvas");
        Cmd("click " + pause + "Buttons/Back");
        AssertBack();
        // Escape toggles the pause screen both ways, just as the Pause and Back buttons do.
        Cmd("key Escape");
        AssertPaused("PauseCanvas");
        Cmd("key Escape");
        AssertBack();
        // Escape reopens the pause screen so that its Home button can be reached.
        Cmd("key Escape");
        Cmd("click " + pause + "Buttons/Home");
        Assert.True(Active(pause + "BackQuery"));
        // Escape on the leave query goes back to the pause buttons instead of closing the pause
        // screen.
        Cmd("key Escape");
        Assert.True(Active(pause + "Buttons"));
        Cmd("frames 11");
        Cmd("click " + pause + "Buttons/Home");
        Cmd("frames 11");
        Cmd("click " + pause + "BackQuery/No");
        Assert.True(Active(pause + "Buttons"));
        Assert.False(Active(pause + "BackQuery"));
        Cmd("frames 11");
        Cmd("click " + pause + "Buttons/Home");
        Cmd("frames 11");
        // Time is slowed to 0.5 here so that the later check of 1 proves leaving restores the time
        // scale.
        Time.timeScale = 0.5f;
        var heard = new List<GameState>();
        // A UniRx ReactiveProperty first sends its current value on subscribe, which is why
        // InLevelPause heads the list. Disposing the subscription stops recording after the two
        // frames.
        using (GameManager.Instance.gameStatus.gameState.Subscribe(heard.Add))
        {
            Cmd("click " + pause + "BackQuery/Yes");
            Cmd("frames 2");
        }
        // One switch to the menu: the GameManager of Play's earlier scene no longer hears the restart.
        Assert.Equal(new[] { GameState.InLevelPause, GameState.Restart, GameState.InLevel, GameState.Pause }, heard);
        Assert.Equal(1, Time.timeScale);
        Assert.True(Active("Menu"));
        Assert.False(Active("GameUI"));
        // activeSelf shows the pause canvas itself was switched off, not merely hidden because its
        // GameUI parent is inactive.
        Assert.False(At("GameUI/PauseCanvas").gameObject.activeSelf);
        Assert.True(Active("Menu/StartObj"));
        Cmd("frames 100");
        Cmd("click Menu/StartObj/Start");
        Cmd("click Menu/SingleOrMulti/Single");
        Cmd("click Menu/SingleModeSelect/Panel/Continue");
        Cmd("frames 3");
        // After re-entering from the menu, the pause screen opens on its buttons again, not on the
        // query left open before.
        Cmd("click GameUI/InfoCanvas/Pause");
        Assert.True(Active(pause + "Buttons"));
        Assert.False(Active(pause + "BackQuery"));
    }

    [Fact]
    public void BooksOpenPauseAndClose()
    {
        Play();
        // Each HUD book button must pause the game with its own canvas, and Escape must close it
        // and resume.
        foreach (var (btn, canvas) in new[] { ("Ability", "PackageCanvas"), ("EnemyBook", "EnemyBookCanvas"), ("GunBook", "GunBookCanvas"), ("AbbyBook", "AbbyBookCanvas") })
        {
            Cmd("click GameUI/InfoCanvas/" + btn);
            AssertPaused(canvas);
            Cmd("key Escape");
            AssertBack();
            Assert.False(Active("GameUI/" + canvas));
        }
        Cmd("click GameUI/InfoCanvas/AbbyBook");
        // The pet book lists 16 entries, and the third child (index 2) is named Pet.
        Assert.Equal(16, At("GameUI/AbbyBookCanvas/Grid").childCount);
        Assert.Equal("Pet", At("GameUI/AbbyBookCanvas/Grid").GetChild(2).Find("Name").GetComponent<TMP_Text>().text);
        Cmd("click GameUI/AbbyBookCanvas/Back");
        AssertBack();
    }

    [Fact]
    public void SettingsSurviveLeavingAndANewStart()
    {
        const string set = "GameUI/PauseCanvas/Setting/";
        // Run 0 changes the settings. Run 1 reopens them in the same level without Play. Run 2
        // starts the game again, so the values must survive both leaving the panel and a new
        // start.
        for (int run = 0; run < 3; run++)
        {
            if (run != 1) Play();
            Cmd("frames 11");
            // Escape opens the pause screen, whose Setting button leads to the settings panel.
            Cmd("key Escape");
            Cmd("click " + pause + "Buttons/Setting");
            Cmd("frames 1");
            if (run == 0)
            {
                Assert.False(At(set + "Dir8").GetComponent<Toggle>().isOn);
                Assert.True(At(set + "AutoFocus").GetComponent<Toggle>().isOn);
                Cmd("toggle " + set + "Dir8 on");
                Cmd("toggle " + set + "AutoFocus off");
                Cmd("toggle " + set + "FixJoystick on");
                Cmd("slider " + set + "Music -20");
                Cmd("toggle " + set + "SfxOn off");
            }
            else
            {
                Assert.True(At(set + "Dir8").GetComponent<Toggle>().isOn);
                Assert.False(At(set + "AutoFocus").GetComponent<Toggle>().isOn);
                Assert.True(At(set + "FixJoystick").GetComponent<Toggle>().isOn);
                Assert.Equal(-20, At(set + "Music").GetComponent<Slider>().value);
                // Turning SfxOn off in run 0 shows up later as the sound-effects slider resting at
                // -80.
                Assert.Equal(-80, At(set + "Sfx").GetComponent<Slider>().value);
                Assert.True(MainPlayer.Instance.player.handFocusValue.prop.Value);
                Assert.True(MainPlayer.Instance.player.enable8dirValue.prop.Value);
            }
            Cmd("click " + set + "Back");
            AssertBack();
        }
    }

    [Fact]
    public void GuideStepsOnAFirstRunOnly()
    {
        Play();
        Assert.True(Active("GameUI/Guide/Step0"));
        Assert.False(Active("GameUI/Guide/Step1"));
        Assert.Equal("Move with the left stick", At("GameUI/Guide/Step0/Text").GetComponent<Text>().text);
        // Fifty frames pass before acting on the first guide step.
        Cmd("frames 50");
        Cmd("toggle GameUI/Guide/AutoFocus off");
        Cmd("click GameUI/Guide/Next");
        Assert.False(Active("GameUI/Guide/Step0"));
        Assert.True(Active("GameUI/Guide/Step1"));
        // On the second step Next stays hidden until enough frames have passed; after 51 more
        // frames it shows.
        Assert.False(Active("GameUI/Guide/Next"));
        Cmd("frames 51");
        Assert.True(Active("GameUI/Guide/Next"));
        Cmd("click GameUI/Guide/Next");
        Assert.False(Active("GameUI/Guide"));
        // The guide's own AutoFocus toggle writes straight into the stored hand-focus setting.
        Assert.True(DataStore.Instance.handFocusValue);
        // A second Play with the same store must not show the guide again.
        Play();
        Assert.False(Active("GameUI/Guide"));
    }

    [Fact]
    public void KeysPAndG()
    {
        Play();
        Cmd("key P");
        Assert.Equal(GameState.InLevelPause, State);
        Cmd("key G");
        Assert.Equal(GameState.InLevel, State);
    }

    [Fact]
    public void LoadingCoverOverAMapChange()
    {
        Play();
        var cover = At("GameUI/Loading/Cover").GetComponent<Image>();
        // Forty frames after entering, the loading cover is fully clear.
        Cmd("frames 40");
        Assert.Equal(0, cover.color.a);
        MainManager.Instance.OnCutSceneEnd();
        // OnCutSceneEnd fades the cover in: above 0.8 alpha after 14 frames, then back to 0 after
        // 17 more.
        Cmd("frames 14");
        Assert.True(cover.color.a > 0.8f);
        Cmd("frames 17");
        Assert.Equal(0, cover.color.a);
    }

    [Fact]
    public void MenuAndHudInTheSystemLanguage()
    {
        // Traditional Chinese expects English text and the English font but its own logo, while
        // Simplified Chinese gets its own text, logo and font.
        foreach (var (lang, start, pauseLabel, logo) in new[] { ("English", "Start", "Pause", "En"), ("ChineseSimplified", "开始", "暂停", "Cn"), ("ChineseTraditional", "Start", "Pause", "CnTc") })
        {
            Environment.SetEnvironmentVariable("UNITY_SYSTEM_LANGUAGE", lang);
            Play();
            Assert.Equal(start, Label("Menu/StartObj/Start"));
            Assert.Equal(pauseLabel, Label("GameUI/InfoCanvas/Pause"));
            foreach (var o in new[] { "En", "Cn", "CnTc" }) Assert.Equal(o == logo, At("Menu/Logo/" + o).gameObject.activeSelf);
            Assert.Equal(lang == "ChineseSimplified" ? "ChineseSimplified font" : "English font", I18n.font.name);
        }
        // After the loop the language is still ChineseTraditional, so the settings label must come
        // out in English with the English font.
        Cmd("key Escape");
        Assert.True(Active("GameUI/PauseCanvas"));
        Cmd("click " + pause + "Buttons/Setting");
        Cmd("frames 1");
        Assert.Equal("Auto focus", At("GameUI/PauseCanvas/Setting/AutoFocus/Label").GetComponent<TMP_Text>().text);
        Assert.Equal("English font", At("GameUI/PauseCanvas/Setting/AutoFocus/Label").GetComponent<TMP_Text>().font.name);
    }

    [Fact]
    public void CharactersSortByFeetAndPetAppearsAtThePlayer()
    {
        Play();
        var player = MainPlayer.Instance.transform;
        player.position = new Vector3(3, 1.93f, 0);
        EngineLoop.RunFrames(1);
        // Sorting order is -round(16·y - 6.4). For y = 1.93: 30.88 - 6.4 = 24.48, which rounds to
        // 24, giving order -24.
        Assert.Equal(-Mathf.RoundToInt(player.position.y * 16 - 0.4f * 16), player.GetComponent<SpriteRenderer>().sortingOrder);
        // A pet prefab taken from the first pet item config appears at the player's position when
        // instantiated.
        var pet = UnityEngine.Object.Instantiate(GameManager.Instance.itemDic.cfgs.OfType<PetItemCfg>().First().petCfg.petPrefab);
        Assert.Equal(player.position, pet.transform.position);
    }

    [Fact]
    public void ProgressBarFollowsItsValueUntilNegative()
    {
        EngineLoop.Reset();
        var bar = new GameObject("Bar").AddComponent<ProgressBar>();
        bar.foregroundImage = bar.gameObject.AddComponent<Image>();
        var value = new ReactiveProperty<float>(0.5f);
        bar.Init(value);
        // Six frames let the bar take the first value, so its fill matches 0.5.
        EngineLoop.RunFrames(6);
        Assert.Equal(0.5f, bar.foregroundImage.fillAmount);
        // Once the value goes negative, the bar stops following it, and the later 0.8 leaves the
        // fill at 0.5.
        value.Value = -1;
        value.Value = 0.8f;
        EngineLoop.RunFrames(6);
        Assert.Equal(0.5f, bar.foregroundImage.fillAmount);
    }

    [Fact]
    public void AsyncOperationProgressEveryFrameThenCompletes()
    {
        EngineLoop.Reset();
        var op = new AsyncOperation { progress = 0.1f };
        var seen = new List<float>();
        var done = false;
        // The observable reports progress once per frame and completes after isDone is set.
        op.ToObservable().Subscribe(seen.Add, () => done = true);
        EngineLoop.RunFrames(2);
        op.progress = 0.5f;
        EngineLoop.RunFrames(1);
        op.progress = 1;
        op.isDone = true;
        EngineLoop.RunFrames(2);
        Assert.True(done);
        // Only the last four values are compared: two frames at 0.1, one at 0.5, then 1 on the
        // frame it completes.
        Assert.Equal(new[] { 0.1f, 0.1f, 0.5f, 1f }, seen.Skip(seen.Count - 4));
    }

    [Fact]
    public void SaveSettingWritesOnlyOnAChange()
    {
        Start(claim: true);
        // Saves are counted from the log lines the store writes, so unchanged settings must add
        // none.
        int Saves() => log.Count(s => s.StartsWith("Saving DataStore to"));
        var n = Saves();
        // These values match the stored ones, so neither call writes.
        DataStore.Instance.SaveSetting(false, false, false);
        DataStore.Instance.SaveAutoFocusSetting(false);
        Assert.Equal(n, Saves());
        // Each call changes one value, so each writes once, giving n + 2.
        DataStore.Instance.SaveSetting(false, false, true);
        DataStore.Instance.SaveAutoFocusSetting(true);
        Assert.Equal(n + 2, Saves());
    }
}
