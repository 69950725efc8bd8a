/*
 * Snaps this object to the shared position value each time it is enabled.
 */
using UnityEngine;

public class FollowPosOnEnable : MonoBehaviour
{
    public PositionValue posStream;
    void OnEnable()
    {
        transform.position = posStream.prop.Value;
    }
}
