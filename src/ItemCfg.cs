/*
 * Base for every item asset. It places an item on the map from a pool and handles eating it. It
 * also computes the item's stacked effect and its display text, and provides hooks for init, add
 * and reset. By default an eaten item goes into the player's inventory, and subclasses override
 * the pool, the eating behavior or the ratio.
 */
using UniRx;
using UnityEngine;

public abstract class ItemCfg : SpawnableBase
{
    public int id;
    public string nameKey;
    public Sprite icon;
    public string descKey;
    public ItemType type;
    public ItemOnMap itemOnMapPrefab;
    public int leastChapter;
    /// <summary>
    /// Static, so it is shared by every subclass that does not replace InitPool.
    /// </summary>
    static ActorPooler<ItemOnMap> itemPool;
    public AudioClip getSound;

    public abstract float EffectRatio(int itemCount);
    public virtual void Init(PlayerItem player)
    {

    }

    public virtual void InitPool()
    {
        // Built only once, so later calls from other assets reuse the pool made from the first
        // caller's prefab.
        if (itemPool == null)
        {
            itemPool = new ActorPooler<ItemOnMap>(itemOnMapPrefab);
            itemPool.PreloadAsync(3, 1).Subscribe();
        }
    }

    public virtual void PutItem(Vector3 position, PlayerControl player, int num = 1, MapManager map = null)
    {
        var item = itemPool.Rent();
        item.Init(this, num, position, player, map);
    }
    public override void PutOnMap(Vector3 pos, Transform parent, MapManager map)
    {
        // With no main player the item is placed without flying out.
        PutItem(pos, MainPlayer.Instance?.player, 1, map);
    }
    public virtual void ReturnItem(ItemOnMap item)
    {
        itemPool.Return(item);
    }
    public virtual void OnEatItem(PlayerControl player, int num)
    {
        // By default an eaten item goes into the inventory, and PlayerItem decides what happens
        // next.
        player.GetComponent<PlayerItem>().AddItem(this, num);
    }

    public virtual void OnAdd(PlayerItem player, int count)
    {
    }
    public virtual string EffectStr(PlayerConfig config, int itemCount)
    {
        // For example, a ratio of 0.4 is shown as 40%.
        return EffectRatio(itemCount) * 100 + "%";
    }

    public virtual void OnReset()
    {
    }
}
