/*
 * Lays obstacles at known lane x and z on a test road, plays it, and checks crashes, shields,
 * ramps, tunnels, moving and falling obstacles, thrown props and their sounds. At finds the laid
 * instance by position; Block and Police build common obstacles. Frames steps exact frame counts
 * where timing is tight, while Step advances by seconds. The pattern repeats every 50 along z, so
 * later copies are found at z + 50, + 100 and so on. For example, the cone at 21 reappears at 71.
 */
using UnityEngine;
using Xunit;

public class ObstacleTests : GameTest {

	static GameAttribute A { get { return GameAttribute.gameAttribute; } }

	/// <summary>
	/// Both axes must match within 0.5. The first match is returned, or null if none matches.
	/// </summary>
	static T At<T>(float x, float z) where T : Component {
		foreach (T o in Object.FindObjectsOfType<T> ())
			if (Mathf.Abs (o.transform.position.z - z) < 0.5f && Mathf.Abs (o.transform.position.x - x) < 0.5f)
				return o;
		return null;
	}

	static Obstacle Block(GameObject road, float x, float z){
		return Scene.Item<Obstacle> (road, "Block", x, z, Item.TypeItem.Obstacle);
	}

	static void Frames(int n){
		for (int i = 0; i < n; i++)
			Engine.Step (Program.FrameTime);
	}

	[Fact]
	public void SideHitTurnsBackAndShieldSprintAndAgelessCostNoLife(){
		GameObject road = Pattern ();
		Block (road, -2.5f, 12);
		Block (road, 0, 30);
		Block (road, 0, 45);
		player.shieldHits = 1;
		Play (road);
		player.StartTemporaryShield (10);
		Frames (15);
		Input.Press (KeyCode.LeftArrow);
		Frames (3);
		// Turning left into the block at x -2.5 after 15 frames gives a side hit that lasts one
		// frame.
		Assert.True (player.sideHit);
		Assert.True (player.IsShieldActive ());
		Frames (1);
		Assert.False (player.sideHit);
		Frames (27);
		Assert.Equal (0, player.transform.position.x);
		// The player turns back to x 0, and the side hit uses up the single shield hit.
		Assert.False (player.IsShieldActive ());
		Obstacle thrown = At<Obstacle> (0, 45);
		player.Sprint (10, 0.5f);
		Frames (15);
		// Sprinting into the block at z 45 throws it above 2.
		Assert.True (thrown.transform.position.y > 2);
		A.ageless = true;
		Step (2f);
		// With ageless on, all 3 lives survive the hits that follow.
		Assert.Equal (3, A.life);
	}

	[Fact]
	public void ObstaclesLaidWhileItemsAreOffShowNothingUntilEnabled(){
		GameObject road = Pattern ();
		Block (road, 0, 20);
		Scene.MovingCar (road, 2.5f, 20);
		Scene.Item<Throw> (road, "Cones", -2.5f, 20, Item.TypeItem.Throw);
		Play (road);
		scene.patternSystem.ShouldInstantiateItems = false;
		Step (0.5f);
		ObstacleType[] laid = System.Array.FindAll (Object.FindObjectsOfType<ObstacleType> (), o => o.transform.position.z > 200);
		Assert.Equal (3, laid.Length);
		// Beyond z 200 lie the three obstacles laid after spawning was switched off: present but
		// not rendered.
		Assert.All (laid, o => Assert.False (o.GetComponentInChildren<Renderer> ().enabled));
		laid[0].Enable ();
		// Enable renders them.
		Assert.True (laid[0].GetComponentInChildren<Renderer> ().enabled);
	}

	[Fact]
	public void ObstaclesGrowInOnlyDuringTheTutorial(){
		GameObject road = Pattern ();
		Block (road, -2.5f, 20).transform.localScale = new Vector3 (2, 2, 2);
		Play (road);
		// In the tutorial the block starts at a tenth of its scale, 0.2 of 2, and reaches full
		// size within 0.5 s.
		Assert.Equal (0.2f, At<Obstacle> (-2.5f, 20).transform.localScale.x, 3);
		Step (0.5f);
		Assert.Equal (new Vector3 (2, 2, 2), At<Obstacle> (-2.5f, 20).transform.localScale);
		game.Finish ();
		Play (road);
		Frames (1);
		// In the next race, the block is full size after one frame.
		Assert.Equal (new Vector3 (2, 2, 2), At<Obstacle> (-2.5f, 20).transform.localScale);
	}

	static float Progress(string term){
		// The mission index is the term's position in the language source's term list.
		return Missions.Instance.GetMissionProgress (Missions.Instance.GetLanguageSource ().GetTermsList ().IndexOf (term));
	}

	[Fact]
	public void RampSendsThePlayerUpOntoItsTopOnlyInsideItsBox(){
		GameObject road = Pattern ();
		Scene.RampTruck (road, 0, 20);
		Scene.RampTruck (road, 1.5f, 60);
		Play (road);
		Obstacle truck = At<Obstacle> (0, 20);
		// Child 2 is the collider whose top the player rides.
		Collider ground = truck.transform.GetChild (2).GetComponent<Collider> ();
		Assert.True (ground.enabled);
		Step (0.6f);
		Assert.True (player.IsRamp ());
		Assert.True (player.transform.position.y > 0.5f);
		Assert.Equal (1, Progress ("Missions/Ramp1"));
		Step (0.6f);
		Assert.False (player.isJump);
		// The player rides level with the top of that collider, not jumping.
		Assert.Equal (ground.bounds.max.y, player.transform.position.y);
		Step (0.8f);
		Assert.Equal (0, player.transform.position.y);
		Step (0.6f);
		Assert.False (player.IsRamp ());
		Assert.Equal (1, Progress ("Missions/Ramp1"));
		// Ramp1 stays at 1 and one life is lost, so the truck 1.5 off centre gives no ramp.
		Assert.Equal (2, A.life);
		truck.Disable ();
		// Disable also turns that collider off.
		Assert.False (ground.enabled);
	}

	[Fact]
	public void TunnelEntranceWallCostsALifeOutsideTheTunnel(){
		GameObject tunnel = Pattern ();
		Scene.Item<TunnelWall> (tunnel, "Entrance", 0, 1, Item.TypeItem.TunnelWall);
		scene.patternSystem.distanceAhead = 50;
		Play (Pattern ());
		// Swapping the pattern after Play makes the segments laid later the tunnel, entrance wall
		// first.
		scene.patternSystem.patterns[0] = tunnel;
		Step (2.6f);
		Assert.Equal (2, A.life);
		Assert.True (player.particles.crash.activeSelf);
	}

	[Fact]
	public void TunnelWallsInsideTheTunnelAndShieldedHitsCostNoLife(){
		GameObject tunnel = Pattern ();
		Scene.Item<TunnelWall> (tunnel, "Entrance", 0, 1, Item.TypeItem.TunnelWall);
		Scene.Item<TunnelWall> (tunnel, "Inner", 0, 30.3f, Item.TypeItem.TunnelWall);
		scene.patternSystem.distanceAhead = 50;
		player.shieldHits = 1;
		Play (Pattern ());
		scene.patternSystem.patterns[0] = tunnel;
		player.StartTemporaryShield (10);
		Step (2.6f);
		// The shield takes the entrance wall and is used up.
		Assert.False (player.IsShieldActive ());
		Step (1.5f);
		Assert.Equal (3, A.life);
		player.StartTemporaryShield (10);
		Step (1.2f);
		Assert.True (player.IsTunnel ());
		Assert.True (player.IsShieldActive ());
		// The inner wall, met inside the tunnel, leaves the new shield and all lives intact.
		Assert.Equal (3, A.life);
	}

	[Fact]
	public void MovingCarDrivesOnceTheRacePlaysUntilItMeetsAnObstacle(){
		GameObject road = Pattern ();
		Scene.MovingCar (road, -2.5f, 10);
		Block (road, -2.5f, 16);
		Play (road);
		MovingObstacle car = At<MovingObstacle> (-2.5f, 10);
		Step (0.5f);
		// The car starts driving as soon as the race plays.
		Assert.InRange (car.transform.position.z, 10.7f, 13.1f);
		Assert.True (car.GetComponent<AudioSource> ().enabled);
		Assert.Equal (1f, car.GetComponentInChildren<Animator> ().speed);
		Step (3.5f);
		float z = car.transform.position.z;
		Assert.InRange (z, 14.5f, 15.3f);
		Step (0.5f);
		Assert.Equal (z, car.transform.position.z);
		Assert.False (car.GetComponent<AudioSource> ().enabled);
		// The car stops short of the block at z 16 and stays put, with its audio off and animator
		// speed 0.
		Assert.Equal (0f, car.GetComponentInChildren<Animator> ().speed);
	}

	static Enemy Police(GameObject road, float x, float z){
		// Built as a chasing police car: tagged Enemy, on the Player layer, with a Rigidbody and
		// ControllerEnemyRandom.
		Enemy police = Scene.Item<Enemy> (road, "PoliceCar", x, z, Item.TypeItem.Obstacle, 1.6f);
		police.tag = "Enemy";
		police.gameObject.layer = LayerMask.NameToLayer ("Player");
		police.gameObject.AddComponent<Rigidbody> ();
		police.gameObject.AddComponent<ControllerEnemyRandom> ();
		return police;
	}

	[Fact]
	public void MovingCarStopsForThePlayerPoliceAndWhenTheRaceStops(){
		GameObject road = Pattern ();
		Police (road, -2.5f, 5);
		Scene.MovingCar (road, -2.5f, 30);
		Scene.MovingCar (road, 0, 25);
		Scene.MovingCar (road, 2.5f, 30);
		Play (road);
		MovingObstacle hit = At<MovingObstacle> (-2.5f, 30), rammed = At<MovingObstacle> (0, 25), free = At<MovingObstacle> (2.5f, 30);
		Step (2f);
		float z = hit.transform.position.z, z2 = rammed.transform.position.z;
		Step (0.5f);
		Assert.Equal (z, hit.transform.position.z);
		// The car ahead of the police in its lane and the car in the player's lane both stop.
		Assert.Equal (z2, rammed.transform.position.z);
		z = free.transform.position.z;
		Step (0.5f);
		Assert.True (free.transform.position.z > z);
		game.Finish ();
		z = free.transform.position.z;
		Step (0.5f);
		// The car in the free lane keeps driving until Finish.
		Assert.Equal (z, free.transform.position.z);
	}

	[Fact]
	public void LandingOnAPoliceCarScoresAndStopsIt(){
		GameObject road = Pattern ();
		Police (road, 0, 25);
		Play (road);
		Enemy police = At<Enemy> (0, 25);
		Frames (13);
		// A jump after 13 frames lands on the police car at z 25.
		Input.Press (KeyCode.UpArrow);
		Step (1.5f);
		Assert.Equal (10, A.coins);
		Assert.Contains ("POLICE +200", GUIController.instance.shown);
		Assert.Equal (1, Missions.Instance.PoliceHits);
		Assert.Equal (25, police.transform.position.z);
		Assert.Equal (3, A.life);
		// The landing gives 10 coins, POLICE +200, one police hit and the Hit sound. The car stays
		// at 25 and no life is lost.
		Assert.Contains ("Hit", SoundManager.Instance.played);
	}

	[Fact]
	public void ShieldedPoliceHitSprintFlingAndDeathSounds(){
		GameObject road = Pattern ();
		Police (road, 0, 25);
		player.shieldHits = 1;
		Play (road);
		player.StartTemporaryShield (10);
		Step (1.5f);
		Assert.False (player.IsShieldActive ());
		Assert.Equal (3, A.life);
		// The shield absorbs the police hit, and the last sound is Hit.
		Assert.Equal ("Hit", SoundManager.Instance.played[SoundManager.Instance.played.Count - 1]);
		Enemy flung = At<Enemy> (0, 75);
		Step (1.5f);
		player.Sprint (10, 0.5f);
		Step (0.6f);
		// A sprint flings the next copy, at 75, upward and back toward the player.
		Assert.True (flung.transform.position.y > 2 && flung.transform.position.z < 74);
		Assert.Equal (10, A.coins);
		Assert.Equal (1, Missions.Instance.PoliceHits);
		A.life = 1;
		Step (2.5f);
		Assert.Equal (0, A.life);
		// With one life, the crash plays HitDead instead.
		Assert.Equal ("HitDead", SoundManager.Instance.played[SoundManager.Instance.played.Count - 1]);
	}

	[Fact]
	public void RockFallsInItsTimeWindowsNearThePlayerAndLeavesItsCrash(){
		GameObject road = Pattern ();
		Scene.FallingRock (road, -2.5f, 25);
		game.verticalObstacleIniTime = 4;
		game.verticalObstacleMinTime = 4;
		// The three timers decide when rocks may fall. Only some copies of the rock are shown: 275
		// and 375 stay hidden, 325 and 475 are shown.
		game.verticalObstacleMoreTime = 11;
		Play (road);
		Step (6f);
		Assert.False (At<VerticalObstacle> (-2.5f, 275).GetComponentInChildren<Renderer> ().enabled);
		VerticalObstacle rock = At<VerticalObstacle> (-2.5f, 325);
		Assert.Equal (50, rock.transform.position.y);
		Step (7f);
		// Seven seconds on, the rock still hangs at 50 with its falling particles on.
		Assert.Equal (50, rock.transform.position.y);
		Assert.True (rock.particlesVerticalFalling.activeSelf);
		Step (3f);
		Assert.Equal (0, rock.transform.position.y);
		// On landing, the crash texture is placed just above the road, at y 0.01.
		Assert.Equal (new Vector3 (-2.5f, 0.01f, 325), rock.textureVerticalCrashing.transform.position);
		Assert.True (rock.textureVerticalCrashing.activeSelf);
		Assert.True (rock.particlesVerticalCrashing.activeSelf);
		Assert.False (rock.particlesVerticalFalling.GetComponent<ParticleSystem> ().enableEmission);
		Assert.Contains ("ObstacleFalling", SoundManager.Instance.played);
		Assert.Contains ("ObstacleFallingCrash", SoundManager.Instance.played);
		Assert.False (At<VerticalObstacle> (-2.5f, 375).GetComponentInChildren<Renderer> ().enabled);
		Assert.True (At<VerticalObstacle> (-2.5f, 475).GetComponentInChildren<Renderer> ().enabled);
	}

	[Fact]
	public void PropIsThrownWithItsSoundOnlyOnceASecond(){
		GameObject road = Pattern ();
		Scene.Item<Throw> (road, "Cones", 0, 20, Item.TypeItem.Throw);
		Play (road);
		Throw cones = At<Throw> (0, 20);
		Step (1.5f);
		Assert.True (cones.transform.position.y > 1.5f);
		Assert.True (cones.transform.position.z > 22);
		// The cones fly up and forward with a single HitThrowObj sound.
		Assert.Single (SoundManager.Instance.played, "HitThrowObj");
		cones.ItemGet (player);
		// A second hit straight away adds no sound; one 0.5 s later adds the second.
		Assert.Single (SoundManager.Instance.played, "HitThrowObj");
		Step (0.5f);
		cones.ItemGet (player);
		Assert.Equal (2, SoundManager.Instance.played.FindAll (s => s == "HitThrowObj").Count);
	}

	[Fact]
	public void PropsThrownByACarOrAChasingPoliceCarFlyHighAndSoundNearThePlayer(){
		GameObject road = Pattern ();
		Scene.MovingCar (road, -2.5f, 20);
		Scene.Item<Throw> (road, "Cones", -2.5f, 21, Item.TypeItem.Throw);
		Police (road, 2.5f, 10);
		Scene.Item<Throw> (road, "Cones", 2.5f, 16, Item.TypeItem.Throw);
		Play (road);
		Throw near = At<Throw> (-2.5f, 21), far = At<Throw> (-2.5f, 71), chased = At<Throw> (2.5f, 16);
		Step (1.2f);
		Assert.True (near.transform.position.y > 1);
		Assert.True (far.transform.position.y > 1);
		Assert.True (chased.transform.position.y > 1);
		Assert.InRange (chased.transform.position.z, 16.5f, 18.5f);
		// Three props are thrown but only two sound, so the one far from the player stays silent.
		Assert.Equal (2, SoundManager.Instance.played.FindAll (s => s == "HitThrowObj").Count);
	}

	[Fact]
	public void FenceJumpCountsOnlyInTheAir(){
		GameObject road = Pattern ();
		Obstacle fence = Block (road, 0, 25);
		// A tall, thin trigger above the block marks the fence as jumpable.
		Scene.Box (Scene.Child (fence.gameObject, "JumpTrigger"), 0.8f, 8, 0.8f).gameObject.AddComponent<JumpableObstacle> ();
		Play (road);
		Frames (25);
		Input.Press (KeyCode.UpArrow);
		Step (1f);
		Assert.Equal (1, Missions.instance.playerJumpFences);
		Assert.Equal (3, A.life);
		Step (2.5f);
		// The next copy, hit on the ground, costs a life and counts no jump.
		Assert.Equal (1, Missions.instance.playerJumpFences);
		Assert.Equal (2, A.life);
	}
}
