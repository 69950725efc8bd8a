/*
 * Drops gold as pickups from a pool of its own, and eating gold plays the pickup sound and adds
 * money. It replaces the base item pool with one built from a GoldOnMap prefab.
 */
using UniRx;
using UnityEngine;

[CreateAssetMenu(fileName = "GoldCfg", menuName = "Item/GoldCfg", order = 0)]
public class GoldCfg : ItemCfg
{
    public int amount;
    /// <summary>
    /// Static, so all GoldCfg assets share one pool.
    /// </summary>
    static ActorPooler<GoldOnMap> goldPool;

    public override void InitPool()
    {
        // The pool is only built when the map prefab is a GoldOnMap, and only once.
        if (goldPool == null && itemOnMapPrefab is GoldOnMap goldOnMap)
        {
            Debug.Log("goldPool init");
            goldPool = new ActorPooler<GoldOnMap>(goldOnMap);
            goldPool.PreloadAsync(3, 1).Subscribe();
        }
    }
    public override void PutItem(Vector3 position, PlayerControl player, int num = 1, MapManager map = null)
    {
        // InitPool must have built the pool first, and the map argument is not used here.
        var item = goldPool.Rent();
        item.Init(this, num, position, player);
    }

    public override void ReturnItem(ItemOnMap item)
    {
        // Items that are not GoldOnMap are not returned to any pool.
        if (item is GoldOnMap goldOnMap) goldPool.Return(goldOnMap);
    }

    public override float EffectRatio(int itemCount)
    {
        return itemCount;
    }
    public override void OnEatItem(PlayerControl player, int num)
    {
        player.GetComponent<PlayerItem>().PlaySound(getSound);
        // For example, amount 5 with num 4 adds 20 money.
        player.playerMoney.Value += amount * num;
    }
}
