using UnityEngine;

/// <summary>
/// Base of the obstacles: a hit by the player costs a life from the front, marks a side hit
/// otherwise, and throws the obstacle aside while the player sprints.
/// </summary>
public class ObstacleType : Item {

	[SerializeField]
	protected float speedMove;
	[SerializeField]
	protected int decreaseLife = 1;
	[SerializeField]
	protected bool hitObstacleHide = true;
	[SerializeField]
	protected GameObject[] particles = new GameObject[0];
	[SerializeField]
	protected GameObject lights;

	protected float throwTime = -10f;
	protected bool isRamp;
	protected Ramp ramp;
	protected string playerDeathByFrontHit = "FrontHit";

	private bool throwing;
	private bool throwSpin;
	private Vector3 throwVelocity;
	private float throwGravity;
	private float throwDuration;

	protected virtual void Update(){
		ThrowingClon ();
		UpdateLights ();
	}

	/// <summary>
	/// Only the player's own car hits an obstacle; enemy cars drive through.
	/// </summary>
	public override void ItemGet(Controller controller){
		if (controller.GetType () == typeof(Controller))
			HitObstaclePlayer (controller);
	}

	public override void Enable(){
		base.Enable ();
		if (SetIsRamp ())
			EnableRampGround ();
	}

	public override void Disable(){
		base.Disable ();
		DisableRampGround ();
	}

	/// <summary>
	/// Returns true for a side collision.
	/// </summary>
	protected virtual bool HitObstaclePlayer(Controller player){
		if (GameAttribute.gameAttribute.ageless || GameAttribute.gameAttribute.life <= 0)
			return false;
		if (player.IsSprintActive ()) {
			if (player.particles != null)
				player.particles.EnableCrash (transform.position, false, false, true);
			ThrowClon (this, GetHitDir (player) + Vector3.up, 20.0f, -20.0f, 2.0f, true);
			return false;
		}
		GameAttribute.gameAttribute.ActiveShakeCamera ();
		if (FrontHit (player, Vector3.Dot (player.transform.forward, GetHitDir (player)))) {
			checkIfPlayerCollisionIsSavedByShield (player, playerDeathByFrontHit);
			if (player.particles != null)
				player.particles.EnableCrash (transform.position, true, false, false);
			return false;
		}
		player.sideHit = true;
		if (player.particles != null)
			player.particles.EnableCrash (transform.position, false, false, false);
		return true;
	}

	public virtual bool SetIsRamp(){
		isRamp = false;
		return false;
	}

	public virtual void EnableRampGround(){
	}

	public virtual void DisableRampGround(){
	}

	protected void logDead(string cause){
		if (GameAttribute.gameAttribute.life <= 0)
			Debug.Log ("Player died: " + cause + " on " + name);
	}

	/// <summary>
	/// Direction from the player to this obstacle.
	/// </summary>
	protected Vector3 GetHitDir(Controller controller){
		return (transform.position - controller.transform.position).normalized;
	}

	protected Vector3 GetBoxSize(){
		return GetComponent<Collider> ().bounds.size;
	}

	/// <summary>
	/// The player comes down on it: the player's underside is above the middle of this box.
	/// </summary>
	protected bool AboveHit(Controller player){
		return player.GetBoxMin ().y > GetBoxCenter ().y;
	}

	/// <summary>
	/// The obstacle lies ahead of the player's nose: dot is the cosine between the player's forward
	/// and the hit direction.
	/// </summary>
	protected bool FrontHit(Controller player, float dot){
		return dot > 0.8f;
	}

	protected bool enemyIsNotFlyingOverPlayer(Controller player){
		return GetBoxMin ().y < player.GetBoxMax ().y;
	}

	protected void checkIfPlayerCollisionIsSavedByShield(Controller player, string deathCause){
		if (player.IsShieldActive ()) {
			player.DecreaseShieldHits ();
		} else {
			GameAttribute.gameAttribute.life -= decreaseLife;
			logDead (deathCause);
		}
	}

	/// <summary>
	/// Sends the obstacle flying: speed along direction, gravity on y, for duration seconds, then
	/// it is hidden; spin makes it tumble.
	/// </summary>
	protected void ThrowClon(ObstacleType obj, Vector3 direction, float speed, float gravity, float duration, bool spin){
		obj.throwTime = Time.time;
		obj.throwing = true;
		obj.throwVelocity = direction * speed;
		obj.throwGravity = gravity;
		obj.throwDuration = duration;
		obj.throwSpin = spin;
	}

	protected void ThrowingClon(){
		if (!throwing)
			return;
		transform.Translate (throwVelocity * Time.deltaTime, Space.World);
		throwVelocity.y += throwGravity * Time.deltaTime;
		if (throwSpin)
			transform.Rotate (new Vector3 (360, 0, 0) * Time.deltaTime, Space.Self);
		throwDuration -= Time.deltaTime;
		if (throwDuration <= 0) {
			throwing = false;
			HideObj ();
		}
	}

	/// <summary>
	/// A police car is open to the player's attacks when it is on the Player layer.
	/// </summary>
	protected bool enemyRVulnerable(ControllerEnemyRandom enemy, Controller player){
		return enemy.gameObject.layer == LayerMask.NameToLayer ("Player");
	}

	protected void StartAnimation(){
		Animator animator = GetComponentInChildren<Animator> ();
		if (animator != null)
			animator.speed = 1f;
	}

	protected void StopAnimation(){
		Animator animator = GetComponentInChildren<Animator> ();
		if (animator != null)
			animator.speed = 0f;
	}

	/// <summary>
	/// The lights blink while the obstacle takes part in the race.
	/// </summary>
	protected void UpdateLights(){
		if (lights != null)
			lights.SetActive (itemActive && (int)(Time.time * 4) % 2 == 0);
	}
}
