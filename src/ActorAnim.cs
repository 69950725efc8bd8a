/*
 * Exposes empty Unity callbacks and public animation entry points (stop, attack, move toward
 * player, end), so calling any of them has no effect.
 */
using UnityEngine;
using Spine.Unity;
using NaughtyAttributes;
using DG.Tweening;
using Spine;
using DarkTonic.MasterAudio;

public class ActorAnim : MonoBehaviour
{
	void Start ()
    {

	}

    void Update()
    {
    }

    public void AnimMoveStop()
    {

    }

    public void AnimRealAttack()
    {

    }

    public void AnimMoveTowardsPlayer()
    {

    }
 
    public void OnEnd()
    {

    }
}
