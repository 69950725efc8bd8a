/*
 * A weighted random pick chooses between two boss attacks each time Fire is called. Attack 1
 * triggers an animation, waits, then fires a timed burst of single bullets from the
 * "attack1firept" child. Attack 2 plays the PlayableDirector, tweens the boss to a random clamped
 * spot, shakes the camera, then deals area damage and fires a full ring of bullets from
 * "attack2firept". Bullets come from one pool that Init creates, and they go back to it on
 * collision or after five seconds. Because the pool lives on the config asset, it is shared by
 * every weapon that uses this config.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using UniRx;
using DG.Tweening;


[CreateAssetMenu(fileName = "Boss1GunCfg", menuName = "Enemy/Boss1GunCfg", order = 0)]
public class Boss1GunCfg : EnemyWeaponCfg
{
    public AudioClip attack2Sound;
    public ObjectPooler<EnemyBullet> bulletPooler;
    public EnemyBullet bulletPrefab;
    public CameraShakeValue bossAttack1Shake;
    public CameraShakeValue bossAttack2Shake;
    public PositionValue topLeft, bottomRight;
    public ContactFilter2D filter2D;
    /// <summary>
    /// Animator hash of the "attack" trigger, assigned in Init only when Init also creates the
    /// pool.
    /// </summary>
    private int attack1Id;
    public float attack1delay = 0.6f;
    public int attack1bulletNum = 8;
    public int attack2bulletNum = 20;
    public int attack1weight = 1, attack2weight = 1;
    public float landAttackRadius = 1.5f;
    public float landDamage = 50f;
    /// <summary>
    /// One-slot buffer, so LandAttack sees at most one collider per cast.
    /// </summary>
    RaycastHit2D[] hit2Ds = new RaycastHit2D[1];

    public override void Init(EnemyWeapon weapon)
    {
        // Runs only while no pool exists yet, so a second weapon using the same asset reuses the
        // first pool.
        if (bulletPooler == null && bulletPrefab != null)
        {
            bulletPooler = new ObjectPooler<EnemyBullet>(bulletPrefab);
            // Subscribing is what makes the preload observable run.
            bulletPooler.PreloadAsync(10, 1).Subscribe();
            bulletPrefab.cfg.Init();
            attack1Id = Animator.StringToHash("attack");
        }
    }
    public override void Fire(EnemyWeapon gun)
    {
        // The integer Range excludes its upper bound. With weights 3 and 1 it returns 0 to 3, so
        // 0, 1 and 2 choose attack1 and 3 chooses attack2.
        int index = UnityEngine.Random.Range(0, attack1weight + attack2weight);
        if (index < attack1weight)
        {
            attack1(gun);
        }
        else
        {
            attack2(gun);
        }
    }
    void attack1(EnemyWeapon gun)
    {
        gun.anim.SetTrigger(attack1Id);
        // The burst starts only if the boss still has HP when the delay ends, and it is dropped if
        // the weapon object is disabled first.
        Observable.Timer(TimeSpan.FromSeconds(attack1delay)).TakeWhile(_ => gun.controller.hp.Value > 0).TakeUntilDisable(gun).Subscribe(_ =>
        {
            Attack1fire(gun);
        });

    }

    private void Attack1fire(EnemyWeapon gun)
    {
        // Stored on the weapon because Attack1FireOne reads gun.weapon as the placement centre for
        // each bullet.
        gun.weapon = gun.transform.Find("BossBody/attack1firept");
        // Interval emits 0, 1, 2, … every 0.1 s. Each value becomes the bullet index, and Take
        // stops after attack1bulletNum shots.
        Observable.Interval(TimeSpan.FromSeconds(0.1f)).Take(attack1bulletNum)
          .TakeWhile(_ => gun.controller.hp.Value > 0).TakeUntilDisable(gun).Subscribe(n =>
          {
              Attack1FireOne(gun, (int)n);
          });
    }

    void Attack1FireOne(EnemyWeapon gun, int i)
    {
        if (gun.aSource != null && gun.gameObject.activeSelf && attackSound != null)
        {
            gun.aSource.PlayOneShot(attackSound);
        }
        var bullet = bulletPooler.Rent();
        // The angle step comes from attack2bulletNum, not attack1bulletNum. With the defaults (20
        // and 8), the eight bullets step 18° apart and cover 0° to 126° at radius 0.1.
        PutOneItem(bullet.gameObject, 0.1f, gun.weapon, attack2bulletNum, i);
        // Shakes along the direction the bullet now faces, which PutOneItem just set.
        bossAttack1Shake.Shake(bullet.transform.right);
        FlyOneBullet(bullet);
    }

    void attack2(EnemyWeapon gun)
    {
        // Must be set before the chain below runs, because MoveThenShakeCamera and Attack2Fire
        // both read gun.weapon.
        gun.weapon = gun.transform.Find("BossBody/attack2firept");
        gun.GetComponent<UnityEngine.Playables.PlayableDirector>().Play();
        // SelectMany runs the two coroutines one after the other. From the call, the camera shake
        // comes at 0.8 + 0.6 = 1.4 s and the ring fires at 1.4 + 0.6 = 2.0 s.
        Observable.Timer(TimeSpan.FromSeconds(0.8f)).TakeWhile(_ => gun.controller.hp.Value > 0).SelectMany(MoveThenShakeCamera(gun)).SelectMany(Attack2Fire(gun)).TakeUntilDisable(gun).Subscribe();
    }
    IEnumerator MoveThenShakeCamera(EnemyWeapon gun)
    {
        // Moves a random 0–20 units along the fire point's right axis.
        var newPos = gun.transform.position + (gun.weapon.right * UnityEngine.Random.Range(0, 20f));
        // topLeft gives the minimum x and maximum y, and bottomRight gives the maximum x and
        // minimum y, so the target stays inside that rectangle.
        newPos.x = Mathf.Clamp(newPos.x, topLeft.prop.Value.x, bottomRight.prop.Value.x);
        newPos.y = Mathf.Clamp(newPos.y, bottomRight.prop.Value.y, topLeft.prop.Value.y);
        // The tween is not awaited: the shake at 0.6 s happens while the 0.8 s move is still
        // running.
        gun.transform.DOMove(newPos, 0.8f);

        yield return new WaitForSeconds(0.6f);
        bossAttack2Shake.Shake(Vector3.one);
        if (gun.aSource != null && attack2Sound != null)
        {
            gun.aSource.PlayOneShot(attack2Sound);
        }
    }
    IEnumerator Attack2Fire(EnemyWeapon gun)
    {
        // By the end of this wait the 0.8 s move tween has finished, so the ground hit and the
        // ring start from the boss's new position.
        yield return new WaitForSeconds(0.6f);
        LandAttack(gun);
        List<EnemyBullet> bullets = new List<EnemyBullet>();
        for (int i = 0; i < attack2bulletNum; i++)
        {
            bullets.Add(bulletPooler.Rent());
        }
        MakeItemsOnCircle(bullets, 1f, gun.weapon.transform, attack2bulletNum);
        foreach (var bullet in bullets)
        {
            FlyOneBullet(bullet);
        }
    }
    void LandAttack(EnemyWeapon gun)
    {
        // A zero direction makes the cast test only the circle at the boss's position. Only the
        // first collider is checked, so another collider in front of the player blocks the damage.
        int hitCount = Physics2D.CircleCast(gun.transform.position, landAttackRadius, Vector2.zero, filter2D, hit2Ds);
        if (hitCount > 0)
        {
            var hit = hit2Ds[0];
            var player = hit.transform.GetComponent<PlayerControl>();
            if (player != null)
            {
                // For example, 50 × a ratio of 1.5 gives 75 damage.
                var damage = landDamage * DataStore.Instance.finishRoundRatio;
                player.OnHit(damage);
            }
        }
    }
    void FlyOneBullet(EnemyBullet bullet)
    {
        if (bullet != null)
        {
            // Whichever comes first, a collision or the 5 s timer, returns the bullet. Both
            // subscriptions end when the bullet is disabled.
            bullet.OnCollisionEnter2DAsObservable().TakeUntilDisable(bullet).Subscribe(_ =>
            {
                bulletPooler.Return(bullet);
            });
            Observable.Timer(TimeSpan.FromSeconds(5)).TakeUntilDisable(bullet).Subscribe(_ =>
            {
                bulletPooler.Return(bullet);
            });
            bullet.Fly(bullet.transform);
        }
    }

    void MakeItemsOnCircle(List<EnemyBullet> bullets, float radius, Transform center, int count)
    {
        for (int i = 0; i < bullets.Count; i++)
        {
            PutOneItem(bullets[i].gameObject, radius, center, count, i);
        }
    }

    static void PutOneItem(GameObject obj, float radius, Transform center, int count, int i)
    {
        // Index i maps to an angle in radians. The (sin, cos) offset puts i = 0 straight above the
        // centre and advances clockwise; with count 20, i = 5 gives π/2, which is offset (radius,
        // 0).
        float angle = 2 * i * Mathf.PI / count;
        obj.transform.position = center.position + (new Vector3(Mathf.Sin(angle), Mathf.Cos(angle), 0)) * radius;
        // Turns the bullet so its right axis points outward from the centre. With a centre
        // rotation of 0, i = 0 gives 90° (facing +y) and i = 5 gives 0° (facing +x).
        obj.transform.rotation = Quaternion.Euler(0, 0, center.eulerAngles.z + 90 - angle * 180 / Mathf.PI);
    }
    /// <summary>
    /// Base damage scaled by the shared round ratio.
    /// </summary>
    public override float Damage()
    {
        return damage * DataStore.Instance.finishRoundRatio;
    }
}
