/*
 * Chases the target: on each timed signal it moves straight toward it.
 */
using System;
using UnityEngine;
using UniRx;

[CreateAssetMenu(fileName = "CatchState", menuName = "Enemy/Move/CatchState")]
public class CatchState : MoveState {
	public float catchRange;
	public float attackRange;

	public override float ComputeDistanceUtility (float distance) {
		float v = 0;
		// Scores 0.3 inside attackRange, 1 between attackRange and catchRange, and 0.2 beyond
		// that. For example, with attackRange 4 and catchRange 10, a distance of 6 scores 1.
		if (distance <= attackRange){
			v = 0.3f;
		}
		if (distance > attackRange && distance <= catchRange) {
			v = 1;
		} 
		else if (distance > catchRange) {
			v = 0.2f;
		}

		return v;
	}

	public override void Init (EnemyMove moveScript) {
		moveSignal = Observable.Interval (TimeSpan.FromSeconds (moveInterval))
			.Select (_ => Unit.Default);
	}

	//每次接收 moveSignal 都会计算 speed
	public override Vector2 SpeedMap (EnemyMove moveScript) {
		return moveScript.PlayerDirection ();
	}
}
