/*
 * Scores highest between range and sleepRange. On each timed signal it either stands still or
 * wanders in a random unit direction.
 */
using System;
using UnityEngine;
using UniRx;

[CreateAssetMenu(fileName = "IdleState", menuName = "Enemy/Move/IdleState")]
public class IdleState : MoveState {
	public float sleepRange = 18f;
	public float range = 8f;

	public float idleRandomMin = -1;
	public float idleRandomMax = 0.4f;

	private Vector2 dir = Vector2.zero;

	public override float ComputeDistanceUtility (float distance) {
		float v = 0;
		// The defaults give 0.4 up to 8, 1 from just over 8 up to 18, and 0.1 beyond 18.
		if( distance <= sleepRange)
		{
			v = 0.4f;
		}

		if (distance > range && distance <= sleepRange) {
			v = 1;
		} else if (distance > sleepRange) {
			v = 0.1f;
		}

		return v;
	}

	public override void Init (EnemyMove moveScript) {
		moveSignal = Observable.Interval (TimeSpan.FromSeconds (moveInterval))
			.Select (_ => Unit.Default);
	}

	public override Vector2 SpeedMap (EnemyMove moveScript) {
		return RandomDirection ();
	}

	private Vector2 RandomDirection () {
		// With the default roll range of -1 to 0.4, a roll above 0 (about 29%) stops; otherwise
		// the enemy wanders.
		var ran = UnityEngine.Random.Range (idleRandomMin, idleRandomMax);
		if ( ran > 0) {
			dir = Vector2.zero;
		} else {
			dir.x = UnityEngine.Random.Range (-1f, 1f);
			dir.y = UnityEngine.Random.Range (-1f, 1f);
			dir.Normalize ();
		}
		return dir;
	}
}
