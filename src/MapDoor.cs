using UnityEngine;

/// <summary>
/// A door on a map: when the player touches it, GameManager.EnterDoor runs with its cfg. A plain
/// door makes its target map (one of cfg.maps) the first time and drops it with itself.
/// </summary>
public class MapDoor : MonoBehaviour
{
    public MapDoorCfg cfg;
    MapManager target;

    void OnTriggerEnter2D(Collider2D other)
    {
        if (!other.CompareTag("Player") || GameManager.Instance == null) return;
        if (!cfg.isCover && target == null)
        {
            target = Instantiate(cfg.RandomMap());
            target.GenerateMap();
        }
        GameManager.Instance.EnterDoor(target, transform.position, cfg);
    }

    void OnDestroy()
    {
        if (target != null) Destroy(target.gameObject);
    }
}
