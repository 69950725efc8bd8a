/*
 * Tunable speed, drift time and acceleration values read by FollowBehavior.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "FollowCfg", menuName = "Data/FollowCfg", order = 0)]
public class FollowCfg : ScriptableObject
{
    public float maxVelocity = 20;
    public float idleTime = 0.3f;
    public float accelery = 2f;
    public float addSpeedTime = 0.7f;
}
