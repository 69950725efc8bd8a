/*
 * A pooled item lying on the map. Init sets its icon, count label and frame, then places it one
 * unit above the given position. With a player present, the item hops to a nearby floor tile.
 * Touching the player or being reached by it applies the asset's eat effect and returns the item
 * through the asset. A restart or preloading state also returns any active item to its pool.
 */
using TMPro;
using UniRx;
using DG.Tweening;
using UnityEngine;
using System;

public class ItemOnMap : PoolableBase
{
    public ItemCfg cfg;
    public SpriteRenderer spRenderer;
    public TextMeshPro numText;
    public int num = 1;
    public GameObject frameObj;

    protected virtual void Start()
    {
        // Covers items placed in the scene by hand with a preset asset.
        if (cfg != null)
        {
            spRenderer.sprite = cfg.icon;
            Init(cfg, num, transform.position);
        }
        MessageBroker.Default.Receive<GameState>().Where(s => s == GameState.Restart || s == GameState.PreLoading)
            .Subscribe(_ => OnGameStateChange()).AddTo(this);
    }

    void OnGameStateChange()
    {
        // Only active items are returned, so pooled, inactive ones are not returned twice.
        if (gameObject.activeSelf) cfg.ReturnItem(this);
    }

    public virtual void Init(ItemCfg acfg, int anum, Vector3 position, PlayerControl player = null, MapManager map = null)
    {
        cfg = acfg;
        num = anum;
        if (cfg != null)
        {
            spRenderer.sprite = cfg.icon;
        }

        if (numText != null)
        {
            // A count of 1 or less shows no number.
            numText.text = num <= 1 ? string.Empty : num.ToString();
        }

        if (frameObj != null)
        {
            // The frame is shown only for Effect-type items.
            frameObj.SetActive(cfg.type == ItemType.Effect);
        }
        position.y = position.y + 1;
        if (map != null) transform.parent = map.transform;
        transform.position = position;
        if (player != null)
        {
            // The landing spot is 2 units toward the first floor tile found, or the drop point
            // itself.
            FlyOut(player, position + GetPutDir(position));
        }
    }

    public virtual void FlyOut(PlayerControl player, Vector3 endPos)
    {
        var col = GetComponent<BoxCollider2D>();
        // The collider is sized to the sprite plus a 0.4 margin and stays off during the jump, so
        // the item cannot be picked up mid-air.
        col.size = spRenderer.sprite.bounds.size + new Vector3(0.4f, 0.4f);
        col.offset = spRenderer.sprite.bounds.center;
        col.enabled = false;
        var target = endPos - (Vector3)col.offset;
        // One hop 0.2 high lasting 0.3 s. Subtracting the offset lands the collider centre on
        // endPos.
        transform.DOJump(target, 0.2f, 1, 0.3f).OnComplete(() =>
        {
            col.enabled = true;
        });
    }



    protected virtual void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Player"))
        {
            try
            {
                // Sends a message to the Android side. If that call fails, the error is logged and
                // the pickup still goes ahead.
                gmTerminator.gm.gmst_sendMsgToAndroid("u3dToJava_msg", "53");
            }
            catch (Exception error)
            {
                Debug.Log("gmst_sendMsgToAndroid=50=" + error);
            }
            OnItemReachPlayer(other.GetComponentInParent<PlayerControl>());
        }
    }

    protected void OnItemReachPlayer(PlayerControl player)
    {
        cfg.OnEatItem(player, num);
        // The effect runs before the return, because OnBeforeReturn clears cfg.
        cfg.ReturnItem(this);
    }

    public override void OnBeforeRent()
    {
        // Re-enables the collider, which FlyOut may have left disabled.
        GetComponent<Collider2D>().enabled = true;
    }

    public override void OnBeforeReturn()
    {
        cfg = null;
    }

    /// <summary>
    /// Tries 2 units down, then right, left and up, and returns the first offset that lands on
    /// floor.
    /// </summary>
    public Vector3 GetPutDir(Vector3 startPos)
    {
        float dist = 2;
        if (FloorTest(startPos, Vector3.down, dist))
        {
            return Vector3.down * dist;
        }
        if (FloorTest(startPos, Vector3.right, dist))
        {
            return Vector3.right * dist;
        }
        if (FloorTest(startPos, Vector3.left, dist))
        {
            return Vector3.left * dist;
        }
        if (FloorTest(startPos, Vector3.up, dist))
        {
            return Vector3.up * dist;
        }
        return Vector3.zero;
    }
    public bool FloorTest(Vector3 startPos, Vector2 dir, float scale)
    {
        var offset = dir * scale;
        return GameManager.Instance.mapDispatch.IsFloor(startPos + (Vector3)offset);
    }
}
