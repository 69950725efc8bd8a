/*
 * Three boss attacks are chosen at random by weight. Attack 1 fires a centred fan of bullets one
 * at a time from "attack1firept". Attack 2 spawns a ring of enemies from miniCfg around
 * "attack2firept". Attackgo only sets an animator trigger. RealAttack is the separate melee hit:
 * it sweeps a circle toward a target position and damages the first IHitable it meets. Init must
 * build the bullet pool and the animator hashes before the bullet attacks run.
 */
using UnityEngine;
using System;
using UniRx;

[CreateAssetMenu(fileName = "Boss2GunCfg", menuName = "Enemy/Boss2GunCfg", order = 0)]
public class Boss2GunCfg : EnemyWeaponCfg
{
    public AudioClip attack2Sound;
    public ObjectPooler<EnemyBullet> bulletPooler;
    public EnemyBullet bulletPrefab;
    public EnemyCfg miniCfg;
    public CameraShakeValue bossAttack1Shake;
    public CameraShakeValue bossAttack2Shake;
    public ContactFilter2D filter2D;
    /// <summary>
    /// These three hashes are set only inside Init's one-time pool block.
    /// </summary>
    private int attack1Id, attack2Id, attackgoId;
    public float attack1delay = 0.6f, attack2delay = 0.6f;
    public int attack1bulletNum = 8;
    public int attack2bulletNum = 10;
    public float hitRange = 1;
    public float hitRadius = 0.5f;
    public int attack1weight = 1, attack2weight = 1, attackgoweight = 1;
    RaycastHit2D[] hit2Ds = new RaycastHit2D[1];

    public override void Init(EnemyWeapon weapon)
    {
        // Runs only while no pool exists yet, so one pool serves every weapon that uses this
        // asset.
        if (bulletPooler == null && bulletPrefab != null)
        {
            bulletPooler = new ObjectPooler<EnemyBullet>(bulletPrefab);
            bulletPooler.PreloadAsync(10, 1).Subscribe();
            bulletPrefab.cfg.Init();
            attack1Id = Animator.StringToHash("attack1");
            attack2Id = Animator.StringToHash("attack2");
            attackgoId = Animator.StringToHash("attackgo");
        }
    }
    public override void Fire(EnemyWeapon gun)
    {
        // With weights 1, 1 and 1, Range(0, 3) returns 0 for attack1, 1 for attack2 and 2 for
        // attackgo.
        int index = UnityEngine.Random.Range(0, attack1weight + attack2weight + attackgoweight);
        if (index < attack1weight)
        {
            attack1(gun);
        }
        else if (index >= attack1weight && index < attack1weight + attack2weight)
        {
            attack2(gun);
        }
        else
        {
            attackgo(gun);
        }
    }
    void attack1(EnemyWeapon gun)
    {
        gun.anim.SetTrigger(attack1Id);
        // Fires only if the boss is still alive after the delay and the weapon object is still
        // enabled.
        Observable.Timer(TimeSpan.FromSeconds(attack1delay)).TakeWhile(_ => gun.controller.hp.Value > 0).TakeUntilDisable(gun).Subscribe(_ =>
        {
            Attack1fire(gun);
        });

    }

    private void Attack1fire(EnemyWeapon gun)
    {
        gun.weapon = gun.transform.Find("BossBody/attack1firept");
        // Emits indices 0 to attack1bulletNum − 1, one every 0.1 s, and each index picks that
        // shot's angle in the fan.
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
        // The fan spacing comes from attack2bulletNum (count), while GetAngle centres the fan on
        // attack1bulletNum.
        PutOneItemAttack1(bullet.gameObject, 0.1f, gun.weapon, attack2bulletNum, i);
        bossAttack1Shake.Shake(bullet.transform.right);
        FlyOneBullet(bullet);
    }
    void PutOneItemAttack1(GameObject obj, float radius, Transform center, int count, int i)
    {
        // Integer division happens before the float conversion: a count of 10 gives 36°, but a
        // count of 7 gives 51°, not 51.43°.
        float angleBetweenBullet = 360 / count;
        float angle = GetAngle(i, angleBetweenBullet, attack1bulletNum);
        obj.transform.rotation = Quaternion.Euler(0, 0, center.eulerAngles.z + angle);
        // The position uses the bullet's new right axis, so the rotation must be set first; the
        // bullet starts 0.1 units ahead of the fire point.
        obj.transform.position = center.position + obj.transform.right * radius;
    }
    float GetAngle(int i, float angleBetweenBullet, int numPerFire)
    {
        // Centres the fan on the fire point's facing. With a 36° step and 8 shots, i = 0 gives
        // −126° and i = 7 gives +126°.
        return angleBetweenBullet * i - angleBetweenBullet * (numPerFire - 1) / 2.0f;
    }
    void attack2(EnemyWeapon gun)
    {
        gun.weapon = gun.transform.Find("BossBody/attack2firept");
        // Found now from the parent hierarchy and captured for the delayed spawn.
        var map = gun.GetComponentInParent<MapManager>();
        gun.anim.SetTrigger(attack2Id);
        Observable.Timer(TimeSpan.FromSeconds(attack2delay)).TakeWhile(_ => gun.controller.hp.Value > 0).TakeUntilDisable(gun).Subscribe(_ =>
        {
            Attack2Fire(gun, map);
        });
    }

    void Attack2Fire(EnemyWeapon gun, MapManager map)
    {
        for (int i = 0; i < attack2bulletNum; i++)
        {
            // Places the enemies on a ring of radius 2. Index 0 sits directly above the fire point
            // and the rest follow clockwise at equal angles.
            var pos = GetOneMiniPos(2, gun.weapon.transform, attack2bulletNum, i);
            miniCfg.PutEnemy(pos, map);
        }
    }
    Vector3 GetOneMiniPos(float radius, Transform center, int count, int i)
    {
        float angle = 2 * i * Mathf.PI / count;
        return center.position + (new Vector3(Mathf.Sin(angle), Mathf.Cos(angle), 0)) * radius;
    }
    void FlyOneBullet(EnemyBullet bullet)
    {
        if (bullet != null)
        {
            // The bullet returns to the pool on its first collision or after 5 s, whichever comes
            // first.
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
    void attackgo(EnemyWeapon gun)
    {
        // Nothing else happens here; any hit from this attack has to come through RealAttack.
        gun.anim.SetTrigger(attackgoId);
    }
    public override void RealAttack(EnemyWeapon weapon, Vector3 targetPos)
    {
        var dir = Utility.Direction(targetPos, weapon.transform.position);

        if (attackSound != null && weapon.aSource != null)
        {
            weapon.aSource.PlayOneShot(attackSound);
        }
        // Sweeps a circle of radius hitRadius up to hitRange units along dir. Only the first
        // collider counts, and a collider without IHitable takes no damage.
        int hitCount = Physics2D.CircleCast(weapon.transform.position, hitRadius, dir, filter2D, hit2Ds, hitRange);
        if (hitCount > 0)
        {
            var hit = hit2Ds[0];
            var hitable = hit.transform.GetComponent<IHitable>();
            hitable?.OnHit(Damage());
        }
    }
    public override float Damage()
    {
        // Base damage scaled by the round ratio.
        return damage * DataStore.Instance.finishRoundRatio;
    }
}
