using UnityEngine;
using System;

/// <summary>
/// The player's car: drives forward on three lanes while the race runs, jumps, takes what it
/// drives into, and holds the power-ups with their durations.
/// </summary>
public class Controller : MonoBehaviour {

	public enum Position { Left, Middle, Right }

	public static event Action OnCoinMultiplierFinish;
	public event Action OnPlayerDead;

	public ParticlesSystem particles;
	public bool isJump;
	public bool sideHit;
	public Vector3 hitDir;

	public float jumpSpeed = 10f;
	public float gravity = 25f;
	public float laneChangeSpeed = 15f;
	public float forceMagAir = 8f;
	public float magnetDistance = 15f;
	public int shieldHits = 3;
	public int fullMultiply = 10;

	private Position positionStand = Position.Middle;
	private Position positionLast = Position.Middle;
	private float verticalSpeed;
	private bool ramp;
	private bool dead;
	private float sprintTime;
	private float sprintSpeed;
	private float magnetTime;
	private float multiplyTime;
	private float coinMultiplyTime;
	private float billMultiplyTime;
	private float shieldTime;
	private int shieldHitsLeft;
	private float billOdds;

	void Update(){
		if (GameAttribute.gameAttribute.life > 0)
			dead = false;
		else if (!dead && GameController.Instance.IsPlaying ()) {
			dead = true;
			if (OnPlayerDead != null)
				OnPlayerDead ();
		}
		if (!GameController.Instance.PlayerIsRunning ())
			return;
		if (Input.GetKeyDown (KeyCode.LeftArrow))
			ChangeLane (-1);
		if (Input.GetKeyDown (KeyCode.RightArrow))
			ChangeLane (1);
		if (Input.GetKeyDown (KeyCode.UpArrow) && !isJump)
			SetForceMag (jumpSpeed);
		if (sideHit) {
			sideHit = false;
			positionStand = positionLast;
		}
		Drive ();
		UpdatePowerUps ();
	}

	/// <summary>
	/// Back to the start of the road, in the middle lane, with no power-up.
	/// </summary>
	public void ResetPlayer(){
		transform.position = new Vector3 (LanePosition.Middle.CentralLanePosition, 0, 0);
		positionStand = positionLast = Position.Middle;
		verticalSpeed = 0;
		isJump = ramp = dead = sideHit = false;
		if (billMultiplyTime > 0)
			GameController.Instance.billOdds = billOdds;
		sprintTime = magnetTime = multiplyTime = coinMultiplyTime = billMultiplyTime = shieldTime = 0;
		if (particles != null)
			particles.DisableAll ();
	}

	public void OnTriggerEnter(Collider other){
		Item item = other.GetComponent<Item> ();
		if (item != null && GameController.Instance.PlayerIsRunning ())
			item.ItemGet (this);
	}

	private void ChangeLane(int step){
		int lane = (int)positionStand + step;
		if (lane < 0 || lane >= LanePosition.Lanes.Length)
			return;
		positionLast = positionStand;
		positionStand = (Position)lane;
		SoundManager.Instance.Play ("Swap");
	}

	private void Drive(){
		float step = (GameAttribute.gameAttribute.speed + (IsSprintActive () ? sprintSpeed : 0)) * Time.deltaTime;
		Vector3 pos = transform.position;
		pos.z += step;
		float laneX = LanePosition.Lanes[(int)positionStand].CentralLanePosition;
		float side = laneChangeSpeed * Time.deltaTime;
		pos.x = Mathf.Abs (laneX - pos.x) <= side ? laneX : pos.x + Mathf.Sign (laneX - pos.x) * side;
		if (pos.x == laneX)
			positionLast = positionStand;
		float ground = GroundHeight (pos);
		if (!isJump && pos.y > ground)
			SetForceMag (0);
		if (isJump) {
			pos.y += verticalSpeed * Time.deltaTime;
			verticalSpeed -= gravity * Time.deltaTime;
			if (verticalSpeed < 0 && pos.y <= ground)
				Land (ref pos, ground);
		}
		transform.position = pos;
		GameAttribute.gameAttribute.distance += step;
		Missions.Instance.AddDistance (step);
	}

	/// <summary>
	/// The top of the nearest enabled Ground collider below the car (a ramp obstacle's top), else
	/// the road's 0.
	/// </summary>
	private float GroundHeight(Vector3 pos){
		RaycastHit hit;
		Vector3 origin = new Vector3 (pos.x, GetBoxCenter ().y, pos.z);
		if (Physics.Raycast (new Ray (origin, Vector3.down), out hit, origin.y, LayerMask.GetMask ("Ground")))
			return hit.collider.bounds.max.y;
		return 0;
	}

	private void Land(ref Vector3 pos, float ground){
		pos.y = ground;
		verticalSpeed = 0;
		isJump = false;
		if (ramp && particles != null)
			particles.EnableFallRamp ();
		ramp = false;
	}

	private void UpdatePowerUps(){
		if (magnetTime > 0) {
			magnetTime -= Time.deltaTime;
			AttractCoins ();
		}
		if (Expired (ref sprintTime) && particles != null)
			particles.DisableNitro ();
		if (Expired (ref multiplyTime))
			GameAttribute.gameAttribute.multiplyValue = 1;
		if (Expired (ref coinMultiplyTime)) {
			GameController.Instance.coinMultiplyValue = 1;
			if (OnCoinMultiplierFinish != null)
				OnCoinMultiplierFinish ();
		}
		if (Expired (ref billMultiplyTime)) {
			GameController.Instance.billMultiplyValue = 1;
			GameController.Instance.billOdds = billOdds;
		}
		if (Expired (ref shieldTime))
			EndShield ();
	}

	private static bool Expired(ref float time){
		if (time <= 0)
			return false;
		time -= Time.deltaTime;
		return time <= 0;
	}

	/// <summary>
	/// Coins still on the road ahead within magnetDistance fly to the car; their colliders go off so
	/// only the absorb takes them.
	/// </summary>
	private void AttractCoins(){
		foreach (Coin coin in FindObjectsOfType<Coin>()) {
			Collider box = coin.GetComponent<Collider> ();
			float ahead = coin.transform.position.z - transform.position.z;
			if (box.enabled && ahead > -1f && ahead < magnetDistance) {
				box.enabled = false;
				coin.StartCoroutine (coin.UseAbsorb (this));
			}
		}
	}

	public void Magnet(float duration){
		magnetTime = duration;
	}

	public void Sprint(int amount, float duration){
		sprintSpeed = amount;
		sprintTime = duration;
		if (particles != null) {
			particles.EnableStartNitro ();
			particles.EnableNitro ();
		}
		Missions.Instance.OnPlayerUsesImpulse ();
	}

	public void Multiply(float duration){
		multiplyTime = duration;
		if (GameAttribute.gameAttribute.multiplyValue >= fullMultiply)
			Missions.Instance.OnPlayerUsesFullMultiply ();
	}

	public void CoinMultiply(float duration){
		coinMultiplyTime = duration;
	}

	/// <summary>
	/// Keeps the bill odds of before the multiplier, to give them back when it ends.
	/// </summary>
	public void BillMultiply(float duration){
		if (billMultiplyTime <= 0)
			billOdds = GameController.Instance.billOdds;
		billMultiplyTime = duration;
	}

	public void StartTemporaryShield(float duration){
		shieldTime = duration;
		shieldHitsLeft = shieldHits;
		if (particles != null)
			particles.EnableShield ();
		Missions.Instance.OnPlayerUsesShield ();
	}

	public void DecreaseShieldHits(){
		shieldHitsLeft--;
		if (shieldHitsLeft <= 0)
			EndShield ();
	}

	private void EndShield(){
		shieldTime = 0;
		if (particles != null)
			particles.DisableShield ();
	}

	public bool IsSprintActive(){
		return sprintTime > 0;
	}

	public bool IsShieldActive(){
		return shieldTime > 0 && shieldHitsLeft > 0;
	}

	public void TriggerRampIn(Ramp ramp){
		this.ramp = true;
		SetForceMag (ramp.force);
		Missions.Instance.OnPlayerJumpsRamp ();
	}

	public bool IsRamp(){
		return ramp;
	}

	public bool IsTunnel(){
		return PatternSystem.instance.IsTunnel (transform.position.z);
	}

	/// <summary>
	/// Sends the car up at this speed.
	/// </summary>
	public void SetForceMag(float force){
		verticalSpeed = force;
		isJump = true;
	}

	public float GetForceMagAir(){
		return forceMagAir;
	}

	public Position GetPositionStand(){
		return positionStand;
	}

	public float GetSizeLaneX(){
		return LanePosition.LaneWidth;
	}

	public bool InsideBounds(Vector3 point){
		return GetComponent<Collider> ().bounds.Contains (point);
	}

	public Vector3 GetBoxMin(){
		return GetComponent<Collider> ().bounds.min;
	}

	public Vector3 GetBoxMax(){
		return GetComponent<Collider> ().bounds.max;
	}

	public Vector3 GetBoxCenter(){
		return GetComponent<Collider> ().bounds.center;
	}

	public void AddEnemyScoreAndCoins(int score, int coins, ControllerEnemyRandom enemy){
		GameAttribute.gameAttribute.ScoreAdd (score, "POLICE" + '\n' + "+");
		GameAttribute.gameAttribute.AddCoins (coins);
		Missions.Instance.OnPoliceHit ();
		if (enemy != null)
			enemy.stoppedByPlayer = true;
	}
}
