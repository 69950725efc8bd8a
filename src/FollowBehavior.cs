/*
 * Moves a picked-up object toward a target in three phases. It drifts briefly in a random
 * direction, then homes in with rising speed, then sleeps once it arrives. FlyOut starts the
 * sequence, and a timer switches the drift into homing. FixedUpdate does the movement and calls
 * the supplied callback when it arrives.
 */
using System;
using UniRx;
using UnityEngine;

public class FollowBehavior : MonoBehaviour
{
    public FollowCfg cfg;
    Vector3 velocity;
    float followTime;
    IObservable<Vector3> targetPosStream;
    Transform targetTrans;
    Transform selfTrans;
    Action reachCallBack;
    /// <summary>
    /// Starts asleep, so FixedUpdate moves nothing until FlyOut is called.
    /// </summary>
    FollowState state = FollowState.sleep;

    public void FlyOut(Transform target, Action callBack)
    {
        targetTrans = target;
        selfTrans = transform;
        reachCallBack = callBack;
        state = FollowState.idle;
        // The random drift direction has a length of at most 1 unit per second.
        velocity = UnityEngine.Random.insideUnitCircle;
        followTime = 0;
        // Homing starts after idleTime, give or take 0.1 s, so several objects do not all turn at
        // once.
        Observable.Timer(TimeSpan.FromSeconds(cfg.idleTime + UnityEngine.Random.Range(-0.1f, 0.1f)))
            .Subscribe(_ => state = FollowState.follow);
    }

    void OnReach()
    {
        state = FollowState.sleep;
        reachCallBack?.Invoke();
    }

    void FixedUpdate()
    {
        if (state == FollowState.idle)
        {
            transform.Translate(velocity * Time.fixedDeltaTime);
        }
        else if (state == FollowState.follow)
        {
            followTime += Time.fixedDeltaTime;
            if (targetTrans != null)
            {
                var toTarget = targetTrans.position - selfTrans.position;
                var step = cfg.maxVelocity * Time.fixedDeltaTime;
                // Counts as arrived when the target is within one frame's maximum step.
                if (toTarget.sqrMagnitude <= step * step)
                {
                    OnReach();
                }
                // Speed ramps from 2 toward maxVelocity: with accelery 2 it reaches full speed
                // after 0.5 s of homing.
                velocity = toTarget.normalized * Mathf.Lerp(2f, cfg.maxVelocity, followTime * cfg.accelery);
                selfTrans.Translate(velocity * Time.fixedDeltaTime);
            }
            else
            {
                // A destroyed or missing target is treated as arrival, so the callback still
                // fires.
                OnReach();
            }
        }
    }

    public enum FollowState
    {
        idle,
        follow,
        sleep,
    }
}
