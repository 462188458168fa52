/*
 * Static wrappers over PlayerPrefs for the balances, flags, mission marks and multi-race totals.
 * The setters change the stored values, and SaveToDisk writes them out with PlayerPrefs.Save.
 */
using UnityEngine;

/// <summary>
/// The saved game: balances, flags, mission state and the multi-race mission totals, kept in
/// PlayerPrefs.
/// </summary>
public static class GameData {

	public static int LoadCoin(){
		// A key that was never saved reads as 0, so a new game starts with no coins or bills.
		return PlayerPrefs.GetInt ("COINS");
	}

	public static void SaveCoin(int coins){
		PlayerPrefs.SetInt ("COINS", coins);
	}

	public static int LoadBill(){
		return PlayerPrefs.GetInt ("BILLS");
	}

	public static void SaveBill(int bills){
		PlayerPrefs.SetInt ("BILLS", bills);
	}

	/// <summary>
	/// True until the first race is finished.
	/// </summary>
	public static bool IsFirstTimeUse(){
		// Defaults to 1, so a game with nothing saved counts as a first use; the tutorial flag
		// below works the same way.
		return PlayerPrefs.GetInt ("FIRST_TIME_USE", 1) == 1;
	}

	public static void SaveFirstTimeUse(bool firstTime){
		PlayerPrefs.SetInt ("FIRST_TIME_USE", firstTime ? 1 : 0);
	}

	/// <summary>
	/// True while the tutorial race has not been finished.
	/// </summary>
	public static bool LoadTutorial(){
		return PlayerPrefs.GetInt ("TUTORIAL", 1) == 1;
	}

	public static void SaveTutorial(bool tutorial){
		PlayerPrefs.SetInt ("TUTORIAL", tutorial ? 1 : 0);
	}

	public static bool LoadMissionDone(int missionIndex){
		// One key per index, for example MISSION_DONE_3; a missing key reads as 0, so the mission
		// counts as not done.
		return PlayerPrefs.GetInt ("MISSION_DONE_" + missionIndex) == 1;
	}

	public static void SaveMissionDone(int missionIndex, bool done){
		PlayerPrefs.SetInt ("MISSION_DONE_" + missionIndex, done ? 1 : 0);
	}

	public static int LoadTotalDistance(){
		// These keys are Missions' constants, the same ones GameController.Finish writes through
		// SaveMultipleRacesMissionProgress.
		return PlayerPrefs.GetInt (Missions.totalDistKey);
	}

	public static int LoadTotalPoliceHits(){
		return PlayerPrefs.GetInt (Missions.totalPoliceHitsKey);
	}

	public static int LoadTotalFullMultiplys(){
		return PlayerPrefs.GetInt (Missions.totalFullMultiplysKey);
	}

	public static int LoadTotalMagicBoxes(){
		return PlayerPrefs.GetInt (Missions.totalMagicBoxKey);
	}

	public static int LoadTotalImpulses(){
		return PlayerPrefs.GetInt (Missions.totalImpulsesKey);
	}

	public static int LoadTotalShields(){
		return PlayerPrefs.GetInt (Missions.totalShieldsKey);
	}

	public static void SaveMultipleRacesMissionProgress(string missionKey, int progress){
		// Replaces the stored value rather than adding to it.
		PlayerPrefs.SetInt (missionKey, progress);
	}

	public static void SaveToDisk(){
		PlayerPrefs.Save ();
	}
}
