/*
 * Circles the target: each timed signal moves along the tangent to it, and the direction flips
 * every 12 seconds.
 */
using System;
using UnityEngine;
using UniRx;

[CreateAssetMenu(fileName = "PatrolState", menuName = "Enemy/Move/PatrolState")]
public class PatrolState : MoveState {
	private float dir = 1;
	public float PatrolRange;

	public override float ComputeDistanceUtility (float distance) {
		float v = 0;
		if (distance  <= PatrolRange) {
			v = 1;
		} 
		else {
			v = 0;
		}

		return v;
	}

	public override void Init (EnemyMove moveScript) {
		// The flip timer runs until the mover's object is destroyed, whether or not this state is
		// active.
		Observable.Interval (TimeSpan.FromSeconds (12f))
			.Subscribe(_=> {
				dir*=-1;
			})
			.AddTo(moveScript);

		moveSignal = Observable.Interval (TimeSpan.FromSeconds (moveInterval))
			.Select (_ => Unit.Default);
	}

	public override Vector2 SpeedMap (EnemyMove moveScript) {
		return moveScript.PlayerTangent () * dir;
	}
}
