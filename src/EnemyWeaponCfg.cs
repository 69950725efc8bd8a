using UnityEngine;

/// <summary>
/// An enemy's attack. EnemyWeapon calls Init once per enemy Init, Fire when cooled in the attack
/// state, and RealAttack from the attack animation's event.
/// </summary>
public abstract class EnemyWeaponCfg : ScriptableObject
{
    public GameStatus gameStatus;
    public float damage;
    public AudioClip attackSound;
    public float attackCoolTime = 1f;
    public int focusIntervalFrame = 5;

    public virtual void Init(EnemyWeapon weapon)
    {
    }

    public abstract void Fire(EnemyWeapon weapon);

    public virtual void RealAttack(EnemyWeapon weapon, Vector3 targetPos)
    {
    }

    public virtual float Damage()
    {
        return damage * DataStore.Instance.finishRoundRatio;
    }
}
