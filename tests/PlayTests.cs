/*
 * Drives a fresh game through text commands and frame stepping, then checks movement, firing,
 * dashing, weapon slots, enemy states, damage, experience, losing and restarting. It checks them
 * through scene objects and the player's reactive values. Each scene test calls NewGame first,
 * gives input with Cmd, advances time with EngineLoop.RunFrames and reads the UI through path
 * helpers such as Txt, Fill and Active. The last tests also build move states and an EnemyMove
 * directly, reaching private members through reflection, so that utility scores, state choice and
 * wall reflection are checked on their own before being confirmed in a running game.
 */
using System;
using System.Linq;
using System.Reflection;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The playing jobs, each driven through the example's scene and commands, then the rules they rest on.
/// </summary>
public class PlayTests : SceneTest
{
    /// <summary>
    /// Path prefix of the weapon slot objects; a slot name such as Slot0 is appended, with Count
    /// and Select as its children.
    /// </summary>
    const string Slots = "GameUI/WeaponCanvas/WeaponScroll/";

    /// <summary>
    /// Reads the enemy's current move state from its EnemyMove state stream, so a test sees the
    /// state chosen at that frame.
    /// </summary>
    static MoveState State(EnemyController e) => e.GetComponent<EnemyMove>().stateStream.Value;

    [Fact]
    public void MoveFollowsTheStickIn4DirectionsAndStopsAtZero()
    {
        NewGame();
        var p0 = P.transform.position;
        Cmd("axis 1 0.6");
        EngineLoop.RunFrames(25);
        var p1 = P.transform.position;
        // In 4-direction mode the stick's 0.6 vertical part is dropped, so only x changes over the
        // 25 frames, by about 2.4 units.
        Assert.InRange(p1.x - p0.x, 2.3f, 2.5f);
        Assert.Equal(p0.y, p1.y);
        Cmd("axis 0 0");
        // Two frames let the stop take effect before p2 is sampled; the 20 frames after that must
        // leave the position unchanged.
        EngineLoop.RunFrames(2);
        var p2 = P.transform.position;
        EngineLoop.RunFrames(20);
        Assert.Equal(p2, P.transform.position);
        // With 8-direction mode on, a diagonal stick moves both axes at once, here left and up
        // from p2.
        P.enable8dirValue.prop.Value = true;
        Cmd("axis -1 1");
        EngineLoop.RunFrames(10);
        Assert.True(P.transform.position.x < p2.x && P.transform.position.y > p2.y);
    }

    [Fact]
    public void FireHitsAlongTheDragOrTheNearestEnemyAndFire1Fires()
    {
        NewGame();
        // Both enemies start at 20 HP and each hit takes 10; the right one is 4 away and the upper
        // one 3 away, so the upper one is the nearest.
        var right = Enemy(4, 0);
        var up = Enemy(0, 3);
        // With hand focus on, the drag of 30 along x aims right, so only the right enemy is hit
        // even though the upper one is closer.
        P.handFocusValue.prop.Value = true;
        Cmd("pointer GameUI/JoystickCanvas/Fire down 0 0");
        Cmd("pointer GameUI/JoystickCanvas/Fire drag 30 0");
        EngineLoop.RunFrames(2);
        Cmd("pointer GameUI/JoystickCanvas/Fire up 0 0");
        Assert.Equal((10f, 20f), (right.hp.Value, up.hp.Value));
        EngineLoop.RunFrames(15);
        // With hand focus off, a tap with no drag aims at the nearest enemy, so the upper one at 3
        // drops from 20 to 10.
        P.handFocusValue.prop.Value = false;
        Cmd("pointer GameUI/JoystickCanvas/Fire down 0 0");
        EngineLoop.RunFrames(2);
        Cmd("pointer GameUI/JoystickCanvas/Fire up 0 0");
        Assert.Equal((10f, 10f), (right.hp.Value, up.hp.Value));
        EngineLoop.RunFrames(15);
        // Fire1 aims the same way as the untargeted tap, hitting the nearest enemy again and
        // taking it to 0.
        Cmd("button Fire1 down");
        EngineLoop.RunFrames(2);
        Cmd("button Fire1 up");
        Assert.Equal((10f, 0f), (right.hp.Value, up.hp.Value));
    }

    [Fact]
    public void JumpDashesOncePerCoolTimeAndTheImageRefills()
    {
        NewGame();
        var x0 = P.transform.position.x;
        Cmd("button Jump down");
        EngineLoop.RunFrames(1);
        Cmd("button Jump up");
        EngineLoop.RunFrames(10);
        var x1 = P.transform.position.x;
        // One press dashes about 2 units and empties the cooldown image.
        Assert.InRange(x1 - x0, 1.5f, 2.5f);
        Assert.InRange(Fill("GameUI/JoystickCanvas/JumpCD/CD"), 0f, 0.3f);
        Cmd("button Jump down");
        EngineLoop.RunFrames(1);
        Cmd("button Jump up");
        EngineLoop.RunFrames(10);
        // A second press inside the cooldown does not move the player at all.
        Assert.Equal(x1, P.transform.position.x);
        EngineLoop.RunFrames(50);
        // After 50 more frames the cooldown image is full again.
        Assert.Equal(1f, Fill("GameUI/JoystickCanvas/JumpCD/CD"));
    }

    [Fact]
    public void SelectedSlotBecomesCurrentAndKRaisesEveryLevel()
    {
        NewGame();
        var wm = P.weaponManager;
        // The new game starts with weapon 101 current. Clicking Slot1 makes its weapon, 102,
        // current, moves the Select marker and shows that weapon's icon on the bullet counter.
        Assert.Equal(101, wm.weapon.Value.cfg.id);
        Cmd("click " + Slots + "Slot1");
        Assert.Equal(102, wm.weapon.Value.cfg.id);
        Assert.True(Active(Slots + "Slot1/Select"));
        Assert.False(Active(Slots + "Slot0/Select"));
        Assert.Same(wm.weapon.Value.cfg.icon, At("GameUI/WeaponCanvas/BulletCount/Icon").GetComponent<Image>().sprite);
        // K raises every slot's level, not only the current slot's: both go from Lv 1 to Lv 2.
        Cmd("key K");
        Assert.Equal("Lv 2", Txt(Slots + "Slot0/Count"));
        Assert.Equal("Lv 2", Txt(Slots + "Slot1/Count"));
    }

    [Fact]
    public void EnemiesIdleChaseAttackSleepAndCircleAndTheirBulletsLowerHP()
    {
        NewGame();
        var far = Enemy(0, 20);
        var near = Enemy(-5, 0);
        // After 10 frames the enemy 20 away is still idle while the one 5 away is chasing.
        EngineLoop.RunFrames(10);
        Assert.IsType<IdleState>(State(far));
        Assert.IsType<CatchState>(State(near));
        EngineLoop.RunFrames(250);
        Assert.IsType<AttackState>(State(near));
        // By 250 frames the near enemy has closed in and is attacking, and its bullets have taken
        // HP; the top bar shows the HP rounded to a whole number over 100.
        Assert.True(P.playerHP.Value < 100);
        Assert.Equal(Mathf.RoundToInt(P.playerHP.Value) + "/100", Txt("GameUI/InfoCanvas/TopBar/HP"));
        // Paused, nothing moves or hurts; Back goes on.
        Cmd("key Escape");
        var (hp, at) = (P.playerHP.Value, near.transform.position);
        EngineLoop.RunFrames(100);
        Assert.Equal((hp, at), (P.playerHP.Value, near.transform.position));
        Cmd("key Escape");
        EngineLoop.RunFrames(100);
        Assert.True(P.playerHP.Value < hp);
        // The spawn-point map's bat sleeps far off, circles the player within 5 and, killed, drops a rifle.
        Cmd("enter 5");
        EngineLoop.RunFrames(10);
        var bat = GameManager.Instance.mapDispatch.current.GetComponentInChildren<EnemyController>();
        Assert.IsType<SleepState>(State(bat));
        // Placing the player 4 to the bat's right, within 5, wakes it into PatrolState.
        P.transform.position = bat.transform.position + Vector3.right * 4;
        EngineLoop.RunFrames(10);
        Assert.IsType<PatrolState>(State(bat));
        // A 20-point hit kills the bat, leaving exactly one live weapon on the map, with the
        // second weapon config.
        bat.OnHit(20);
        Assert.Same(MainManager.Instance.weaponDic.cfgs[1], Live<WeaponOnMap>().Single().cfg);
    }

    [Fact]
    public void HitsFloatTheDamageAndAKillPaysExpAndDropsTheItem()
    {
        NewGame();
        var e = Enemy(3, 0);
        Cmd("button Fire1 down");
        EngineLoop.RunFrames(2);
        Cmd("button Fire1 up");
        // The nearest enemy, 3 away, takes one 10-point hit, and an active floating text shows 10.
        Assert.Equal(10, e.hp.Value);
        Assert.Contains(UnityEngine.Object.FindObjectsOfType<HurtText>(), h => h.gameObject.activeSelf && h.text.text == "10");
        // With 1595 experience the top bar shows Lv 3 and a part-filled bar after 15 frames.
        P.cfgCtrl.playerExp.Value = 1595;
        EngineLoop.RunFrames(15);
        Assert.Equal("Lv 3", Txt("GameUI/InfoCanvas/TopBar/Level"));
        Assert.True(Fill("GameUI/InfoCanvas/TopBar/ExpBar") < 1);
        Cmd("button Fire1 down");
        EngineLoop.RunFrames(2);
        Cmd("button Fire1 up");
        // The second hit kills and hides the enemy and pays 10 experience, from 1595 to 1605,
        // which then shows as Max with a full bar.
        Assert.Equal(EnemyState.dead, e.state.Value);
        Assert.False(e.gameObject.activeSelf);
        Assert.Equal(1605, P.cfgCtrl.playerExp.Value);
        EngineLoop.RunFrames(10);
        Assert.Equal("Max", Txt("GameUI/InfoCanvas/TopBar/Level"));
        Assert.Equal(1, Fill("GameUI/InfoCanvas/TopBar/ExpBar"));
        // The enemy's item is dropped within 3.5 units of where it died.
        Assert.Contains(UnityEngine.Object.FindObjectsOfType<ItemOnMap>(), i => i.gameObject.activeInHierarchy
            && i.cfg == e.cfg.item && Vector3.Distance(i.transform.position, e.transform.position) < 3.5f);
    }

    [Fact]
    public void LosingShowsTheNoteAndRestartGoesToTheMenuThenANewGameStartsClean()
    {
        NewGame();
        // Experience, a K level-up, a placed item, inventory items and money are all set up so
        // that Restart has something to clear.
        P.cfgCtrl.playerExp.Value = 500;
        Cmd("key K");
        // 150 damage exceeds the 100 HP and brings up the lose note.
        P.OnHit(150);
        Assert.True(Active("GameUI/EndLose"));
        MainManager.Instance.itemDic.cfgs[0].PutItem(P.transform.position + new Vector3(4, 0), P, 2, GameManager.Instance.mapDispatch.current);
        EngineLoop.RunFrames(1);
        var onMap = Live<ItemOnMap>();
        Assert.NotEmpty(onMap);
        P.playerItem.AddItem(ScriptableObject.CreateInstance<IncreaseProtect>(), 2);
        P.playerItem.AddItem(Cfg<IncreaseSpeedCfg>(), 1);
        P.playerMoney.Value = 500;
        // Restart clears map items, inventory, weapons and money at once, before any frame runs;
        // the menu comes back after 3 frames.
        Cmd("click GameUI/EndLose/Restart");
        Assert.All(onMap, i => Assert.False(i.gameObject.activeSelf));
        Assert.Empty(P.playerItem.itemCountDic);
        Assert.Empty(P.playerItem.itemDic);
        Assert.Empty(P.weaponManager.weaponList);
        Assert.Null(P.weaponManager.weapon.Value);
        Assert.Equal(0, P.playerMoney.Value);
        EngineLoop.RunFrames(3);
        Assert.True(Active("Menu/StartObj"));
        Assert.False(Active("Menu/SingleOrMulti") || Active("Menu/Intro"));
        Assert.False(Active("GameUI"));
        Cmd("click Menu/StartObj/Start");
        Cmd("click Menu/SingleOrMulti/Single");
        // The next game starts clean: no speed trail from the earlier speed item, full HP, level
        // 0, and only the first two weapon slots shown, at Lv 1.
        EngineLoop.RunFrames(160);
        Assert.Null(P.transform.Find("SpeedTrail(Clone)"));
        Assert.False(Active("GameUI/EndLose"));
        Assert.Equal("100/100", Txt("GameUI/InfoCanvas/TopBar/HP"));
        Assert.Equal("Lv 0", Txt("GameUI/InfoCanvas/TopBar/Level"));
        Assert.Equal(new[] { true, true, false, false }, Enumerable.Range(0, 4).Select(i => Active(Slots + "Slot" + i)));
        Assert.Equal("Lv 1", Txt(Slots + "Slot0/Count"));
    }

    /// <summary>
    /// Enemy weapon config that only counts its Fire calls, so a test can see when the enemy weapon
    /// fires without any bullets being made.
    /// </summary>
    class CountGun : EnemyWeaponCfg
    {
        public int fired;
        public override void Fire(EnemyWeapon weapon) => fired++;
    }

    [Fact]
    public void MoveStatesScoreByDistanceTheBestWinsAndWallsTurnTheMove()
    {
        var idle = ScriptableObject.CreateInstance<IdleState>();
        var chase = ScriptableObject.CreateInstance<CatchState>();
        chase.catchRange = 8;
        chase.attackRange = 2;
        var attack = ScriptableObject.CreateInstance<AttackState>();
        attack.range = 2;
        var sleep = ScriptableObject.CreateInstance<SleepState>();
        sleep.range = 18;
        // Idle scores 0.4 up close, 1 at 10 and 0.1 at 20. Chase peaks at 5 inside its catch range
        // of 8. Attack scores 1 at its range of 2 and 0 at 3. Sleep goes from 0.1 at 18 to 1 past
        // its range of 18.
        Assert.Equal(new[] { 0.4f, 0.4f, 1f, 0.1f }, new[] { 1f, 5f, 10f, 20f }.Select(idle.ComputeDistanceUtility));
        Assert.Equal(new[] { 0.3f, 1f, 0.2f }, new[] { 1f, 5f, 10f }.Select(chase.ComputeDistanceUtility));
        Assert.Equal(new[] { 1f, 0f }, new[] { 2f, 3f }.Select(attack.ComputeDistanceUtility));
        Assert.Equal(new[] { 0.1f, 1f }, new[] { 18f, 19f }.Select(sleep.ComputeDistanceUtility));
        var move = new GameObject("m").AddComponent<EnemyMove>();
        // ChooseStateBaseOnUtility is private, so it is called by reflection with the distance as
        // its only argument.
        var choose = typeof(EnemyMove).GetMethod("ChooseStateBaseOnUtility", BindingFlags.NonPublic | BindingFlags.Instance);
        MoveState Choose(float d) => (MoveState)choose.Invoke(move, new object[] { d });
        move.states = new MoveState[] { idle, chase, attack, sleep };
        // Each distance picks the state with the top score: attack at 1, chase at 5, idle at 10
        // and sleep at 25.
        Assert.Equal(new MoveState[] { attack, chase, idle, sleep }, new[] { 1f, 5f, 10f, 25f }.Select(Choose));
        move.states = new MoveState[] { chase, idle };
        Assert.Same(chase, Choose(20)); // 0.2 beats 0.1 beyond idle's sleep range
        move.states = new MoveState[] { attack };
        // When every state scores 0, no state is chosen and the result is null.
        Assert.Null(Choose(5));
        // At a wall above, a move into it slides along it, head-on turns aside, and away is kept.
        ((ReactiveProperty<Vector2>)typeof(EnemyMove).GetField("reflectVectorStream", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(move)).Value = new Vector2(0, -1);
        var reflect = typeof(EnemyMove).GetMethod("AddReflect", BindingFlags.NonPublic | BindingFlags.Instance);
        // Against the downward wall normal, the 0.6 heading into the wall is removed and the 0.8
        // is kept without rescaling; a straight move up becomes a unit move right.
        Assert.Equal(new[] { new Vector2(0.8f, 0), Vector2.right, new Vector2(0, -1) },
            new[] { new Vector2(0.8f, 0.6f), new Vector2(0, 1), new Vector2(0, -1) }.Select(v => (Vector2)reflect.Invoke(move, new object[] { v })));
        // A far sample where no state scores keeps the enemy's stream going.
        NewGame();
        var e = Enemy(10, 0);
        // Only its third state is kept, the one the final assert shows to be AttackState, so
        // nothing scores at a distance of 10.
        e.GetComponent<EnemyMove>().states = new[] { e.GetComponent<EnemyMove>().states[2] };
        EngineLoop.RunFrames(10);
        // Moving the player 1 away then lets the attack state win, so the earlier empty choice did
        // not stop the enemy's state stream.
        P.transform.position = e.transform.position + Vector3.left;
        EngineLoop.RunFrames(10);
        Assert.IsType<AttackState>(State(e));
    }

    [Fact]
    public void EnemyWeaponFiresInAttackStateWhenCooledAndCoolsOverItsTime()
    {
        NewGame();
        var gun = ScriptableObject.CreateInstance<CountGun>();
        // The gun is given the player's game status so that pausing can stop it, and a cool time
        // of 1.
        gun.gameStatus = P.gameStatus;
        gun.attackCoolTime = 1;
        var e = Enemy(1.5f, 0, gun);
        var w = e.GetComponent<EnemyWeapon>();
        EngineLoop.RunFrames(10);
        // At 1.5 away the enemy is attacking within 10 frames and fires once.
        Assert.Equal(1, gun.fired);
        // CanAttack needs both the full cool time of 1 and the attack state: 0.99, or another
        // state, is refused.
        Assert.True(w.CanAttack(1, w.attackState));
        Assert.False(w.CanAttack(0.99f, w.attackState));
        Assert.False(w.CanAttack(1, e.GetComponent<EnemyMove>().states[1]));
        // There is still one shot 45 frames in and a second by 70.
        EngineLoop.RunFrames(35);
        Assert.Equal(1, gun.fired);
        EngineLoop.RunFrames(25);
        Assert.Equal(2, gun.fired);
        // While the game is paused for 100 frames the gun fires no more.
        P.gameStatus.gameState.Value = GameState.InLevelPause;
        EngineLoop.RunFrames(100);
        Assert.Equal(2, gun.fired);
        // Killed within its gun's delay, an enemy fires nothing.
        P.gameStatus.gameState.Value = GameState.InLevel;
        var shooter = Enemy(-1.5f, 0);
        // Frames are stepped one at a time, at most 50, until the shooter enters its attack state,
        // so it is killed just as it starts to attack.
        for (int i = 0; i < 50 && !(State(shooter) is AttackState); i++) EngineLoop.RunFrames(1);
        shooter.OnHit(100);
        EngineLoop.RunFrames(25);
        // 25 frames later no enemy bullet is live.
        Assert.Empty(Live<EnemyBullet>());
    }

    [Fact]
    public void ProtectionLowersTheDamageTakenByItsLevel()
    {
        NewGame();
        // Without protection a 10-point hit takes 10; at protection level 2 it takes 7, so HP goes
        // from 90 to 83, compared to 3 decimal places.
        P.OnHit(10);
        Assert.Equal(90, P.playerHP.Value);
        P.playerItem.AddItem(ScriptableObject.CreateInstance<IncreaseProtect>(), 2);
        P.OnHit(10);
        Assert.Equal(83, P.playerHP.Value, 3);
    }
}
