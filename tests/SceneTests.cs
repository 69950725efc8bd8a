/*
 * Starts the example's scene through the menu and checks the login prize panel, daily prize
 * storage, single-player entry, continuing a saved game, the quit dialog and the link buttons. It
 * also checks how the command host treats disabled clicks, repeated names and bad input. Save
 * writes a DataStore to JSON before Start so that the next start reads it. Each test calls Start,
 * claims the prize with ClaimAndClose when it needs the start menu, then clicks through object
 * paths and steps frames.
 */
using System;
using TMPro;
using UnityEngine;
using Xunit;

/// <summary>
/// The jobs of the start, each driven through the example's scene and commands.
/// </summary>
public class SceneTests : SceneTest
{
    /// <summary>
    /// Builds a fresh DataStore, lets the caller set its fields, then saves it so that the next
    /// Start loads those values.
    /// </summary>
    static void Save(Action<DataStore> set)
    {
        var d = ScriptableObject.CreateInstance<DataStore>();
        set(d);
        d.SaveToJSON();
    }

    [Fact]
    public void GameStartsWithMenuThenPrizePanel()
    {
        Start();
        Assert.True(Active("Menu"));
        Assert.True(Active("Menu/LoginPrizePanel"));
        Assert.False(Active("Menu/StartObj"));
        var grid = At("Menu/LoginPrizePanel/Grid");
        // The panel lists 5 days; only day 1's Get button is enabled, and Close stays hidden until
        // a prize is claimed.
        Assert.Equal(5, grid.childCount);
        Assert.Equal("Day 1", grid.GetChild(0).Find("Day").GetComponent<TMP_Text>().text);
        Assert.True(grid.GetChild(0).Find("Get").GetComponent<UnityEngine.UI.Button>().enabled);
        Assert.False(grid.GetChild(1).Find("Get").GetComponent<UnityEngine.UI.Button>().enabled);
        Assert.False(Active("Menu/LoginPrizePanel/Close"));
    }

    [Fact]
    public void DailyPrizeIsStoredAndNotOfferedTwiceADay()
    {
        Start();
        ClaimAndClose();
        // Claiming stores 100 gold; a second start on the same day skips the panel, pays nothing
        // more and counts no extra day.
        Assert.Equal(100, DataStoreLogin.Instance.initGold);
        Assert.True(Active("Menu/StartObj"));
        Start();
        Assert.False(Active("Menu/LoginPrizePanel"));
        Assert.True(Active("Menu/StartObj"));
        Assert.Equal(100, DataStoreLogin.Instance.initGold);
        Assert.Equal(1, DataStoreLogin.Instance.loginDayCount);
        // The LoginPrize button reopens the panel on demand.
        Cmd("click Menu/StartObj/LoginPrize");
        Assert.Equal("Slot 2", At("Menu/LoginPrizePanel/WeaponFrames/Frame2/Text").GetComponent<TMP_Text>().text);
    }

    [Fact]
    public void SinglePlayerPlaysIntroThenMapOrShowsModeSelection()
    {
        Start();
        ClaimAndClose();
        Cmd("click Menu/StartObj/Start");
        Cmd("click Menu/SingleOrMulti/Single");
        Assert.True(Active("Menu/Intro"));
        // After 152 frames the intro has run its story and the menu is gone; the player stands on
        // the map's born point, with the claimed 100 as money.
        EngineLoop.RunFrames(152);
        Assert.Contains("AfterStory", log);
        Assert.False(Active("Menu"));
        Assert.True(Active("GameUI/InfoCanvas"));
        var map = GameManager.Instance.mapDispatch.current;
        Assert.Equal(map.bornPt.position, MainPlayer.Instance.transform.position);
        Assert.Equal("100/100", Txt("GameUI/InfoCanvas/TopBar/HP"));
        Assert.Equal("100", Txt("GameUI/InfoCanvas/TopBar/Money"));
        Assert.Equal("Lv 0", Txt("GameUI/InfoCanvas/TopBar/Level"));

        // A save with one finished round makes Single show mode selection instead of the intro,
        // with one star for that round.
        Save(d => { d.exp = 50; d.finishRound = 1; });
        Start();
        Cmd("click Menu/StartObj/Start");
        Cmd("click Menu/SingleOrMulti/Single");
        Assert.True(Active("Menu/SingleModeSelect"));
        Assert.False(Active("Menu/Intro"));
        Assert.Equal(1, At("Menu/SingleModeSelect/Panel/FinishStar").childCount);
        // Leaving with Escape and coming back after 60 frames still shows one star, not a second
        // set.
        Cmd("key Escape");
        Cmd("frames 60");
        Cmd("click Menu/StartObj/Start");
        Cmd("click Menu/SingleOrMulti/Single");
        Assert.Equal(1, At("Menu/SingleModeSelect/Panel/FinishStar").childCount);
    }

    [Fact]
    public void ContinueRestoresTheSavedGame()
    {
        Save(d =>
        {
            d.level = 2; d.exp = 500; d.money = 77; d.chapterNum = 1; d.travelTime = 0;
            // Item 101 with a count of 3 becomes the current weapon's count, and one of the other
            // two items counts as a pet.
            d.itemIdNumArray = new[] { new ItemIdAndNum { id = 101, num = 3 }, new ItemIdAndNum { id = 3, num = 1 }, new ItemIdAndNum { id = 7, num = 1 } };
        });
        Start();
        ClaimAndClose();
        Cmd("click Menu/StartObj/Start");
        Cmd("click Menu/SingleOrMulti/Single");
        Cmd("click Menu/SingleModeSelect/Panel/Continue");
        EngineLoop.RunFrames(3);
        var p = MainPlayer.Instance.player;
        Assert.Equal(2, p.cfgCtrl.playerLevel.Value);
        Assert.Equal(500, p.cfgCtrl.playerExp.Value);
        Assert.Equal(77, p.playerMoney.Value);
        Assert.Equal(3, p.weaponManager.weapon.Value.num.Value);
        Assert.Equal(1, p.playerItem.petNum);
        Assert.Equal("77", Txt("GameUI/InfoCanvas/TopBar/Money"));
        Assert.Equal("Lv 2", Txt("GameUI/InfoCanvas/TopBar/Level"));
        // Level 2 gives a maximum HP of 140.
        Assert.Equal("140/140", Txt("GameUI/InfoCanvas/TopBar/HP"));
        Assert.Equal(1, GameManager.Instance.levelModel.chapterNum.Value);
        // No failed coroutine start may be logged while the save is loaded.
        Assert.DoesNotContain(log, s => s.StartsWith("Coroutine couldn't"));
    }

    [Fact]
    public void EscapeOpensQuitDialogCancelReturnsConfirmQuits()
    {
        Start();
        ClaimAndClose();
        Cmd("key Escape");
        Assert.True(Active("Menu/Quit"));
        Cmd("click Menu/Quit/No");
        Assert.False(Active("Menu/Quit"));
        Assert.True(Active("Menu/StartObj"));
        Cmd("key Escape");
        // The dialog is opened again and confirmed after 11 frames; Yes asks the engine loop to
        // quit.
        EngineLoop.RunFrames(11);
        Cmd("click Menu/Quit/Yes");
        Assert.True(EngineLoop.quitRequested);
    }

    [Fact]
    public void SocialAndUpdateButtonsOpenTheirAddresses()
    {
        Start();
        ClaimAndClose();
        // The Update button stays hidden unless Start is given an update address, and each link
        // button logs an OpenURL with its address.
        Assert.False(Active("Menu/StartObj/Update"));
        Cmd("click Menu/StartObj/Weibo");
        Cmd("click Menu/StartObj/Twitter");
        Cmd("click Menu/StartObj/Qzone");
        Assert.Contains("OpenURL https://social.example/qzone/studio", log);
        Assert.Contains("OpenURL https://social.example/weibo/studio", log);
        Assert.Contains("OpenURL https://social.example/twitter/studio", log);
        Start("https://update.example/app");
        Cmd("click Menu/StartObj/Update");
        Assert.Contains("OpenURL https://update.example/app", log);
    }

    [Fact]
    public void HostRefusesDisabledClicksReachesTheNthItemAndLogsHandlerErrors()
    {
        Start();
        ClaimAndClose();
        // Moving the last login back by one day makes the next start offer day 2.
        DataStoreLogin.Instance.lastLoginDayStr = DateTime.Today.AddDays(-1).ToString();
        DataStoreLogin.Instance.SaveToJSON();
        Start();
        // The plain name reaches the first item, which is already claimed, so the click is refused
        // and the gold stays at 100; the #2 suffix reaches the second item, which pays another
        // 100.
        Cmd("click Menu/LoginPrizePanel/Grid/LoginPrizeItem(Clone)/Get");
        Assert.Equal(100, DataStoreLogin.Instance.initGold);
        Cmd("click Menu/LoginPrizePanel/Grid/LoginPrizeItem(Clone)#2/Get");
        Assert.Equal(200, DataStoreLogin.Instance.initGold);
        Cmd("frames 1");
        Cmd("click Menu/LoginPrizePanel/Close");
        Cmd("click Menu/StartObj/Start");
        Cmd("click Menu/SingleOrMulti/Single");
        EngineLoop.RunFrames(160);
        // A drop with no slot to send the occupant back to is refused, the occupant kept.
        var held = At("GameUI/InfoCanvas/ItemScroll/Slot2/Item");
        Cmd("pointer GameUI/InfoCanvas/ItemScroll/Slot2 drop 0 0");
        Assert.Same(held, At("GameUI/InfoCanvas/ItemScroll/Slot2/Item"));
        // The refused drop must not raise a null reference either.
        Assert.DoesNotContain(log, s => s.StartsWith("System.NullReferenceException"));
        // A frame count that is not a number is caught and logged as a FormatException rather than
        // thrown.
        Cmd("frames x");
        Assert.Contains(log, s => s.StartsWith("System.FormatException"));
    }
}
