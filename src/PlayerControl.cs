using System;
using UniRx;
using UnityEngine;

/// <summary>
/// The player: level config, HP and money, movement by the move axis, a dash on the skill signal,
/// and death. Lives on one object with PlayerItem, WeaponManager and a Rigidbody2D.
/// </summary>
public class PlayerControl : MonoBehaviour, IHitable
{
    public PlayerConfigLevelList levelList;
    public Vector2Value playerMoveAxis;
    public Vector2Value playerFireAxis;
    public BoolValue firePress;
    public UnitValue playerSkillSignal;
    public BoolValue handFocusValue;
    public BoolValue enable8dirValue;
    public GameStatus gameStatus;
    /// <summary>
    /// The player registers its position here so enemies can find it.
    /// </summary>
    public PositionGroupValue playerGrp;
    public Transform firePt;

    public FloatReactiveProperty playerHP = new FloatReactiveProperty();
    public FloatReactiveProperty playerMaxHP = new FloatReactiveProperty();
    public IntReactiveProperty playerMoney = new IntReactiveProperty();
    public PlayerConfigControl cfgCtrl;
    public PlayerItem playerItem;
    public WeaponManager weaponManager;
    public ReactiveProperty<PlayerConfig> playerConfigValue = new ReactiveProperty<PlayerConfig>();
    public float m_MoveSpeed;
    public PlayerMoveType moveType;
    public float jumpSpeed = 15f;
    public float jumpTime = 0.15f;

    Rigidbody2D rb;
    ReactiveProperty<Vector3> position = new ReactiveProperty<Vector3>();
    IDisposable cfgSub;
    bool dead;
    Vector2 lastDir = Vector2.right;
    float jumpReadyTime, jumpEndTime;

    void Awake()
    {
        rb = GetComponent<Rigidbody2D>();
        playerItem = GetComponent<PlayerItem>();
        weaponManager = GetComponent<WeaponManager>();
        if (firePt == null) firePt = transform;
        position.Value = transform.position;
        playerGrp.props.Add(position);
        if (levelList != null) Init(0, 0);
        playerSkillSignal.prop.Subscribe(_ => Jump()).AddTo(this);
        // A restart (after a loss or from the pause menu) starts over with a fresh player.
        gameStatus.gameState.Where(s => s == GameState.Restart).Subscribe(_ => Reset()).AddTo(this);
        // The cure item heals on the ticks where its EffectRatio gives a nonzero amount.
        Observable.Interval(TimeSpan.FromSeconds(1)).Where(_ => InLevel).Subscribe(_ => Cure()).AddTo(this);
    }

    void OnDestroy()
    {
        playerGrp.props.Remove(position);
        cfgSub?.Dispose();
    }

    bool InLevel
    {
        get { return gameStatus.gameState.Value == GameState.InLevel; }
    }

    /// <summary>
    /// Sets level and exp and restores full HP; held items are reapplied to the level's config.
    /// </summary>
    public void Init(int level, int exp)
    {
        cfgSub?.Dispose();
        cfgCtrl = new PlayerConfigControl(levelList, level, exp);
        cfgSub = cfgCtrl.prop.Subscribe(OnConfig);
        playerHP.Value = playerMaxHP.Value;
        dead = false;
    }

    void OnConfig(PlayerConfig c)
    {
        playerConfigValue.Value = c;
        playerMaxHP.Value = c.hp;
        m_MoveSpeed = c.moveSpeed;
        foreach (var item in playerItem.itemCountDic)
        {
            item.Value.cfg.OnAdd(playerItem, item.Value.num.Value);
        }
    }

    /// <summary>
    /// Drops items, weapons, pets and money and starts again at level 0.
    /// </summary>
    public void Reset()
    {
        playerItem.Reset();
        weaponManager.Reset();
        playerMoney.Value = 0;
        Init(0, 0);
    }

    public void ChangeTo(PlayerMoveType t)
    {
        moveType = t;
    }

    /// <summary>
    /// The protect item lowers the damage by its ratio; the first drop to 0 HP loses the level.
    /// </summary>
    public void OnHit(float damage)
    {
        ItemCfg protect;
        if (playerItem.itemDic.TryGetValue(typeof(IncreaseProtect), out protect))
        {
            damage *= 1 - protect.EffectRatio(playerItem.Count(protect));
        }
        playerHP.Value -= damage;
        if (playerHP.Value <= 0 && !dead)
        {
            dead = true;
            gameStatus.gameState.Value = GameState.EndLose;
        }
    }

    /// <summary>
    /// The level's damage raised by the attack item when held.
    /// </summary>
    public float Damage()
    {
        ItemCfg bap;
        return playerItem.itemDic.TryGetValue(typeof(IncreaseBAPCfg), out bap) ? playerItem.ItemDamage(bap) : playerConfigValue.Value.damage;
    }

    /// <summary>
    /// The move axis, limited to length 1; without 8 directions only its dominant axis is kept.
    /// </summary>
    Vector2 MoveDir()
    {
        var v = playerMoveAxis.prop.Value;
        if (!enable8dirValue.prop.Value)
        {
            if (Mathf.Abs(v.x) >= Mathf.Abs(v.y)) v.y = 0;
            else v.x = 0;
        }
        return v.sqrMagnitude > 1 ? v.normalized : v;
    }

    void FixedUpdate()
    {
        if (!InLevel || dead)
        {
            rb.velocity = Vector2.zero;
            return;
        }
        var v = MoveDir();
        if (v.sqrMagnitude > 0) lastDir = v.normalized;
        rb.velocity = Time.time < jumpEndTime ? lastDir * jumpSpeed : v * m_MoveSpeed;
    }

    void Update()
    {
        position.Value = transform.position;
    }

    /// <summary>
    /// A short dash in the move (or last move) direction, at most once per jumpCoolTime.
    /// </summary>
    void Jump()
    {
        if (!InLevel || dead || Time.time < jumpReadyTime) return;
        var v = MoveDir();
        if (v.sqrMagnitude > 0) lastDir = v.normalized;
        jumpReadyTime = Time.time + playerConfigValue.Value.jumpCoolTime;
        jumpEndTime = Time.time + jumpTime;
    }

    void Cure()
    {
        ItemCfg cure;
        if (!playerItem.itemDic.TryGetValue(typeof(IncreaseCureCfg), out cure)) return;
        int amount = (int)cure.EffectRatio(playerItem.Count(cure));
        if (amount <= 0) return;
        playerHP.Value = Mathf.Min(playerHP.Value + amount, playerMaxHP.Value);
        ((IncreaseCureCfg)cure).ShowEffect(transform.position, amount);
    }
}
