/*
 * Holds the current race's values. Update turns each whole metre driven into score and runs the
 * camera shake that ActiveShakeCamera starts, then puts the camera back when the shake time runs
 * out.
 */
using UnityEngine;

/// <summary>
/// The race values: life, speed, balances taken in the race, score and distance.
/// </summary>
public class GameAttribute : MonoBehaviour {

	public static GameAttribute gameAttribute;

	public static GameAttribute Instance {
		get { return gameAttribute; }
	}

	public int startLife = 1;
	public int life = 1;
	public bool ageless;
	public bool pause;
	public bool isPlaying;
	public float speed = 20f;
	public int bill;
	public int coins;
	public int score;
	public float distance;
	public int multiplyValue = 1;
	public float shakeDuration = 0.3f;

	private float scoredDistance;
	private float shakeTime;
	private Vector3 cameraPosition;

	void Awake(){
		gameAttribute = this;
	}

	/// <summary>
	/// Clears the values of the last race.
	/// </summary>
	public void ResetRace(){
		life = startLife;
		bill = 0;
		coins = 0;
		score = 0;
		distance = 0;
		// Cleared along with distance, or the next race would score nothing until it passed the
		// last race's distance.
		scoredDistance = 0;
		multiplyValue = 1;
		pause = false;
	}

	void Update(){
		// Every whole metre driven scores one point, multiplied like any other score.
		while (distance - scoredDistance >= 1f) {
			// A distance of 3.4 with nothing scored yet gives three points times the multipliers,
			// and the remaining 0.4 waits for a later frame.
			scoredDistance += 1f;
			score += multiplyValue * Missions.Instance.GetScoreMultiplyReward ();
		}
		if (shakeTime > 0) {
			Transform cam = GameController.Instance.cameraFol.transform;
			shakeTime -= Time.deltaTime;
			cam.localPosition = shakeTime > 0 ? cameraPosition + new Vector3 (Random.Range (-0.1f, 0.1f), Random.Range (-0.1f, 0.1f), 0) : cameraPosition;
		}
	}

	public void ScoreAdd(int score, string label){
		// A base of 100 with multiplyValue 2 and a mission reward of 1 adds 200, and the popup
		// shows the label followed by 200.
		int points = score * multiplyValue * Missions.Instance.GetScoreMultiplyReward ();
		this.score += points;
		GUIController.instance.TextAdd (label + points, false);
	}

	public void AddCoins(int coins){
		int amount = coins * GameController.Instance.coinMultiplyValue * (GameController.Instance.coinsx2 ? 2 : 1);
		this.coins += amount;
		Missions.Instance.AddCoins (amount);
	}

	public void ActiveShakeCamera(){
		// The rest position is taken only when no shake is running, so a hit during a shake does
		// not store a jittered position as the rest point.
		if (shakeTime <= 0)
			cameraPosition = GameController.Instance.cameraFol.transform.localPosition;
		shakeTime = shakeDuration;
	}
}
