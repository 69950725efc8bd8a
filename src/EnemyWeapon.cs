/*
 * Runs one enemy's weapon. A cooldown fraction refills on stay ticks, and whenever it is full
 * while the mover's current state is attackState, the weapon fires and resets it. The config
 * performs the actual attack, and AnimRealAttack passes it the target position. A weapon
 * transform, if set, is turned toward the target every few frames. Init must follow
 * EnemyMove.Init, because it combines with the mover's stateStream.
 */
using UnityEngine;
using UniRx;
using System;

public class EnemyWeapon : MonoBehaviour {

	[HideInInspector]
	public Animator anim;

	public MoveState attackState;

	/// <summary>
	/// Cooldown progress, from 0 (just fired) to 1 (ready); it starts ready.
	/// </summary>
	private FloatReactiveProperty coolPercent = new FloatReactiveProperty (1);
	public Transform weapon;
	public Transform firePoint;

	private EnemyWeaponCfg cfg;
	private EnemyMove enemyMove;
	private float coolSpeed;

	[HideInInspector]
	public AudioSource aSource;

	[HideInInspector]
	public EnemyBase controller;

	private int attackId;


	public void Init (EnemyBase acontroller, EnemyWeaponCfg acfg) {
		controller = acontroller;
		cfg = acfg;

		aSource = controller.GetComponent<AudioSource> ();

		enemyMove = GetComponent<EnemyMove> ();
		anim = GetComponentInChildren<Animator> ();
		if( weapon != null )
		{
			weapon.gameObject.SetActive (true);
		}
		attackId = Animator.StringToHash ("attack");
		cfg.Init (this);
		// For example, attackCoolTime 2 gives coolSpeed 0.5, so a refill takes about 2 seconds if
		// stayStream ticks once per frame.
		coolSpeed = 1f / cfg.attackCoolTime;
		cfg.gameStatus.stayStream
			.TakeWhile (_ => controller.hp.Value > 0)
			.Where (_ => coolPercent.Value < 1 && controller.state.Value == EnemyState.active)
			.Subscribe ( _ =>  {
				OnCooling ();
			}).AddTo (controller.disposables).AddTo (this);


		// Re-evaluates when either the cooldown or the state changes. Entering attackState with a
		// full cooldown fires at once, and staying in it fires again as soon as cooling reaches 1.
		coolPercent.CombineLatest (enemyMove.stateStream,(p,s)=>CanAttack(p,s))
			.Where (s => s)
			.Subscribe (_ => {
				Fire ();
			})
			.AddTo (controller.disposables)
			.AddTo (this);

		if (weapon != null) {
			Observable.IntervalFrame (cfg.focusIntervalFrame)
				.Where (_ => cfg.gameStatus.gameState.Value == GameState.InLevel)
				.TakeWhile (_ => controller.hp.Value > 0)
				.Subscribe (_ =>  {
					RotateUpdate ();
				})
				.AddTo (controller.disposables)
				.AddTo (this);
		}
	}

	public bool CanAttack (float coolPer,MoveState state) {
		// Needs exactly 1, which Clamp01 reaches once cooling overshoots.
		return coolPer == 1 && state == attackState;
	}

	private void OnCooling () {
		coolPercent.Value = Mathf.Clamp01 (coolPercent.Value + Time.deltaTime * coolSpeed);
	}

	private void Fire () {
		coolPercent.Value = 0;
		// Zeros the velocity; the next SpeedMap tick may move the body again.
		GetComponent<Rigidbody2D>().velocity = Vector2.zero;
		cfg.Fire (this);
		anim.SetTrigger (attackId);
	}

	public void AnimRealAttack () {
		if (cfg.gameStatus.gameState.Value == GameState.InLevel) {
			cfg.RealAttack (this,enemyMove.targetPos.Value);
		}
	}

	/// <summary>
	/// Skipped until a target is known. up is the aim direction turned a quarter counter-clockwise,
	/// so LookRotation leaves the weapon's local x axis pointing along the direction to the target.
	/// </summary>
	private void RotateUpdate () {
		if( enemyMove.targetPos  != null)
		{
			var dir = Utility.Direction (enemyMove.targetPos.Value, transform.position);
			var up = Vector3.Cross (Vector3.forward, dir);
			weapon.localRotation = Quaternion.LookRotation (Vector3.forward, up);
		}
	}

	public void HideWeapon () {
		if (weapon != null) {
			weapon.gameObject.SetActive(false);
		}
	}


}
