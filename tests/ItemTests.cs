/*
 * Plays each item effect inside the running scene: items are dropped, picked up, stacked on the
 * player or fired at spawned enemies, and the results are read from HP, money, experience, enemy
 * state and the HUD. The helpers NewGame, Cfg, Live, Enemy, Cmd, At, Active and Txt come from
 * SceneTest. Timings are counted in frames passed to EngineLoop.RunFrames. The last test checks
 * the item configs' EffectRatio rules directly on fresh instances, without a scene.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The item jobs, each driven through the example's scene and commands, then the rules they rest on.
/// </summary>
public class ItemTests : SceneTest
{
    /// <summary>
    /// Path prefix of the HUD item slots. Slots are named Slot0, Slot1 and so on, each with an Item
    /// child.
    /// </summary>
    const string Hud = "GameUI/InfoCanvas/ItemScroll/";

    /// <summary>
    /// Shortcut to the inventory of the player P.
    /// </summary>
    static PlayerItem PI => P.playerItem;

    [Fact]
    public void DropsLandTowardTheFloorAreTakenOnTouchAndGoldAndOilFly()
    {
        NewGame();
        var key = Cfg<KeyItemCfg>();
        // Items appear one unit above the drop point and land two units toward a floor tile (down first); off
        // the map there is none and the item stays.
        var at = P.transform.position + new Vector3(1, 0);
        // The first drop sits one unit right of the player and lands one unit below that point: it
        // rises one unit, then moves two toward the floor. The second drop, far off the map, finds
        // no floor and stays one unit above its drop point, at y -49.
        key.PutItem(at, P, 1, GameManager.Instance.mapDispatch.current);
        key.PutItem(new Vector3(-50, -50, 0), P, 1, GameManager.Instance.mapDispatch.current);
        var item = Live<ItemOnMap>().Where(i => i.cfg == key).OrderBy(i => (i.transform.position - at).sqrMagnitude).First();
        var col = item.GetComponent<Collider2D>();
        // The collider stays off while the item is landing and is turned on once the landing has
        // finished.
        Assert.False(col.enabled);
        EngineLoop.RunFrames(20);
        Assert.True(col.enabled);
        Assert.Equal(at + Vector3.down, item.transform.position);
        Assert.Contains(Live<ItemOnMap>(), i => i.transform.position == new Vector3(-50, -49, 0));
        P.transform.position = item.transform.position;
        EngineLoop.RunFrames(2);
        Assert.Equal(1, PI.Count(key));
        Assert.False(item.gameObject.activeSelf);
        // Picking up an item launches a fly image on the HUD. It is hidden again by 40 frames
        // later, ending at anchored position (-800, 400).
        Assert.True(Active("GameUI/AbillityImgPool/FlyImg"));
        EngineLoop.RunFrames(40);
        Assert.False(Active("GameUI/AbillityImgPool/FlyImg"));
        Assert.Equal(new Vector2(-800, 400), ((RectTransform)At("GameUI/AbillityImgPool/FlyImg")).anchoredPosition);
        var money = P.playerMoney.Value;
        // Gold and oil are drawn to the player without being touched. Within 100 frames, 5 gold
        // adds 5 money and one oil adds 20 experience, and no gold is left on the map.
        Cfg<GoldCfg>().PutItem(P.transform.position + new Vector3(3, 0), P, 5);
        Cfg<OilCfg>().PutItem(P.transform.position + new Vector3(-3, 0), P, 1);
        EngineLoop.RunFrames(100);
        Assert.Equal((money + 5, 20), (P.playerMoney.Value, P.cfgCtrl.playerExp.Value));
        Assert.Empty(Live<GoldOnMap>());
        var rifle = MainManager.Instance.weaponDic.cfgs.OfType<WeaponCfg>().Last();
        var level = P.weaponManager.weaponList.First(w => w.cfg == rifle).num.Value;
        // A dropped weapon shows its count as "Lv 2", and picking it up raises that weapon's num
        // by the dropped count of 2.
        rifle.PutItem(P.transform.position + new Vector3(0, 3), P, 2, GameManager.Instance.mapDispatch.current);
        var dropped = Live<WeaponOnMap>().Single();
        Assert.Equal("Lv 2", dropped.numText.text);
        EngineLoop.RunFrames(20);
        P.transform.position = dropped.transform.position;
        EngineLoop.RunFrames(2);
        Assert.Equal(level + 2, P.weaponManager.weaponList.First(w => w.cfg == rifle).num.Value);
    }

    [Fact]
    public void StatItemsRaiseMaxHpSpeedAndDamageAndLowerTheDamageTaken()
    {
        NewGame();
        PI.AddItem(Cfg<IncreaseMaxHpCfg>(), 1);
        PI.AddItem(Cfg<IncreaseMaxHpCfg>(), 1);
        PI.AddItem(Cfg<IncreaseSpeedCfg>(), 1);
        PI.AddItem(Cfg<IncreaseSpeedCfg>(), 1);
        PI.AddItem(Cfg<IncreaseBAPCfg>(), 1);
        PI.AddItem(Cfg<IncreaseProtect>(), 1);
        // Two max HP items give 130 and two speed items give a speed of 10. One damage item makes
        // Damage 12, and one protection item turns a hit of 10 into a loss of 8, leaving 92.
        Assert.Equal((130f, 10f), (P.playerMaxHP.Value, P.m_MoveSpeed));
        // Six pickups still leave only one AnimEffect under the player.
        Assert.Single(P.GetComponentsInChildren<AnimEffect>());
        Assert.Equal(12, P.Damage(), 3);
        P.OnHit(10);
        Assert.Equal(92, P.playerHP.Value, 3);
    }

    [Fact]
    public void FoodCureAndSuckBloodHeal()
    {
        NewGame();
        P.playerHP.Value = 40;
        // Food with count 2 heals 40, from 40 to 80.
        Cfg<FoodCfg>().OnEatItem(P, 2);
        Assert.Equal(80f, P.playerHP.Value);
        PI.AddItem(Cfg<IncreaseCureCfg>(), 1);
        // The cure heals nothing in the first 150 frames, then 5 by frame 210, and shows a "5"
        // text effect.
        EngineLoop.RunFrames(150);
        Assert.Equal(80f, P.playerHP.Value);
        EngineLoop.RunFrames(60);
        Assert.Equal(85f, P.playerHP.Value);
        Assert.Contains(Live<ItemTextEffect>(), t => t.text.text == "5");
        PI.AddItem(Cfg<SuckBloodCfg>(), 1);
        // Sucking blood heals 1 from a hit of 10 and shows the amount as pure green text.
        Enemy(3, 0).OnAttacked(10, PI);
        Assert.Equal(86f, P.playerHP.Value);
        Assert.Contains(Live<ItemTextEffect>(), t => t.text.text == "1" && t.text.color.g == 1 && t.text.color.r == 0);
    }

    [Fact]
    public void StickHitsAnUnhurtEnemyHarderAndStunStopsItAWhile()
    {
        NewGame();
        PI.AddItem(Cfg<StickCfg>(), 1);
        PI.AddItem(Cfg<StunCfg>(), 1);
        var e = Enemy(6, 0);
        EngineLoop.RunFrames(30);
        // The stick makes a hit of 10 on the unhurt enemy leave it at 8, and the stun puts it to
        // sleep. A later hit of 1 removes exactly 1, so the extra stick damage applies only while
        // the enemy is unhurt.
        e.OnAttacked(10, PI);
        Assert.Equal((8f, EnemyState.sleep), (e.hp.Value, e.state.Value));
        Assert.Contains(Live<AnimEffect>(), a => a.name.StartsWith("StickHit"));
        e.OnAttacked(1, PI);
        Assert.Equal(7f, e.hp.Value);
        // The stun still holds after 90 more frames and has ended by 110, when the enemy is active
        // and has moved.
        EngineLoop.RunFrames(90);
        Assert.Equal(EnemyState.sleep, e.state.Value);
        var at = e.transform.position;
        EngineLoop.RunFrames(20);
        Assert.Equal(EnemyState.active, e.state.Value);
        Assert.NotEqual(at, e.transform.position);
    }

    [Fact]
    public void RocketHitsAnEnemyAndNetHitsThoseNearEachPeriod()
    {
        NewGame();
        PI.AddItem(Cfg<RocketCfg>(), 1);
        var far = Enemy(6, 0);
        // The rocket reaches the enemy six units away, leaving it at 8 HP, and its effect is gone
        // within 60 frames.
        Cfg<RocketCfg>().RocketEffect(P.firePt, PI);
        EngineLoop.RunFrames(60);
        Assert.Equal(8f, far.hp.Value);
        Assert.Empty(Live<RocketEffect>());
        PI.AddItem(Cfg<NetCfg>(), 1);
        var near = Enemy(-1, 1);
        // The net has not struck the nearby enemy after 90 frames but has by 105, taking it from
        // 20 to 8.
        EngineLoop.RunFrames(90);
        Assert.Equal(20f, near.hp.Value);
        EngineLoop.RunFrames(15);
        Assert.Equal(8f, near.hp.Value);
    }

    [Fact]
    public void DeadBombPushesAndDamagesTheEnemiesAroundAKill()
    {
        NewGame();
        PI.AddItem(Cfg<DeadBombCfg>(), 1);
        var a = Enemy(3, 0);
        var b = Enemy(3.6f, 0);
        var c = Enemy(-3, 0);
        // Killing enemy a explodes it for 12. b, 0.6 units away, drops from 20 to 8 and is pushed,
        // while c, six units away, stays at 20.
        a.OnAttacked(100, PI);
        Assert.Equal((8f, 20f), (b.hp.Value, c.hp.Value));
        Assert.NotEqual(Vector2.zero, b.GetComponent<Rigidbody2D>().velocity);
        Assert.Contains(Live<AnimEffect>(), x => x.name.StartsWith("DeadBomb"));
    }

    [Fact]
    public void PanelListsEveryItemHudSlotsFollowDragSwapsAndTheNoteShowsAndHides()
    {
        NewGame();
        var hp = Cfg<IncreaseMaxHpCfg>();
        var key = Cfg<KeyItemCfg>();
        PI.AddItem(hp, 2);
        PI.AddItem(key, 1);
        // Slots follow the order items were added: max HP first at "Lv 2", the key second at "Lv
        // 1", and the third slot empty.
        Assert.Equal(("Lv 2", "Lv 1", false), (Txt(Hud + "Slot0/Item/Count"), Txt(Hud + "Slot1/Item/Count"), Active(Hud + "Slot2/Item")));
        // Dragging the first slot's item and dropping it on the second slot swaps the two configs.
        Cmd("pointer " + Hud + "Slot0/Item begin 0 0");
        Cmd("pointer " + Hud + "Slot1 drop 0 0");
        Assert.Same(key, At(Hud + "Slot0/Item").GetComponent<ItemOnUI>().cfg);
        Assert.Same(hp, At(Hud + "Slot1/Item").GetComponent<ItemOnUI>().cfg);
        // Dropped outside any slot, the item is back in its slot when the drag ends.
        Cmd("pointer " + Hud + "Slot0/Item begin 0 0");
        Cmd("pointer " + Hud + "Item drag 40 40");
        Cmd("pointer " + Hud + "Item end 40 40");
        Assert.Same(key, At(Hud + "Slot0/Item").GetComponent<ItemOnUI>().cfg);
        Cmd("click " + Hud + "Slot1/Item");
        // Clicking an item opens the note with its name and description. Ten frames later the same
        // click closes it.
        Assert.Equal((true, "Max HP", "Max HP +30"), (Active("GameUI/ItemDesc/Note"), Txt("GameUI/ItemDesc/Note/Name"), Txt("GameUI/ItemDesc/Note/Desc")));
        Cmd("frames 10");
        Cmd("click " + Hud + "Slot1/Item");
        Assert.False(Active("GameUI/ItemDesc/Note"));
        Cmd("click GameUI/InfoCanvas/Ability");
        var rows = At("GameUI/PackageCanvas/Grid").GetComponentsInChildren<AbillityItem>();
        var cfgs = MainManager.Instance.itemDic.cfgs;
        // The package grid has one row per config in itemDic, in the same order, so a config's
        // index finds its row. An owned item shows its level with the grey icon off, and an
        // unowned one shows the grey icon.
        Assert.Equal(16, rows.Length);
        var row = rows[Array.IndexOf(cfgs, hp)];
        Assert.Equal(("Max HP", "Max HP +30", "2", false), (row.nameTxt.text, row.abilityTxt.text, row.lvTxt.text, row.iconGray.enabled));
        var bomb = rows[Array.IndexOf(cfgs, Cfg<DeadBombCfg>())];
        Assert.Equal(("Killed enemies explode for 12", true), (bomb.abilityTxt.text, bomb.iconGray.enabled));
    }

    [Fact]
    public void RatiosClampWhereCappedAndTheCureHealsEveryFourthCall()
    {
        ItemCfg[] capped = { ScriptableObject.CreateInstance<IncreaseMaxHpCfg>(), ScriptableObject.CreateInstance<IncreaseBAPCfg>(),
            ScriptableObject.CreateInstance<IncreaseProtect>() };
        foreach (var c in capped)
            Assert.Equal((0.2f, 1f, 0f), (c.EffectRatio(1), c.EffectRatio(10), c.EffectRatio(-5)));
        var speed = ScriptableObject.CreateInstance<IncreaseSpeedCfg>();
        // Speed gives 1 at any level, suck blood gives about 1 at level 10, and stun gives 4 at
        // level 3.
        Assert.Equal((1f, 1f), (speed.EffectRatio(1), speed.EffectRatio(5)));
        Assert.Equal(1f, ScriptableObject.CreateInstance<SuckBloodCfg>().EffectRatio(10), 3);
        Assert.Equal(4f, ScriptableObject.CreateInstance<StunCfg>().EffectRatio(3));
        var cure = ScriptableObject.CreateInstance<IncreaseCureCfg>();
        // The cure gives 13 on every fourth call and 0 otherwise.
        Assert.Equal(new[] { 0f, 0f, 0f, 13f, 0f }, Enumerable.Range(0, 5).Select(_ => cure.EffectRatio(2)));
        // EffectStr shows 13 without advancing the call count: the next three calls are the sixth
        // to eighth, and the eighth heals.
        Assert.Equal("13", cure.EffectStr(null, 2));
        Assert.Equal(new[] { 0f, 0f, 13f }, Enumerable.Range(0, 3).Select(_ => cure.EffectRatio(2)));
    }
}
