using UniRx;
using UnityEngine;

/// <summary>
/// Knows the map the player is on: entering a map shows it (hiding the previous one), places the
/// player and tells the map's IAfterEnter components a frame later, after GameManager has set
/// InLevel (so a boss's intro pause holds).
/// </summary>
[CreateAssetMenu(fileName = "MapDispatch", menuName = "Map/MapDispatch", order = 0)]
public class MapDispatch : ScriptableObject
{
    [System.NonSerialized]
    public MapManager current;

    /// <summary>
    /// A zero pos, or one off the target's floor (a door from a map of other bounds), puts the player on
    /// the map's born point.
    /// </summary>
    public void EnterMap(MapManager target, Vector3 pos)
    {
        if (current != null && current != target) current.gameObject.SetActive(false);
        current = target;
        target.gameObject.SetActive(true);
        MainPlayer.Instance.transform.position = pos == Vector3.zero || !IsFloor(pos) ? target.bornPt.position : pos;
        Observable.TimerFrame(1).Where(_ => target != null).Subscribe(_ =>
        {
            foreach (var afterEnter in target.GetComponentsInChildren<IAfterEnter>()) afterEnter.AfterEnter(target);
        });
    }

    public void Reset()
    {
        current = null;
    }

    /// <summary>
    /// True when the current map's floor tilemap has a tile in the cell of worldPos.
    /// </summary>
    public bool IsFloor(Vector3 worldPos)
    {
        if (current == null) return false;
        var brush = current.brush as DungeonBrush;
        var grid = current.GetComponent<Grid>();
        if (brush == null || brush.floor == null || grid == null) return false;
        return brush.floor.HasTile(grid.WorldToCell(worldPos));
    }
}
