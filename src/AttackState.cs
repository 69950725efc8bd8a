/*
 * Scores 1 when the target is within range and 0 otherwise. Its inherited signal emits no move
 * ticks of its own.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "AttackState",menuName = "Enemy/Move/AttackState")]
public class AttackState : MoveState {

	public float range = 4;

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

}
