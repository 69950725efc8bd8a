/*
 * A map pickup that homes in on the player instead of jumping, and is eaten on arrival.
 */
using UnityEngine;

public class GoldOnMap : ItemOnMap
{
    public override void OnBeforeRent()
    {

    }
    public override void FlyOut(PlayerControl player, Vector3 endPos)
    {
        if (player != null)
            GetComponent<FollowBehavior>().FlyOut(player.transform, () => OnItemReachPlayer(player));
    }
}
