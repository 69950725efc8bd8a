/*
 * Relays each of its three calls to the assigned bossGun or bossMove component.
 */
using UnityEngine;

public class BossAnimCall : MonoBehaviour
{
    public EnemyWeapon bossGun;
    public EnemyMove bossMove;
    public void AnimRealAttack()
    {
        bossGun.AnimRealAttack();
    }
    public void AnimMoveStop()
    {
        bossMove.AnimMoveStop();
    }
    public void AnimMoveTowardsPlayer()
    {
        bossMove.AnimMoveTowardsPlayer();
    }
}
