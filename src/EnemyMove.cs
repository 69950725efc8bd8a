/*
 * Drives one enemy's movement. A frame-interval sample of the distance to the target selects a
 * MoveState by utility, that state's timed signal yields a direction, and the direction becomes
 * Rigidbody2D velocity adjusted for wall contact. Init must follow Awake, which caches the body
 * and animator, and everything Init subscribes is added to the controller's disposables. Bullet,
 * knife and bomb hits run coroutines that set ControlableStream false and turn on the hit
 * animation for a timed span. States and the weapon read the chosen target back through targetPos,
 * PlayerDirection and PlayerTangent.
 */
using UnityEngine;
using UniRx;
using UniRx.Triggers;
using System;
using System.Collections;

public class EnemyMove : MonoBehaviour {

	[HideInInspector]
	public Rigidbody2D rb;

	[HideInInspector]
	public EnemyMoveCfg cfg;

	[HideInInspector]
	public Animator anim;

	/// <summary>
	/// Latest direction from the active state. As a ReactiveProperty it notifies only when the
	/// vector changes, so a state that returns the same direction twice does not re-run
	/// SetVelocity.
	/// </summary>
	private ReactiveProperty<Vector2> speedVectorStream = new ReactiveProperty<Vector2> ();
	/// <summary>
	/// Normal of the wall currently touched, or zero when no wall is touched; AddReflect reads it.
	/// </summary>
	private ReactiveProperty<Vector2> reflectVectorStream = new ReactiveProperty<Vector2> ();
	public BoolReactiveProperty ControlableStream = new BoolReactiveProperty (true);
	public ReactiveProperty<MoveState> stateStream;

	public MoveState[] states;

	private EnemyBase controller;
	private Transform trans;

	private int speedId;
	private int xId;
	private int beHitId;

	public LayerMask bulletMask;
	public LayerMask wallMask;

	/// <summary>
	/// SetColor matches these colours to states by index.
	/// </summary>
	Color[] stateColors = new Color[]{ Color.green, Color.yellow, Color.red, Color.blue ,Color.cyan};

	private void Awake () {
		rb = GetComponent<Rigidbody2D> ();
		anim = GetComponentInChildren<Animator> ();
		trans = transform;
		// The parameter names are hashed once, so later animator calls skip string lookups.
		speedId = Animator.StringToHash ("speed");
		xId = Animator.StringToHash ("x");
		beHitId = Animator.StringToHash ("behit");
	}

	public ReactiveProperty<Vector3> targetPos;
	private Transform targetTrans;

	/// <summary>
	/// Resets the animator and initialises every state asset against this mover. When a target
	/// transform is given, its position is tracked each frame as targetPos; otherwise
	/// PlayerDistance picks targetPos from the player group.
	/// </summary>
	public void Init (EnemyBase acontroller, EnemyMoveCfg acfg, Transform atargetTrans = null) {

		targetTrans = atargetTrans;
		anim.Rebind ();
		controller = acontroller;


		cfg = acfg;

		foreach (var s in states) {
			s.Init (this);
		}

		if( targetTrans !=  null)
		{
			targetPos = targetTrans.ObserveEveryValueChanged(s=>s.position).ToReactiveProperty().AddTo(controller.disposables);
		}


		// Every distance sample picks the best-scoring state; a sample where none scores keeps the
		// current one. DistinctUntilChanged emits only real changes, and the stream stops once hp
		// reaches zero. Both properties end at the next Init.
		stateStream = PlayerDistanceStream (acontroller)
			.Select (d => ChooseStateBaseOnUtility (d))
			.Where (s => s != null)
			.DistinctUntilChanged ()
			.TakeWhile(_=>controller.hp.Value > 0)
			.ToReactiveProperty ()
			.AddTo (controller.disposables);

		// Each new state switches to that state's move signal and drops the old one. Every tick
		// that arrives while in level asks the current state's SpeedMap for a direction.
		speedVectorStream = stateStream
			.Select (s => s.MoveSignalStream (this))
			.Switch ()
			.Where(_=>cfg.gameStatus.gameState.Value == GameState.InLevel )
			.Select (_ => stateStream.Value.SpeedMap (this))
			.ToReactiveProperty ()
			.AddTo (controller.disposables);

		// Also disposed when the controller's object is destroyed.
		speedVectorStream
			.Subscribe(v =>{
				SetVelocity (v);
			})
			.AddTo(controller.disposables)
			.AddTo(controller);

		// Each bullet hit starts its own freeze; overlapping freezes each turn control back on
		// when they end.
		if ( cfg.isStopMoveWhenBeHit == true) {
			HitByBulletStream ()
				.SelectMany (OnHitAnim)
				.Subscribe ()
				.AddTo (controller.disposables)
				.AddTo (controller);
		}
		// Wall contacts are tracked whatever the hit setting is.
		HitWallStream ();
		// Starts with the facing parameter at 1, the value SetAnimDir uses for positive x.
		anim.SetFloat (xId, 1);
	}

	/// <summary>
	/// Returns the first state with the strictly highest positive utility, so a tie goes to the
	/// earlier entry and all-zero scores give null. For example, scores of 0.4, 1 and 1 pick the
	/// second state.
	/// </summary>
	private MoveState ChooseStateBaseOnUtility (float d) {
		float max = 0;
		MoveState maxState = null;

		for(int i = 0 ; i < states.Length ; i ++) {
			var u = states [i].ComputeDistanceUtility (d);
			if (u > max) {
				max = u;
				maxState = states [i];
			}
		}

		return maxState;
	}

	/// <summary>
	/// Bullet collisions count only while the enemy still has hp.
	/// </summary>
	public IObservable<Collision2D> HitByBulletStream () {
		return gameObject.OnCollisionEnter2DAsObservable ()
			.Where (col => Utility.CheckLayer (col, bulletMask) && controller.hp.Value > 0);
	}

	/// <summary>
	/// While a wall is touched, its normal is refreshed each physics step. Leaving any wall clears
	/// the normal until the next stay event sets it again.
	/// </summary>
	private void HitWallStream () {
		gameObject.OnCollisionStay2DAsObservable ()
			.Where (col => Utility.CheckLayer (col, wallMask))
			.Subscribe (col => {

				SetReflectVector (col);

			})
			.AddTo (controller.disposables)
			.AddTo (controller);

		gameObject.OnCollisionExit2DAsObservable ()
			.Where (col => Utility.CheckLayer (col, wallMask))
			.Subscribe (col => {

				ClearReflectVector( col);

			})
			.AddTo (controller.disposables)
			.AddTo (controller);
	}

    

	private void SetReflectVector(Collision2D col) {
		// Only the first contact point's normal is kept.
		if (col != null && col.contacts.Length >0) {
			reflectVectorStream.Value = col.contacts [0].normal;
		}
	}

	private void ClearReflectVector(Collision2D col) {
		reflectVectorStream.Value = Vector2.zero;
	}

	/// <summary>
	/// Zeros the velocity, sets the hit animation and drops control for cfg.frozenTime seconds,
	/// then restores both. Used by the bullet stream and by OnHitByKnife.
	/// </summary>
	IEnumerator OnHitAnim () {

		//control state
		rb.velocity = Vector2.zero;
		anim.SetBool (beHitId,true);
		ControlableStream.Value = false;
		yield return new WaitForSeconds (cfg.frozenTime);
		ControlableStream.Value = true;
		anim.SetBool (beHitId,false);
	}

	public void OnHitByKnife () {
		StartCoroutine(OnHitAnim ());
	}

	/// <summary>
	/// Ignored once hp is zero. A bomb freeze lasts twice as long as a bullet freeze and leaves the
	/// velocity alone; the coroutine stops if this component is disabled.
	/// </summary>
	public void HitByBomb () {
		if (controller.hp.Value > 0) {
			Observable.FromCoroutine (OnHitByBomb)
				.TakeUntilDisable (this)
				.Subscribe ()
				.AddTo (controller.disposables);
		}
	}

	IEnumerator OnHitByBomb () {
		//control state
		anim.SetBool (beHitId, true);
		ControlableStream.Value = false;
		yield return new WaitForSeconds (2 * cfg.frozenTime);
		ControlableStream.Value = true;
		anim.SetBool (beHitId, false);
	}

	/// <summary>
	/// Applies only while the controller is active. Velocity is AddReflect(v) × cfg.moveSpeed × the
	/// current state's speedRatio; for example, direction (1,0) with moveSpeed 3 and speedRatio
	/// 0.5, touching no wall, gives (1.5,0).
	/// </summary>
	private void SetVelocity (Vector2 v) {
		if (controller.state.Value == EnemyState.active && rb != null && anim != null) {
			rb.velocity = AddReflect (v) * cfg.moveSpeed * stateStream.Value.speedRatio;
			anim.SetFloat (speedId, rb.velocity.magnitude);
			SetAnimDir (rb.velocity);
		}
	}

	/// <summary>
	/// Removes the part of v that heads into the wall. For v=(0.8,0.6) and normal (0,-1),
	/// cos=-0.6 and the result is (0.8,0). When cos is within 0.2 of -1 (head-on), v is turned 90°
	/// with a cross product instead; moving away from the wall (cos above 0) is left as it is.
	/// </summary>
	private Vector2 AddReflect (Vector2 v) {
		var cos = Vector2.Dot (v, reflectVectorStream.Value);
		if (Mathf.Abs (1 + cos) < 0.2f) {
			// A cross product with forward turns (x,y) into (y,-x), a clockwise quarter turn.
			return Vector3.Cross (v, Vector3.forward);
		}
		return v - Mathf.Min (cos, 0) * reflectVectorStream.Value;
	}

	/// <summary>
	/// A zero x keeps the last facing.
	/// </summary>
	public void SetAnimDir (Vector2 vec) {
		if (vec.x > 0) {
			anim.SetFloat (xId, 1);
		} else if (vec.x < 0) {
			anim.SetFloat (xId, -1);
		}
	}

	/// <summary>
	/// 距离玩家的距离的Stream
	/// 每 N 帧触发一次
	/// </summary>
	/// <returns>The distance stream.</returns>
	public IObservable<float> PlayerDistanceStream (EnemyBase acontroller) {
		// Samples every cfg.updateFrame frames, only in level and while active, and passes a
		// distance on only when it differs from the last one.
		return Observable.IntervalFrame (cfg.updateFrame)
			.Where (_ => cfg.gameStatus.gameState.Value == GameState.InLevel && acontroller.state.Value == EnemyState.active)
			.Select (t => PlayerDistance ())
			.DistinctUntilChanged ();
	}

	public void SetColor (MoveState s) {
		for(int i = 0 ; i < states.Length ; i++) {
			if (s == states [i]) {
				GetComponentInChildren<SpriteRenderer> ().color = stateColors [i];
			}
		}
	}

	/// <summary>
	/// With a fixed target, measures the distance to it. Otherwise it picks the nearest player
	/// position under 32 units and makes it targetPos. If no player is that close, it returns 32
	/// and keeps the previous targetPos.
	/// </summary>
	private float PlayerDistance () {
		if( targetTrans != null )
		{
			return Utility.Distance2D (trans.position, targetPos.Value);
		}
		float min = 32f;
		foreach (ReactiveProperty<Vector3> player in cfg.playerGrp.props) {
			var distance = Utility.Distance2D (trans.position, player.Value);
			if (distance < min) {
				min = distance;
				targetPos = player;
			}
		}
		return min;
	}

	public Vector2 PlayerDirection () {
		return Utility.Direction (targetPos.Value, trans.position);
	}

	/// <summary>
	/// Cross with forward gives (y,-x) of the offset, normalised; a target at (0,1) relative to
	/// this enemy gives (1,0).
	/// </summary>
	public Vector3 PlayerTangent () {
		var dir = targetPos.Value - trans.position;

		var tangent = Vector3.Cross (dir, Vector3.forward).normalized;
		return tangent;
	}

	/// <summary>
	/// Writes straight into speedVectorStream, so SetVelocity runs if the value changed; the next
	/// state tick overwrites it.
	/// </summary>
	public void AnimMoveTowardsPlayer () {
		if (cfg.gameStatus.gameState.Value == GameState.InLevel) {
			speedVectorStream.Value = PlayerDirection ();
		}
	}

	public void AnimMoveStop () {
		speedVectorStream.Value = Vector2.zero;
	}
}
