/*
 * Every test gets a fresh road pattern and a Root object. Items under road are laid by Play and
 * met by the running player. Items under root stay where they are placed, so tests set raceTime,
 * odds and minimum times and call Enable or ItemGet to check spawn and pickup rules directly. On
 * means active with its collider enabled. Model finds a direct child by name, or returns null.
 */
using UnityEngine;
using Xunit;
using DateTime = System.DateTime;
using Console = System.Console;
using System.IO;
using System.Linq;

public class PickupTests : GameTest {

	private GameObject road;
	private GameObject root;
	private GameAttribute attributes;

	public PickupTests(){
		road = Pattern ();
		root = new GameObject ("Root");
		attributes = GameAttribute.gameAttribute;
	}

	private static GameObject Model(Component item, string name){
		foreach (Transform t in item.transform)
			if (t.name == name)
				return t.gameObject;
		return null;
	}

	private static bool On(Component item){
		return item.gameObject.activeSelf && item.GetComponent<Collider> ().enabled;
	}

	[Fact]
	public void CoinsAddTheirValueTimesTheMultipliers(){
		Scene.CoinLine (road, 0, 4, 3);
		Scene.CoinLine (road, 2.5f, 10, 3);
		game.coinsx2 = true;
		Play (road);
		game.coinMultiplyValue = 2;
		Step (1);
		// Six coins in two lines of three give 12 with both doubling settings on.
		Assert.Equal (12, attributes.coins);
	}

	[Fact]
	public void EnemiesHideCoinsNearThePlayerOnlyAndRampCoinsRaiseThePitch(){
		Coin coin = Scene.Coin (root, 0, 30);
		Coin[] high = { Scene.Coin (root, 0, 5), Scene.Coin (root, 0, 6) };
		ControllerEnemyRandom police = new GameObject ("Police").AddComponent<ControllerEnemyRandom> ();
		Step (0.1f);
		police.transform.position = new Vector3 (0, 0, 60);
		coin.ItemGet (police);
		// A police car 30 away from the coin leaves it.
		Assert.True (coin.gameObject.activeSelf);
		police.transform.position = new Vector3 (0, 0, 30);
		coin.ItemGet (police);
		// One at the coin hides it, and no coins are gained.
		Assert.False (coin.gameObject.activeSelf);
		Assert.Equal (0, attributes.coins);
		player.TriggerRampIn (new GameObject ("Ramp").AddComponent<Ramp> ());
		foreach (Coin c in high) {
			c.transform.position = new Vector3 (0, 2, 5);
			c.ItemGet (player);
		}
		// Two coins taken on a ramp add 2 coins and raise the pitch to 1.05.
		Assert.Equal (1.05f, CoinSoundManager.Instance.pitch, 3);
		Assert.Equal (2, attributes.coins);
	}

	[Fact]
	public void CoinsShowTheMultiplierModelWhileTheCoinMultiplierLasts(){
		CoinMultiplier multiplier = Scene.Collectable<CoinMultiplier> (road, "CoinX2", 0, 8, Item.TypeItem.ItemCoinMultiplyX2, 2, 1);
		Scene.Set (multiplier, "coinMaterial", Scene.coinMaterial);
		Scene.Set (multiplier, "multiplierColor", Color.yellow);
		Scene.Coin (road, 2.5f, 45);
		Play (road);
		Step (0.6f);
		Coin coin = Object.FindObjectsOfType<Coin> ()[0];
		Assert.Equal (2, game.coinMultiplyValue);
		Assert.True (Model (coin, "Multiplier").activeSelf && !Model (coin, "Standard").activeSelf);
		// While the multiplier lasts, coins show the Multiplier model tinted with the set color.
		Assert.Equal (Color.yellow, coin.model.GetComponent<Renderer> ().sharedMaterial.color);
		Step (1);
		Assert.Equal (1, game.coinMultiplyValue);
		// About a second later the value is back to 1 and the Standard model shows.
		Assert.True (Model (coin, "Standard").activeSelf && !Model (coin, "Multiplier").activeSelf);
	}

	[Fact]
	public void TheMagnetPullsCoinsFromOtherLanesAndTakesEachOnce(){
		Scene.Collectable<MagnetItem> (road, "Magnet", 0, 6, Item.TypeItem.ItemMagnet, 0, 2);
		Scene.CoinLine (road, -2.5f, 14, 4);
		Play (road);
		Step (1.5f);
		Assert.Equal (4, attributes.coins);
		// All four coins in the left lane are collected, and the player stays in the middle lane.
		Assert.Equal (LanePosition.Middle.CentralLanePosition, player.transform.position.x);
	}

	[Fact]
	public void TheCoinBagFallsOnlyAfterItsStartTimeAndSpacingAndGivesItsCoins(){
		VerticalCoins bag = Scene.Item<VerticalCoins> (road, "Bag", 0, 25, Item.TypeItem.Vertical_Coins);
		Scene.Set (bag, "itemValue", 20);
		Scene.Set (bag, "speedMove", 10f);
		Scene.Set (bag, "particles", new GameObject[]{ Scene.Child (bag.gameObject, "Dust") });
		Play (road);
		Step (1);
		// After 1 s no bag is active.
		Assert.DoesNotContain (Object.FindObjectsOfType<VerticalCoins> (), On);
		Step (10);
		VerticalCoins falling = Assert.Single (Object.FindObjectsOfType<VerticalCoins> (), On);
		// After 11 s exactly one bag is active, hanging at y 50.
		Assert.Equal (50, falling.transform.position.y);
		Step (11);
		Assert.Equal (20, attributes.coins);
		// Its 20 coins are given, with a COINS +20 message.
		Assert.Contains ("COINS +20", GUIController.instance.shown);
	}

	[Fact]
	public void BillsAreTakenTimesTheBillMultiplierAndLogTheBalance(){
		Scene.Set (Scene.Item<Bill> (road, "Bill", 0, 8, Item.TypeItem.Bill), "value", 1);
		game.billOdds = 100;
		game.billMinTime = -1;
		GameData.SaveBill (5);
		Play (road);
		game.billMultiplyValue = 3;
		StringWriter log = new StringWriter ();
		TextWriter console = Console.Out;
		Console.SetOut (log);
		Step (0.6f);
		Console.SetOut (console);
		Assert.Equal (3, attributes.bill);
		// A bill worth 1 times a multiplier of 3 gives 3. The saved balance of 5 plus 3 is logged
		// as 8.
		Assert.Contains ("BucksBalanceChange / Gameplay+3 / 8", log.ToString ());
		Assert.Contains ("bill icon highlighted", GUIController.instance.shown);
	}

	[Fact]
	public void BillsSpawnByOddsAndSpacingAndTheBillMultiplierLastsItsDuration(){
		Bill first = Scene.Item<Bill> (root, "Bill", 0, 100, Item.TypeItem.Bill), second = Scene.Item<Bill> (root, "Bill", 0, 110, Item.TypeItem.Bill);
		Scene.Collectable<BillMultiply> (road, "BillX2", 0, 8, Item.TypeItem.ItemBillMultiply, 2, 1);
		game.billOdds = 30;
		Play (road);
		Step (0.6f);
		Assert.Equal (2, game.billMultiplyValue);
		// While the bill multiplier lasts, it is 2 and the bill odds are 100.
		Assert.Equal (100, game.billOdds);
		game.Finish ();
		Play (road);
		// Finish and a new Play restore the odds to 30.
		Assert.Equal (30, game.billOdds);
		Step (0.6f);
		game.billMinTime = 5;
		game.raceTime = 10;
		first.Enable ();
		second.Enable ();
		Assert.True (On (first));
		// With a minimum time of 5, the second bill can't show at the same race time as the first.
		Assert.False (On (second));
		game.raceTime = 20;
		game.billOdds = 0;
		second.Enable ();
		// At race time 20 it has waited long enough, but odds of 0 keep it hidden.
		Assert.False (On (second));
		game.billOdds = 100;
		Step (1);
		Assert.Equal (1, game.billMultiplyValue);
		// After its duration, the multiplier is back to 1 and the odds to 30.
		Assert.Equal (30, game.billOdds);
	}

	[Fact]
	public void SprintSpeedsUpWithNitroScoresAndEndsOnTime(){
		Scene.Collectable<Sprint> (road, "Sprint", 0, 8, Item.TypeItem.ItemSprint, 10, 1);
		Play (road);
		Step (0.5f);
		Assert.True (player.IsSprintActive () && player.particles.IsNitroActive ());
		Assert.Equal (Item.TypeItem.ItemSprint, BoosterTimerViewController.Instance.icon);
		Assert.Contains ("ITEM +100", GUIController.instance.shown);
		float z = player.transform.position.z;
		Step (0.5f);
		// A sprint covers 15 in 0.5 s, against 10 in 0.5 s after it ends.
		Assert.Equal (z + 15, player.transform.position.z, 1);
		Step (0.5f);
		Assert.False (player.IsSprintActive () || player.particles.IsNitroActive ());
		z = player.transform.position.z;
		Step (0.5f);
		Assert.Equal (z + 10, player.transform.position.z, 1);
	}

	[Fact]
	public void ShieldsAppearInTheTutorialOnlyAndEndOnTimeOrAfterTheirHits(){
		Shield shield = Scene.Collectable<Shield> (road, "Shield", 0, 8, Item.TypeItem.ItemShield, 0, 1);
		Play (road);
		Step (0.5f);
		Assert.True (player.IsShieldActive () && player.particles.shield.activeSelf);
		Step (1);
		// The picked-up shield is gone 1 s later.
		Assert.False (player.IsShieldActive () || player.particles.shield.activeSelf);
		player.StartTemporaryShield (10);
		for (int i = 0; i < player.shieldHits; i++) {
			Assert.True (player.IsShieldActive ());
			player.DecreaseShieldHits ();
		}
		// A temporary shield lasts exactly shieldHits hits.
		Assert.False (player.IsShieldActive ());
		GameData.SaveTutorial (false);
		Booster booster = Scene.Item<Booster> (root, "Booster", 0, 80, Item.TypeItem.ItemBooster);
		booster.appearanceProbability = 100;
		shield = Scene.Collectable<Shield> (booster.gameObject, "Shield", 0, 0, Item.TypeItem.ItemShield, 0, 1);
		booster.boosterTypeProbabilities = new Booster.TypeProbability[]{ new Booster.TypeProbability { item = shield, probability = 100 } };
		game.raceTime = 100;
		booster.Enable ();
		// Outside the tutorial the booster shows no shield, even at probability 100.
		Assert.False (On (shield) || Model (shield, "Model").GetComponent<Renderer> ().enabled);
	}

	[Fact]
	public void PickupsTurnTheirModelAndTurnAndPulseTheirBackWhileInTheRace(){
		Scene.Collectable<Sprint> (road, "Sprint", 2.5f, 40, Item.TypeItem.ItemSprint, 10, 1);
		Play (road);
		Step (0.5f);
		Sprint sprint = Object.FindObjectsOfType<Sprint> ().First (s => s.transform.position.z == 40);
		Assert.NotEqual (Quaternion.identity, sprint.model.transform.rotation);
		Assert.NotEqual (Quaternion.identity, sprint.back.transform.rotation);
		// In the race, the model and back turn and the back's y scale pulses below 1.
		Assert.InRange (sprint.back.transform.localScale.y, 0.3f, 0.99f);
		sprint.Disable ();
		Assert.Equal (Quaternion.identity, sprint.model.transform.rotation);
		// Disable resets the rotation and scale.
		Assert.Equal (Vector3.one, sprint.back.transform.localScale);
	}

	[Fact]
	public void ScoreMultipliersTakeTheirTypeFromTheirValueAndLastTheirDuration(){
		Scene.Collectable<ScoreMultiplier> (road, "X10", 0, 8, Item.TypeItem.ItemMultiplyX2, 10, 1);
		Scene.Collectable<AbracadabraBooster> (road, "Abracadabra", 0, 20, Item.TypeItem.ItemBooster, 0, 1);
		Play (road);
		Step (0.5f);
		Assert.Equal (Item.TypeItem.ItemMultiplyX10, BoosterTimerViewController.Instance.icon);
		// A value of 10 overrides the declared X2: the icon is X10, the multiplier is 10 and one
		// full multiply is counted.
		Assert.Equal (10, attributes.multiplyValue);
		Assert.Equal (1, Missions.Instance.GetMultipleRacesMissionProgress (Missions.totalFullMultiplysKey));
		Step (0.5f);
		Assert.Equal (Item.TypeItem.ItemBooster, BoosterTimerViewController.Instance.icon);
		// The Abracadabra booster then replaces the icon, and the messages read ITEM +100 then
		// ITEM +1000.
		Assert.Equal (new[]{ "ITEM +100", "ITEM +1000" }, GUIController.instance.shown.Where (s => s.StartsWith ("ITEM")));
		Step (0.5f);
		Assert.Equal (1, attributes.multiplyValue);
		ScoreMultiplier other = Scene.Collectable<ScoreMultiplier> (root, "X3", 0, 80, Item.TypeItem.ItemMultiplyX5, 3, 1);
		Step (0.1f);
		// A value of 3 sets the item type to X5.
		Assert.Equal (Item.TypeItem.ItemMultiplyX5, other.itemType);
	}

	[Fact]
	public void TheBoosterShowsNoItemBeforeItsCooldownThenOneStampingBothTimes(){
		Play (scene.BoostersPattern ());
		Step (1);
		// One second in, no booster shows an item.
		Assert.All (Object.FindObjectsOfType<Booster> (), b => Assert.All (b.boosterTypeProbabilities, p => Assert.False (p.item.gameObject.activeSelf)));
		Step (7);
		Booster booster = Assert.Single (Object.FindObjectsOfType<Booster> (), b => b.boosterTypeProbabilities.Any (p => p.item.gameObject.activeSelf));
		Item shown = Assert.Single (booster.boosterTypeProbabilities, p => p.item.gameObject.activeSelf).item;
		float stamp = BoosterManager.Instance.BoosterTimeTracker[Item.TypeItem.ItemBooster].TimeSinceLastUsed;
		Assert.InRange (stamp, 6, 8);
		// At 7 s exactly one item shows. Both its own timer and the booster's timer are stamped
		// with the same time.
		Assert.Equal (stamp, BoosterManager.Instance.BoosterTimeTracker[shown.itemType].TimeSinceLastUsed);
	}

	[Fact]
	public void TheBoosterPassesOverAnItemInCooldownAndShowsNoneWhenAllAreInCooldown(){
		game.Play ();
		Booster booster = Scene.Item<Booster> (root, "Booster", 0, 100, Item.TypeItem.ItemBooster);
		booster.appearanceProbability = 100;
		booster.boosterTypeProbabilities = new Booster.TypeProbability[]{
			new Booster.TypeProbability { item = Scene.Collectable<Sprint> (booster.gameObject, "Sprint", 0, 0, Item.TypeItem.ItemSprint, 10, 1), probability = 50 },
			new Booster.TypeProbability { item = Scene.Collectable<MagnetItem> (booster.gameObject, "Magnet", 0, 0, Item.TypeItem.ItemMagnet, 0, 1), probability = 50 }
		};
		game.raceTime = 100;
		booster.Enable ();
		Item first = booster.boosterTypeProbabilities.Single (p => p.item.gameObject.activeSelf).item;
		game.raceTime = 105;
		booster.Enable ();
		// At race time 105 the first item is still cooling down, so the booster picks the other
		// one.
		Assert.NotSame (first, booster.boosterTypeProbabilities.Single (p => p.item.gameObject.activeSelf).item);
		game.raceTime = 107;
		booster.Enable ();
		Assert.DoesNotContain (booster.boosterTypeProbabilities, p => p.item.gameObject.activeSelf);
		game.raceTime = 109.5f;
		booster.Enable ();
		// At 107 and 109.5 both are cooling down, and no item shows.
		Assert.DoesNotContain (booster.boosterTypeProbabilities, p => p.item.gameObject.activeSelf);
	}

	[Fact]
	public void MagicBoxCollectAndMissionSymbolAreTaken(){
		Scene.Collectable<MagicBox> (road, "MagicBox", 0, 8, Item.TypeItem.Magic_Box, 0, 0);
		Scene.Collectable<Collect> (road, "Collect", 0, 14, Item.TypeItem.Collect, 0, 0);
		Scene.Collectable<MissionItem> (road, "Symbol", 0, 20, Item.TypeItem.Mission, 1, 0);
		game.collectOdds = 100;
		game.collectMinTime = game.missionSymbolMinTime = -1;
		Play (road);
		Step (1.2f);
		Assert.Equal (1, game.magicBoxCount);
		Assert.Equal (1, CollectMission.instance.GetCurrentAmount ());
		Assert.True (DailyMission.instance.IsSymbolCompleted ("1"));
		// Magic box, collect and symbol are each taken once, and the GUI shows only MYSTERY SAFE
		// and the collect icon.
		Assert.Equal (new[]{ "MYSTERY SAFE", "collect icon highlighted" }, GUIController.instance.shown);
	}

	[Fact]
	public void MagicBoxCollectAndMissionSymbolFollowTheirSpawnRules(){
		MagicBox box = Scene.Collectable<MagicBox> (root, "MagicBox", 0, 80, Item.TypeItem.Magic_Box, 0, 0);
		Collect collect = Scene.Collectable<Collect> (root, "Collect", 0, 90, Item.TypeItem.Collect, 0, 0);
		MissionItem symbol = Scene.Collectable<MissionItem> (root, "Symbol", 0, 100, Item.TypeItem.Mission, 2, 0);
		GameData.SaveTutorial (false);
		game.Play ();
		game.raceTime = 50;
		game.magicBoxOdds = game.collectOdds = 100;
		box.Enable ();
		collect.Enable ();
		symbol.Enable ();
		// At race time 50 with odds of 100, all three show.
		Assert.True (On (box) && On (collect) && On (symbol));
		game.raceTime = 100;
		game.magicBoxCount = 1;
		CollectMission.instance.currentAmount = CollectMission.instance.missionAmount;
		DailyMission.instance.CompleteSymbol ("2");
		box.Enable ();
		collect.Enable ();
		symbol.Enable ();
		// At 100 none shows: a magic box was already taken, the collect target is reached and
		// symbol 2 is done.
		Assert.False (On (box) || On (collect) || On (symbol));
		GameData.SaveTutorial (true);
		box.Enable ();
		// In the tutorial the box shows regardless.
		Assert.True (On (box));
		DailyMission.instance.completed.Clear ();
		DailyMission.instance.startTicks = DateTime.UtcNow.AddHours (-25).Ticks;
		symbol.Enable ();
		// With no completed symbols and a start more than a day back, the symbol still does not
		// show.
		Assert.False (On (symbol));
	}
}
