using UnityEngine;
using System;

/// <summary>
/// Runs the race: Play starts one, the player's death makes it wait for SaveMe or Finish, and
/// Finish saves what was won. Holds the race settings the items read.
/// </summary>
public class GameController : MonoBehaviour {

	public static GameController instace;

	public static GameController Instance {
		get { return instace; }
	}

	public event Action OnPlay;
	public event Action OnGameFinished;
	public event Action OnPlayerUsedSaveMe;

	public Controller player;
	public GameObject cameraFol;

	public float raceTime;

	public int billMultiplyValue = 1;
	public int coinMultiplyValue = 1;
	public bool coinsx2;

	public float billTime;
	public float billMinTime = 4f;
	public float billOdds = 70f;
	public float collectTime;
	public float collectMinTime = 8f;
	public float collectOdds = 50f;
	public float magicBoxTime;
	public float magicBoxMinTime = 10f;
	public float magicBoxOdds = 50f;
	public int magicBoxCount;
	public float missionSymbolTime;
	public float missionSymbolMinTime = 8f;
	public float verticalCoinsIniTime = 5f;
	public float verticalCoinsTime;
	public float verticalCoinsMinTime = 10f;
	public float verticalObstacleIniTime = 5f;
	public float verticalObstacleMoreTime = 60f;
	public float verticalObstacleTime;
	public float verticalObstacleMinTime = 10f;

	public int scoreAddItem = 100;
	public int scoreAddEnemy = 200;
	public int coinsAddEnemy = 10;

	private bool playing;
	private bool waitingSaveMe;

	void Awake(){
		instace = this;
	}

	void Start(){
		player.OnPlayerDead += OnPlayerDead;
	}

	void Update(){
		if (PlayerIsRunning ())
			raceTime += Time.deltaTime;
	}

	public void Play(){
		raceTime = 0;
		billMultiplyValue = coinMultiplyValue = 1;
		billTime = collectTime = magicBoxTime = missionSymbolTime = verticalCoinsTime = verticalObstacleTime = 0;
		magicBoxCount = 0;
		GameAttribute.gameAttribute.ResetRace ();
		GameAttribute.gameAttribute.isPlaying = true;
		player.ResetPlayer ();
		if (player.particles != null)
			player.particles.EnableDerrapeInicial ();
		Missions.Instance.ResetMissionAttributes ();
		BoosterManager.Instance.InitBoosterTimes ();
		playing = true;
		waitingSaveMe = false;
		Debug.Log ("Race starts" + (IsDoingTutorial () ? " (tutorial)" : ""));
		if (OnPlay != null)
			OnPlay ();
	}

	private void OnPlayerDead(){
		waitingSaveMe = true;
		GameAttribute.gameAttribute.pause = true;
		Debug.Log ("Player dead: save me or finish");
	}

	/// <summary>
	/// Continues the race after a death.
	/// </summary>
	public void SaveMe(){
		if (!waitingSaveMe)
			return;
		waitingSaveMe = false;
		GameAttribute.gameAttribute.life = GameAttribute.gameAttribute.startLife;
		GameAttribute.gameAttribute.pause = false;
		Missions.Instance.OnPlayerUsesSaveMe ();
		Debug.Log ("Save me: the race goes on");
		if (OnPlayerUsedSaveMe != null)
			OnPlayerUsedSaveMe ();
	}

	/// <summary>
	/// Ends the race and saves the balances and the multi-race mission totals.
	/// </summary>
	public void Finish(){
		if (!playing)
			return;
		playing = waitingSaveMe = false;
		GameAttribute attributes = GameAttribute.gameAttribute;
		attributes.isPlaying = false;
		GameData.SaveCoin (GameData.LoadCoin () + attributes.coins);
		GameData.SaveBill (GameData.LoadBill () + attributes.bill);
		for (int i = 0; i < magicBoxCount; i++)
			Missions.Instance.OnPlayerGetsMagicBox ();
		foreach (string key in new string[]{ Missions.totalDistKey, Missions.totalPoliceHitsKey, Missions.totalFullMultiplysKey, Missions.totalMagicBoxKey, Missions.totalImpulsesKey, Missions.totalShieldsKey })
			GameData.SaveMultipleRacesMissionProgress (key, (int)Missions.Instance.GetMultipleRacesMissionProgress (key));
		GameData.SaveTutorial (false);
		GameData.SaveFirstTimeUse (false);
		GameData.SaveToDisk ();
		Debug.Log ("Race finished: " + attributes.coins + " coins, " + attributes.bill + " bills, score " + attributes.score);
		if (OnGameFinished != null)
			OnGameFinished ();
	}

	/// <summary>
	/// A race is on, from Play to Finish.
	/// </summary>
	public bool IsPlaying(){
		return playing;
	}

	/// <summary>
	/// A race is on; the player may be dead and waiting.
	/// </summary>
	public bool PlayerIsOnGameplay(){
		return playing;
	}

	/// <summary>
	/// A race is on and the player drives: not dead, not paused.
	/// </summary>
	public bool PlayerIsRunning(){
		return playing && !waitingSaveMe && !GameAttribute.gameAttribute.pause;
	}

	public bool IsDoingTutorial(){
		return GameData.LoadTutorial ();
	}

	public Controller GetPlayerController(){
		return player;
	}

	public float GetMiddleLaneX(){
		return LanePosition.Middle.CentralLanePosition;
	}
}
