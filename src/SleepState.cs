/*
 * Scores 1 beyond range and 0.1 within it; its inherited signal emits no move ticks.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "SleepState",menuName = "Enemy/Move/SleepState")]
public class SleepState : MoveState {

	public float range = 8f;

	public override float ComputeDistanceUtility (float distance) {
		float v = 0;
		if (distance > range) {
			v = 1;
		} 
		else {
			v = 0.1f;
		}

		return v;
	}
	
}
