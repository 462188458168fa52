/*
 * Checks mission progress through the Missions singleton. M reads it afresh on each access, so it
 * follows the replacement component added in the save/load test. Race plays an ageless,
 * post-tutorial race on a road with a coin line. Done marks mission indices done straight through
 * GameData, three per group, so Done(0, 3) readies group 1. The group index and the score
 * multiplier reward are then read a frame or more later.
 */
using UnityEngine;
using Xunit;
using Purchases;

/// <summary>
/// The missions of src/Resources/I2Languages.tsv, in groups: [DISTANCE COIN TOTAL_DISTANCE]
/// [BILL USE_IMPULSE USE_CAR] [SAVE_ME POLICE_HIT RAMP] [NITRO SHIELD MULT_SCORE]
/// [TOTAL_POLICE_HIT USE_FULLMULTIPLY USE_MAGIC_BOX], then two left over.
/// </summary>
public class MissionTests : GameTest {

	static Missions M { get { return Missions.Instance; } }

	static GameObject Road(){
		GameObject road = Pattern ();
		// A coin line in the centre lane gives the coin missions something to count.
		Scene.CoinLine (road, 0, 4, 10);
		return road;
	}

	void Race(){
		// Ageless keeps crashes from ending the race early.
		GameAttribute.gameAttribute.ageless = true;
		GameData.SaveTutorial (false);
		Play (Road ());
	}

	/// <summary>
	/// From is inclusive and to is exclusive.
	/// </summary>
	static void Done(int from, int to){
		for (int i = from; i < to; i++)
			GameData.SaveMissionDone (i, true);
	}

	[Fact]
	public void FirstGroupIsCompletedInARace(){
		Race ();
		Step (21);
		Assert.Equal (1, M.GetMissionGroup ());
		// Finishing group 0 gives a score multiply reward of 2.
		Assert.Equal (2, M.GetScoreMultiplyReward ());
		Assert.Contains ("missions group 2", GUIController.instance.shown);
	}

	[Fact]
	public void OneRaceMissionsCountInTheRaceAndRestartEachRaceAndGroup(){
		ShopCharacter.instance.selectedCar = 1;
		Race ();
		Step (8);
		game.Finish ();
		Race ();
		Step (8);
		// After two 8 s races, mission 0 is still open, so its distance counts per race and is not
		// summed.
		Assert.False (M.IsMissionDone (0));
		Assert.True (M.IsMissionDone (1));
		Step (3);
		Assert.True (M.IsMissionDone (0));
		Done (2, 5);
		Step (0.1f);
		Assert.Equal (1, M.GetMissionGroup ());
		// Once group 1 starts, mission 0's progress counts from 0 again.
		Assert.InRange (M.GetMissionProgress (0), 0, 3);
		Step (0.5f);
		// Missions 2 to 4 are marked done. Mission 5 stays open with car 1 selected, and switching
		// to car 0 completes the group.
		Assert.False (M.IsMissionDone (5));
		ShopCharacter.instance.selectedCar = 0;
		Step (0.1f);
		Assert.Equal (2, M.GetMissionGroup ());
	}

	[Fact]
	public void ShopMissionsAreCheckedOutsideARaceOnUnlockedVehicles(){
		Vehicle[] v = PurchasesManager.Instance.vehicles.ToArray ();
		v[0].ShieldLevel = v[0].ScoreMultiplierLevel = 0;
		GameData.SaveTutorial (false);
		Done (0, 9);
		Step (0.5f);
		Assert.Equal (3, M.GetMissionGroup ());
		// With vehicle 0's shield and multiplier levels at 0, mission 9 completes outside a race,
		// while 10 and 11 stay open.
		Assert.True (M.IsMissionDone (9));
		Assert.False (M.IsMissionDone (10) || M.IsMissionDone (11));
		Race ();
		v[1].IsUnlocked = true;
		Step (0.5f);
		// Unlocking vehicle 1 mid-race does not complete 10 or 11; they complete only after
		// Finish, which moves the group to 4.
		Assert.False (M.IsMissionDone (10) || M.IsMissionDone (11));
		game.Finish ();
		Step (0.1f);
		Assert.Equal (4, M.GetMissionGroup ());
	}

	[Fact]
	public void MultiRaceTotalsAddUpAreSavedLoadedAndRestartWhenDone(){
		Race ();
		Step (12);
		game.Finish ();
		// Twelve seconds of racing stores a total distance of 230 to 250.
		Assert.InRange (GameData.LoadTotalDistance (), 230, 250);
		Race ();
		Step (12);
		Assert.True (M.IsMissionDone (2));
		// Once mission 2 is done, the multi-race total counts from a new start, reading 60 to 100.
		Assert.InRange (M.GetMultipleRacesMissionProgress (Missions.totalDistKey), 60, 100);
		game.Finish ();
		System.IO.TextWriter console = System.Console.Out;
		System.IO.StringWriter log = new System.IO.StringWriter ();
		System.Console.SetOut (log);
		Object.Destroy (M);
		game.gameObject.AddComponent<Missions> ();
		Step (0.1f);
		System.Console.SetOut (console);
		Assert.Equal (GameData.LoadTotalDistance (), M.GetMultipleRacesMissionProgress (Missions.totalDistKey));
		// The reloaded component reads back the saved total, and its load prints exactly one parse
		// warning, which the captured console output shows.
		Assert.Single (System.Text.RegularExpressions.Regex.Matches (log.ToString (), "Warning: Error parsing"));
	}

	[Fact]
	public void GroupsCompleteAfterLoadingOutsideTheTutorialWithRewardHudAndEnd(){
		Engine.Reset ();
		scene = Scene.Build ();
		game = scene.gameController;
		// The scene is rebuilt so the handler is attached before any frame runs, and no race is
		// laid.
		scene.patternSystem.enabled = false;
		int completed = 0;
		M.OnMissionGroupCompleted += () => completed++;
		GameData.SaveTutorial (false);
		Done (0, 3);
		Step (0.2f);
		Assert.Equal (0, M.GetMissionGroup ());
		GameData.SaveTutorial (true);
		scene.patternSystem.enabled = true;
		Step (0.2f);
		// Missions 0 to 2 are done, yet the group stays 0 while the pattern system is off and
		// again while the tutorial is on.
		Assert.Equal (0, M.GetMissionGroup ());
		GameData.SaveTutorial (false);
		Step (0.1f);
		Assert.Equal (1, M.GetMissionGroup ());
		Assert.Equal (1, completed);
		Assert.Contains ("missions panel changes to group 2", GUIController.instance.shown);
		GameAttribute.gameAttribute.ScoreAdd (100, "");
		// With group 1 complete, the reward of 2 doubles the 100 added to the score.
		Assert.Equal (200, GameAttribute.gameAttribute.score);
		Race ();
		Done (3, 5);
		Engine.Step (Program.FrameTime);
		Assert.True (M.IsMissionDone (5));
		Assert.Equal (1, M.GetMissionGroup ());
		Engine.Step (Program.FrameTime);
		// Completing 3 and 4 marks mission 5 done on the next frame, and the group index advances
		// one frame after that.
		Assert.Equal (2, M.GetMissionGroup ());
		Assert.Contains ("missions group 3", GUIController.instance.shown);
		Done (0, 17);
		Step (0.5f);
		Assert.True (M.AllMissionsDone ());
		Assert.Equal (5, M.GetMissionGroup ());
		Assert.Equal (6, M.GetScoreMultiplyReward ());
		M.ResetMissions ();
		Assert.False (M.AllMissionsDone () || M.IsMissionDone (0));
		// With all 17 marked, the group is 5 and the reward is 6. ResetMissions clears the
		// missions but keeps the reward.
		Assert.Equal (6, M.GetScoreMultiplyReward ());
	}

	[Fact]
	public void EveryCounterIsFedWhereItsEventHappens(){
		GameObject road = Pattern ();
		Scene.Collectable<Sprint> (road, "Sprint", 0, 5, Item.TypeItem.ItemSprint, 10, 1);
		Scene.Item<Enemy> (road, "Police", 0, 12, Item.TypeItem.Obstacle, 1.6f);
		Scene.Collectable<ScoreMultiplier> (road, "X10", 0, 20, Item.TypeItem.ItemMultiplyX10, 10, 5);
		Scene.Collectable<Shield> (road, "Shield", 0, 25, Item.TypeItem.ItemShield, 0, 5);
		Scene.Collectable<MagicBox> (road, "Box", 0, 30, Item.TypeItem.Magic_Box, 0, 0);
		Scene.Set (Scene.Item<Bill> (road, "Bill", 0, 35, Item.TypeItem.Bill), "value", 1);
		Scene.Coin (road, 0, 38);
		GameObject ramp = Scene.Child (Scene.Item<Obstacle> (road, "Truck", 0, 45, Item.TypeItem.Obstacle, 2).gameObject, "Ramp");
		ramp.layer = LayerMask.NameToLayer ("Ramp");
		ramp.AddComponent<Ramp> ();
		game.billOdds = 100;
		// Odds 100 and a minimum time of -1 let the bill appear at once.
		game.billMinTime = -1;
		Play (road);
		Step (2);
		GameAttribute.gameAttribute.life = 0;
		Step (0.1f);
		game.SaveMe ();
		foreach (int i in new int[]{ 0, 1, 3, 6, 7, 8 })
			Assert.True (M.GetMissionProgress (i) > 0, M.GetKey (i));
		game.Finish ();
		foreach (string key in new string[]{ Missions.totalDistKey, Missions.totalPoliceHitsKey, Missions.totalFullMultiplysKey, Missions.totalMagicBoxKey, Missions.totalImpulsesKey, Missions.totalShieldsKey })
			Assert.True (M.GetMultipleRacesMissionProgress (key) > 0, key);
	}
}
