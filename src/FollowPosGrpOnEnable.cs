/*
 * Snaps this object to the first position in the group each time it is enabled.
 */
using UnityEngine;

public class FollowPosGrpOnEnable : MonoBehaviour
{
    public PositionGroupValue posStream;

    void OnEnable()
    {
        if (posStream.props.Count > 0)
        {
            transform.position = posStream.props[0].Value;
        }
    }
}
