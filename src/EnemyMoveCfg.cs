/*
 * An editor-made asset of enemy movement settings: shared game status and player group, speed,
 * freeze time, stop-on-hit switch and sampling interval; no logic.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "EnemyMoveCfg", menuName = "Enemy/EnemyMoveCfg", order = 0)]
public class EnemyMoveCfg : ScriptableObject
{
    public GameStatus gameStatus;
    public PositionGroupValue playerGrp;
    public float moveSpeed = 2f;
    public float frozenTime = 0.2f;
    public bool isStopMoveWhenBeHit;
    /// <summary>Frames between two distance samples.</summary>
    public int updateFrame = 5;
}
