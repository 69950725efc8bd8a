// The fighting parts of the main scene, as the scene file would hold them: the Fire1 button, the player's
// start weapons, and the walking enemy's gun, bullets and floating damage numbers.
using UnityEngine;
using TMPro;

public static class Combat
{
    /// <summary>
    /// Adds the fire button of auto focus (the Fire1 button) beside the fire stick, and gives the player the
    /// weapon dictionary's weapons to start with.
    /// </summary>
    public static void Build(Transform root)
    {
        var main = root.Find("MainManager").GetComponent<MainManager>();
        var fire = root.Find("GameUI/JoystickCanvas/Fire").GetComponent<FireButton>();
        var auto = MainScene.Add<AutoFocusFireButton>(fire.transform.parent, "AutoFire");
        auto.gameStatus = main.gameStatus;
        auto.firePress = fire.firePress;
        var start = new WeaponCfg[main.weaponDic.cfgs.Length];
        for (int i = 0; i < start.Length; i++) start[i] = (WeaponCfg)main.weaponDic.cfgs[i];
        root.Find("Player").GetComponent<WeaponManager>().startWeapons = start;
    }

    /// <summary>
    /// Gives an enemy prefab a plain gun: Boss1GunCfg with only its first attack, a ring of 8 bullets shot one
    /// after another from a fire point that EnemyWeapon turns toward the player, so one bullet flies at it.
    /// Called while the enemy is still under its inactive holder.
    /// </summary>
    public static void Arm(EnemyController e, EnemyCfg cfg, GameStatus status)
    {
        var g = e.gameObject;
        // The stand-in physics has no collision layers: a trigger body lets the enemy's bullets, which start
        // inside it, leave without hitting it (and other enemies).
        g.GetComponent<Collider2D>().isTrigger = true;
        var pt = Child(Child(g.transform, "BossBody").transform, "attack1firept");
        var w = g.AddComponent<EnemyWeapon>();
        w.weapon = w.firePoint = pt.transform;
        foreach (var s in g.GetComponent<EnemyMove>().states)
        {
            if (s is AttackState) w.attackState = s;
            // Idle wins at any distance past the catch range (a player is never more than 32 away), so a far
            // enemy idles instead of chasing at the catch state's low far score.
            if (s is IdleState i) i.sleepRange = 40;
        }
        var gun = ScriptableObject.CreateInstance<Boss1GunCfg>();
        gun.gameStatus = status;
        gun.attackCoolTime = 1.5f;
        gun.attack1delay = 0.2f;
        gun.attack1weight = 1;
        gun.attack2weight = 0;
        gun.attack1bulletNum = gun.attack2bulletNum = 8;
        gun.bossAttack1Shake = ScriptableObject.CreateInstance<CameraShakeValue>();
        var bullet = Prefab<EnemyBullet>("EnemyBullet");
        bullet.gameObject.AddComponent<Rigidbody2D>();
        bullet.gameObject.AddComponent<CircleCollider2D>().radius = 0.1f;
        bullet.cfg = ScriptableObject.CreateInstance<EnemyBulletCfg>();
        bullet.cfg.damage = 10;
        bullet.cfg.speed = 8;
        bullet.cfg.shotEffectPrefab = Maps.Done(Prefab<AnimEffect>("BulletHit"));
        gun.bulletPrefab = Maps.Done(bullet);
        cfg.weaponCfg = gun;
        var hurt = Prefab<HurtText>("HurtText");
        hurt.text = Child(hurt.transform, "Text").AddComponent<TextMeshPro>();
        e.hurtText = Maps.Done(hurt);
    }

    // A component on a new object under an inactive holder (Maps.Done makes it a prefab).
    static T Prefab<T>(string name) where T : Component
    {
        var holder = new GameObject("PrefabHolder");
        holder.SetActive(false);
        return Child(holder.transform, name).AddComponent<T>();
    }

    static GameObject Child(Transform parent, string name)
    {
        var g = new GameObject(name);
        g.transform.SetParent(parent, false);
        return g;
    }
}
