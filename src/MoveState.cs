/*
 * Base for movement states: the mover asks each state for a distance utility, switches to its
 * moveSignal while it is chosen, and calls SpeedMap per signal; speedRatio scales the resulting
 * velocity.
 */
using System;
using UnityEngine;
using UniRx;

public abstract class MoveState : ScriptableObject {

	public float moveInterval;
	public IObservable<Unit> moveSignal;
	public abstract float ComputeDistanceUtility (float distance);
	public float speedRatio = 1;

	public virtual void Init (EnemyMove moveScript) {
		// A bare Subject gives no ticks unless something pushes to it.
		moveSignal = new Subject<Unit>();
	}

	public IObservable<Unit> MoveSignalStream (EnemyMove moveScript) {
		return moveSignal;
	}

	public virtual Vector2 SpeedMap (EnemyMove moveScript) {
		return Vector2.zero;
	}
}
