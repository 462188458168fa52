using UnityEngine;

/// <summary>
/// The start: does the engine's part. It builds the scene, then plays the tutorial race and a
/// second race with a boss, one save-me and a finish, pressing the keys a player would press, and
/// prints a status line each second of race.
/// </summary>
public static class Program {

	public const float FrameTime = 1f / 30f;

	private static readonly KeyCode[] Keys = { KeyCode.LeftArrow, KeyCode.RightArrow, KeyCode.UpArrow, KeyCode.RightArrow, KeyCode.LeftArrow, KeyCode.UpArrow };

	public static int Main(string[] args){
		Engine.Reset ();
		Random.InitState (2024);
		Scene scene = Scene.Build ();
		if (args.Length > 0 && args[0] == "validate")
			GameSettingsValidator.SetGameSettings ();
		Wait (1f);
		Debug.Log ("Road laid: " + scene.patternSystem.GetLoadingComplete ());
		Race (scene, 40f, false);
		Race (scene, 90f, true);
		Debug.Log ("Balances: " + GameData.LoadCoin () + " coins, " + GameData.LoadBill () + " bills");
		PrintMissions ();
		return 0;
	}

	public static void Wait(float seconds){
		for (float t = 0; t < seconds; t += FrameTime)
			Engine.Step (FrameTime);
	}

	/// <summary>
	/// One race: a lane change or a jump every two seconds; after a death, one save-me when allowed,
	/// else the finish; the finish too when the race has lasted its length.
	/// </summary>
	private static void Race(Scene scene, float length, bool saveMe){
		GameController game = scene.gameController;
		game.Play ();
		int key = 0;
		float nextStatus = 0;
		float deadTime = 0;
		while (game.IsPlaying ()) {
			if (game.raceTime >= 2 * (key + 1))
				Input.Press (Keys[key++ % Keys.Length]);
			Engine.Step (FrameTime);
			if (game.raceTime >= nextStatus) {
				Status (scene);
				nextStatus += 1;
			}
			if (!game.PlayerIsRunning ()) {
				deadTime += FrameTime;
				if (deadTime < 1f)
					continue;
				deadTime = 0;
				if (saveMe) {
					saveMe = false;
					game.SaveMe ();
				} else
					game.Finish ();
			} else if (game.raceTime >= length)
				game.Finish ();
		}
		Wait (1f);
	}

	private static void Status(Scene scene){
		GameAttribute a = GameAttribute.gameAttribute;
		Vector3 position = scene.player.transform.position;
		BossBehaviour boss = scene.bossManager.SelectedBoss;
		string bossState = boss == null ? "none" : boss.name + " " + (((BomberBossBehaviour)boss).BossStarted ? "attacking" : "coming") + " at " + (boss.transform.position.z - position.z).ToString ("F0") + "m";
		Debug.Log (string.Format ("[{0,3:F0}s] distance {1:F0}m speed {2:F0} lane {3} height {4:F1} life {5} coins {6} bills {7} score {8} boss {9}",
			scene.gameController.raceTime, a.distance, a.speed, scene.player.GetPositionStand (), position.y, a.life, a.coins, a.bill, a.score, bossState));
	}

	private static void PrintMissions(){
		Missions missions = Missions.Instance;
		Debug.Log ("Missions: group " + (missions.GetMissionGroup () + 1) + ", score multiplier x" + missions.GetScoreMultiplyReward ());
		for (int i = 0; i < missions.GetFirstMissionInGroup () + missions.GetNumMissionsInGroup (); i++)
			Debug.Log ("  " + missions.GetKey (i) + ": " + missions.GetMissionProgress (i) + "/" + missions.GetMissionObjective (i) + (missions.IsMissionDone (i) ? " done" : ""));
	}
}
