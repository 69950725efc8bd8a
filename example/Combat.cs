// The fighting part of the main scene's enemies, as the scene file would hold it: the walking enemy's gun,
// bullets and floating damage numbers.
using UnityEngine;
using TMPro;

public static class Combat
{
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
        var pt = MainScene.Go<Transform>(g.transform.Find("BossBody"), "attack1firept");
        var w = g.AddComponent<EnemyWeapon>();
        w.weapon = w.firePoint = pt;
        foreach (var s in g.GetComponent<EnemyMove>().states)
        {
            if (s is AttackState) w.attackState = s;
            // Idle wins at any distance past the catch range (a player is never more than 32 away), so a far
            // enemy idles instead of chasing at the catch state's low far score.
            if (s is IdleState i) i.sleepRange = 40;
        }
        var gun = MainScene.Asset<Boss1GunCfg>();
        gun.gameStatus = status;
        gun.attackCoolTime = 1.5f;
        gun.attack1delay = 0.2f;
        gun.attack1weight = 1;
        gun.attack2weight = 0;
        gun.attack1bulletNum = gun.attack2bulletNum = 8;
        gun.bossAttack1Shake = MainScene.Asset<CameraShakeValue>();
        var bullet = Maps.Part<EnemyBullet>("EnemyBullet");
        bullet.gameObject.AddComponent<Rigidbody2D>();
        bullet.gameObject.AddComponent<CircleCollider2D>().radius = 0.1f;
        bullet.cfg = MainScene.Asset<EnemyBulletCfg>();
        bullet.cfg.damage = 10;
        bullet.cfg.speed = 8;
        bullet.cfg.shotEffectPrefab = EngineLoop.MakePrefab(Maps.Part<AnimEffect>("BulletHit"));
        gun.bulletPrefab = EngineLoop.MakePrefab(bullet);
        cfg.weaponCfg = gun;
        var hurt = Maps.Part<HurtText>("HurtText");
        hurt.text = MainScene.Go<TextMeshPro>(hurt.transform, "Text");
        e.hurtText = EngineLoop.MakePrefab(hurt);
    }
}
