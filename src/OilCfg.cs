/*
 * Drops oil pickups from its own pool of GoldOnMap objects, and eating oil plays the pickup sound
 * and grants experience.
 */
using UniRx;
using UnityEngine;

[CreateAssetMenu(fileName = "OilCfg", menuName = "Item/OilCfg", order = 0)]
public class OilCfg : ItemCfg
{
    public int amount;
    /// <summary>
    /// A static pool separate from the gold pool, although both hold GoldOnMap objects.
    /// </summary>
    static ActorPooler<GoldOnMap> oilPool;
    public override void InitPool()
    {
        if (oilPool == null && itemOnMapPrefab is GoldOnMap goldOnMap)
        {
            oilPool = new ActorPooler<GoldOnMap>(goldOnMap);
            oilPool.PreloadAsync(3, 1).Subscribe();
        }
    }
    public override void PutItem(Vector3 position, PlayerControl player, int num = 1, MapManager map = null)
    {
        var item = oilPool.Rent();
        item.Init(this, num, position, player);
    }

    public override void ReturnItem(ItemOnMap item)
    {
        if (item is GoldOnMap goldOnMap) oilPool.Return(goldOnMap);
    }

    public override float EffectRatio(int itemCount)
    {
        return itemCount;
    }
    public override void OnEatItem(PlayerControl player, int num)
    {
        player.GetComponent<PlayerItem>().PlaySound(getSound);
        // For example, amount 10 with num 2 adds 20 experience.
        player.cfgCtrl.playerExp.Value += amount * num;
    }
}
