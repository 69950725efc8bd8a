/*
 * Gives full utility within range of the target and, on each timed move signal, picks a direction
 * with one random roll: head for the target, stand still, or wander in a random unit direction.
 */
using System;
using UnityEngine;
using UniRx;

[CreateAssetMenu(fileName = "AttackMoveState",menuName = "Enemy/Move/AttackMoveState")]

public class AttackMoveState : MoveState {

	public float range = 4;
	public float idleRandomMin = -1;
	public float idleRandomMax = 1;
	private Vector2 dir = Vector2.zero;

	public override float ComputeDistanceUtility (float distance) {
		float v = 0;

		if (distance <= range) {
			v = 1;
		} 
		else {
			v = 0;
		}

		return v;
	}

	public override void Init (EnemyMove moveScript) {
		moveSignal = Observable.Interval (TimeSpan.FromSeconds (moveInterval))
			.Select (_ => Unit.Default);
	}

	//每次接收 moveSignal 都会计算 speed
	public override Vector2 SpeedMap (EnemyMove moveScript) {
		return RandomDirection (moveScript);
	}

	private Vector2 RandomDirection (EnemyMove moveScript) {
		var ran = UnityEngine.Random.Range (idleRandomMin, idleRandomMax);
		// With the default roll range of -1 to 1, a roll above 0.2 (about 40%) heads for the
		// target, a roll in (0, 0.2] stops, and the rest wander.
		if (ran > 0.2 ) {
			dir = moveScript.PlayerDirection ();
		} 
		else if (ran > 0) {
			dir = Vector2.zero;
		}
		else {
			dir.x = UnityEngine.Random.Range (-1f, 1f);
			dir.y = UnityEngine.Random.Range (-1f, 1f);
			dir.Normalize ();
		}
		return dir;
	}
}
