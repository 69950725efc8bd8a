using UniRx;
using UnityEngine;

/// <summary>
/// The player's weapons and the current one. While fire is pressed in a level, the current weapon
/// shoots along the aim (hand focus) or at the nearest enemy, once per fireInterval.
/// </summary>
public class WeaponManager : MonoBehaviour
{
    public ReactiveCollection<Weapon> weaponList = new ReactiveCollection<Weapon>();
    public ReactiveProperty<Weapon> weapon = new ReactiveProperty<Weapon>();
    public IntValue selectWeaponId;
    /// <summary>
    /// Given when a level begins with no weapon held (a new game), so the player can always shoot.
    /// </summary>
    public WeaponCfg[] startWeapons;
    PlayerControl player;
    float nextFire;

    void Awake()
    {
        player = GetComponent<PlayerControl>();
        // Ids that match no held weapon (such as the 0 the scroll writes on Init) keep the current one.
        selectWeaponId.prop.Subscribe(id =>
        {
            var w = Find(id);
            if (w != null) weapon.Value = w;
        }).AddTo(this);
        player.gameStatus.gameState.Where(s => s == GameState.InLevel && weaponList.Count == 0 && startWeapons != null)
            .Subscribe(_ => { foreach (var c in startWeapons) AddWeapon(c, 1); }).AddTo(this);
    }

    Weapon Find(int id)
    {
        foreach (var w in weaponList)
        {
            if (w.cfg.id == id) return w;
        }
        return null;
    }

    /// <summary>
    /// A weapon already held gains num levels; a new one becomes current when none is.
    /// </summary>
    public void AddWeapon(WeaponCfg cfg, int num)
    {
        var w = Find(cfg.id);
        if (w != null)
        {
            w.num.Value += num;
            return;
        }
        w = new Weapon { cfg = cfg, fireInterval = cfg.fireInterval };
        w.num.Value = num;
        weaponList.Add(w);
        if (weapon.Value == null) weapon.Value = w;
    }

    public void Reset()
    {
        weaponList.Clear();
        weapon.Value = null;
    }

    void Update()
    {
        var w = weapon.Value;
        if (w == null || !player.firePress.prop.Value || Time.time < nextFire
            || player.gameStatus.gameState.Value != GameState.InLevel) return;
        var origin = player.firePt.position;
        Vector3 dir = player.playerFireAxis.prop.Value;
        if (!player.handFocusValue.prop.Value)
        {
            var target = NearestEnemy(origin, w.cfg.range);
            if (target == null) return;
            dir = target.transform.position - origin;
        }
        dir.z = 0;
        if (dir.sqrMagnitude < 0.0001f) return;
        dir = dir.normalized;
        nextFire = Time.time + w.fireInterval;
        Shoot(w.cfg, origin, dir);
    }

    void Shoot(WeaponCfg cfg, Vector3 origin, Vector3 dir)
    {
        var playerItem = player.playerItem;
        EnemyController hit = null;
        float best = cfg.range;
        foreach (var e in FindObjectsOfType<EnemyController>())
        {
            if (e.hp.Value <= 0) continue;
            var to = e.transform.position - origin;
            float along = to.x * dir.x + to.y * dir.y;
            var side = to - dir * along;
            side.z = 0;
            if (along < 0 || along > best || side.sqrMagnitude > cfg.bulletRadius * cfg.bulletRadius) continue;
            best = along;
            hit = e;
        }
        if (hit != null) hit.OnAttacked(player.Damage(), playerItem);
        ItemCfg rocket;
        if (playerItem.itemDic.TryGetValue(typeof(RocketCfg), out rocket) && ((RocketCfg)rocket).HasEffect())
        {
            ((RocketCfg)rocket).RocketEffect(player.firePt, playerItem);
        }
    }

    /// <summary>
    /// The closest living enemy within maxDist of pos, or null.
    /// </summary>
    public static EnemyController NearestEnemy(Vector3 pos, float maxDist)
    {
        EnemyController best = null;
        float min = maxDist * maxDist;
        foreach (var e in FindObjectsOfType<EnemyController>())
        {
            var to = e.transform.position - pos;
            to.z = 0;
            if (e.hp.Value > 0 && to.sqrMagnitude <= min)
            {
                min = to.sqrMagnitude;
                best = e;
            }
        }
        return best;
    }
}
