using UnityEngine;

/// <summary>
/// The Net item's field around the player: each HitBy damages every living enemy within the
/// item's radius.
/// </summary>
public class NetEffect : MonoBehaviour
{
    public void HitBy(PlayerItem playerItem)
    {
        var cfg = (NetCfg)playerItem.itemDic[typeof(NetCfg)];
        var damage = playerItem.ItemDamage(cfg);
        foreach (var e in FindObjectsOfType<EnemyController>())
        {
            var to = e.transform.position - transform.position;
            to.z = 0;
            if (e.hp.Value > 0 && to.sqrMagnitude <= cfg.radius * cfg.radius) e.OnAttacked(damage, playerItem);
        }
    }
}
