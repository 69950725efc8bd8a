/*
 * Holds the settings for an on-death bomb item that the player's item table finds through its
 * type. DeadEffect plays a pooled explosion at a position. It then pushes away, damages and marks
 * every enemy body found in a circle around that position. Init must run before DeadEffect,
 * because Init builds the effect pool.
 */
using UnityEngine;
using UniRx;

[CreateAssetMenu(fileName = "DeadBombCfg", menuName = "Item/DeadBombCfg", order = 0)]
public class DeadBombCfg : ItemCfg
{
    ObjectPooler<AnimEffect> bombEffectPool;
    public AnimEffect bombPrefab;
    public float bombRadius = 1f;
    public float bombForce = 5f;
    public ContactFilter2D filter2D;
    public float effectRatio = 0.2f;
    public float nextRatio = 0.1f;
    /// <summary>
    /// Reused result buffer, so one blast handles at most 10 bodies and any others in range are
    /// ignored.
    /// </summary>
    RaycastHit2D[] hit2Ds = new RaycastHit2D[10];

    public override float EffectRatio(int itemCount)
    {
        // Grows linearly with stack size: with the defaults, 3 items give 0.2 + 0.1 * 2 = 0.4.
        return effectRatio + nextRatio * (itemCount - 1);
    }

    public void DeadEffect(Vector3 pos, float damage, PlayerItem playerItem)
    {
        var bomb = bombEffectPool.Rent();
        bomb.Init(bombEffectPool, pos);
        // With a zero direction and zero distance the cast does not travel, so it reports the
        // filtered colliders that overlap the circle at pos.
        var hitCount = Physics2D.CircleCast(pos, bombRadius, Vector2.zero, filter2D, hit2Ds, 0f);
        if (hitCount > 0)
        {
            for (var i = 0; i < hitCount; i++)
            {
                var rb = hit2Ds[i].rigidbody;
                rb.AddForce((rb.position - (Vector2)pos).normalized * bombForce, ForceMode2D.Impulse);
                // Each hit body is expected to carry both EnemyController and EnemyMove.
                rb.GetComponent<EnemyController>().OnAttacked(damage, playerItem);
                rb.GetComponent<EnemyMove>().HitByBomb();
            }
        }
    }

    public override void Init(PlayerItem player)
    {
        player.itemDic[typeof(DeadBombCfg)] = this;
        // The pool is built once per asset and reused by later Init calls.
        if (bombEffectPool == null)
        {
            bombEffectPool = new ObjectPooler<AnimEffect>(bombPrefab);
            bombEffectPool.PreloadAsync(3, 3).Subscribe();
        }
    }

    public override string EffectStr(PlayerConfig config, int count)
    {
        // For example, damage 10 with 3 items shows 10 * 1.4 = 14.
        return (config.damage * (1 + EffectRatio(count))).ToString();
    }
}
