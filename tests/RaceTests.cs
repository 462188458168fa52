/*
 * Plays one race on a built road with a coin line, a block at z 40, a moving car at z 45 and one
 * life. It steers left and then right until the player crashes, and checks that the run stops and
 * the car freezes. It then revives the player with SaveMe, sets bills to 2, finishes, and checks
 * that 3 coins and 2 bills are saved and that play has ended.
 */
using UnityEngine;
using Xunit;

public class RaceTests : GameTest {

	[Fact]
	public void RaceDrivesChangesLaneDiesSavesMeAndFinishes(){
		GameObject road = Pattern ();
		Scene.CoinLine (road, 0, 4, 3);
		Scene.Item<Obstacle> (road, "Block", 0, 40, Item.TypeItem.Obstacle);
		Scene.MovingCar (road, 2.5f, 45);
		GameAttribute.gameAttribute.startLife = 1;
		Play (road);
		Assert.True (player.particles.derrapeInicial.activeSelf);
		// Picks the car by its spawn z of 45 so that its movement can be tracked before and after
		// the crash.
		MovingObstacle car = System.Array.Find (Object.FindObjectsOfType<MovingObstacle> (), c => c.transform.position.z == 45);
		bool dead = false;
		player.OnPlayerDead += () => dead = true;
		Step (0.5f);
		Assert.InRange (player.transform.position.z, 9f, 11f);
		Assert.Contains (Object.FindObjectsOfType<Obstacle> (), o => o.transform.position.z > 150);
		Input.Press (KeyCode.LeftArrow);
		Step (0.5f);
		Assert.Equal (LanePosition.Left.CentralLanePosition, player.transform.position.x);
		Input.Press (KeyCode.RightArrow);
		Step (1f);
		Assert.True (dead);
		Assert.True (player.particles.crash.activeSelf);
		Assert.False (game.PlayerIsRunning ());
		float z = player.transform.position.z, carZ = car.transform.position.z;
		Step (0.5f);
		// While the player is dead the car keeps the same z for half a second.
		Assert.Equal (carZ, car.transform.position.z);
		game.SaveMe ();
		Step (0.5f);
		Assert.True (player.transform.position.z > z + 5);
		Assert.True (car.transform.position.z > carZ);
		GameAttribute.gameAttribute.bill = 2;
		game.Finish ();
		Assert.Equal (3, GameData.LoadCoin ());
		Assert.Equal (2, GameData.LoadBill ());
		Assert.False (game.IsPlaying ());
	}
}
