/*
 * Tests scenery and effects by stepping the engine, either by seconds with Step or one frame at a
 * time, and checking object state after each step. Most tests build a road, call Play, then
 * advance time. Shared helpers give a tolerant position check, a child lookup that also finds
 * inactive objects, and single-frame stepping for loops that must stop as soon as a condition
 * holds.
 */
using UnityEngine;
using Xunit;
using System.Linq;
using Theme = FloorMaterialSelector.ThemeFloorMaterials;

public class SceneryTests : GameTest {

	/// <summary>
	/// Tolerance of 0.01 keeps float rounding in positions from failing exact checks.
	/// </summary>
	static void Near(Vector3 want, Vector3 got){
		Assert.True ((want - got).magnitude < 0.01f);
	}

	/// <summary>
	/// Passing true includes inactive children, so hidden props can be found; First throws if no
	/// child has the name.
	/// </summary>
	static GameObject Part(Component pattern, string name){
		return pattern.GetComponentsInChildren<Transform> (true).First (t => t.name == name).gameObject;
	}

	static void Frame(){
		Engine.Step (Program.FrameTime);
	}

	[Fact]
	public void ScenerySuitsThemeAndTunnel(){
		PatternSystem road = scene.patternSystem;
		// Keeps index 4 once and index 5 twice, and uses short theme times and length 10, so
		// tunnels and theme changes happen within 600 frames.
		road.patterns = new GameObject[]{ road.patterns[4], road.patterns[5], road.patterns[5] };
		road.themeMinTime = 2;
		road.themeMaxTime = 3;
		road.patternLength = 10;
		// Theme 0 gets an empty entry and theme 1 beach materials; the checks below expect
		// "BeachFloor" and "BeachCross" only when the theme id is 1.
		Scene.Set (road.floorMaterials, "floorMaterialsByTheme", new Theme[]{ new Theme (), new Theme { defaultMaterial = scene.floorMaterials[5], crossCenterMaterial = new Material { name = "BeachCross" } } });
		game.Play ();
		var seen = new System.Collections.Generic.HashSet<Renderer> ();
		string laid = "";
		bool tunnel = false;
		for (int frame = 0; frame < 600; frame++) {
			Frame ();
			int theme = road.CurrentThemeId;
			// seen.Add returns false for renderers already handled, so each floor is checked once,
			// on the frame it first appears.
			foreach (Renderer floor in Object.FindObjectsOfType<MeshRenderer> ().Where (r => r.name == "Floor" && seen.Add (r))) {
				Transform pattern = floor.transform.parent;
				bool isTunnel = pattern.GetComponentInChildren<TunnelWall> () != null;
				// A floor with a TunnelWall expects "TunnelFloor", and the first floor after one
				// expects "Transition". Otherwise the current theme decides; tunnel carries over
				// from the floor checked before.
				string want = isTunnel ? "TunnelFloor" : tunnel ? "Transition" : theme == 1 ? "BeachFloor" : "DefaultFloor";
				Assert.Equal (want, floor.sharedMaterial.name);
				tunnel = isTunnel;
				// Appends name plus theme id, e.g. "BeachFloor1", for the substring checks at the
				// end.
				laid += want + theme;
				if (!isTunnel) {
					Assert.Equal ((theme == 1 ? "BeachCross" : "CrossCenter") + "CrossSide", Part (pattern, "CrossCenter").GetComponent<Renderer> ().sharedMaterial.name + Part (pattern, "CrossSide").GetComponent<Renderer> ().sharedMaterial.name);
					Assert.Equal (theme != 0, Part (pattern, "PalmTrees").activeSelf && Part (pattern, "Umbrellas").activeSelf);
				}
			}
		}
		// The run must have laid a tunnel, a transition and plain floors under themes 0, 1 and 2.
		foreach (string want in new string[]{ "TunnelFloor", "Transition", "DefaultFloor0", "BeachFloor1", "DefaultFloor2" })
			Assert.Contains (want, laid);
	}

	[Fact]
	public void BuildingsGetRandomSpeedsAndShares(){
		// A large distance ahead spawns many buildings, so the ratios below are taken over a big
		// sample.
		scene.patternSystem.distanceAhead = 3000;
		Play (scene.patternSystem.patterns[5]);
		Step (0.1f);
		RandomParticlesBuilding[] chimneys = Object.FindObjectsOfType<RandomParticlesBuilding> ();
		float[] speeds = Object.FindObjectsOfType<RandomJumpingBuilding> ().Select (b => b.GetComponent<Animator> ().speed).ToArray ();
		// Jumping buildings must be 45–65% of the particle buildings, and 18–40% of those must
		// have their emitter on.
		Assert.InRange (speeds.Length / (float)chimneys.Length, 0.45f, 0.65f);
		Assert.InRange (chimneys.Count (c => c.GetComponent<ParticleEmitter> ().enabled) / (float)chimneys.Length, 0.18f, 0.4f);
		Assert.All (speeds, s => Assert.InRange (s, 0.8f, 1.2f));
		// More than 100 distinct animator speeds shows that each building draws its own speed
		// within 0.8–1.2.
		Assert.True (speeds.Distinct ().Count () > 100);
	}

	[Fact]
	public void TunnelPropsCrossLanesTurnAndPause(){
		// Speed 0 holds the player in place, so only the props move.
		GameAttribute.gameAttribute.speed = 0;
		Play (scene.patternSystem.patterns[4]);
		Frame ();
		TunnelObj[] props = Object.FindObjectsOfType<TunnelObj> ();
		float[] reach = new float[props.Length];
		// Over 390 frames, reach keeps each prop's largest distance from x 0, and every prop must
		// get to 25–25.2.
		for (int frame = 0; frame < 390; frame++, Frame ())
			for (int i = 0; i < props.Length; i++)
				reach[i] = Mathf.Max (reach[i], Mathf.Abs (props[i].transform.position.x));
		Assert.All (reach, r => Assert.InRange (r, 25, 25.2f));
		// While paused, props must not move at all during one second.
		GameAttribute.gameAttribute.pause = true;
		float[] x = props.Select (p => p.transform.position.x).ToArray ();
		Step (1);
		Assert.Equal (x, props.Select (p => p.transform.position.x));
	}

	[Fact]
	public void CoinPickupShowsEffectForItsDuration(){
		GameObject road = Pattern ();
		Scene.Coin (road, 0, 10);
		Play (road);
		GameObject coin = player.particles.coin;
		while (!coin.activeSelf)
			Frame ();
		// The pickup effect sits at the coin's z of 10, raised by coinY.
		Near (new Vector3 (0, 0.5f + player.particles.coinY, 10), coin.transform.position);
		// Still on at 0.45 s and off by 0.55 s, so the effect lasts between these two times.
		Step (0.45f);
		Assert.True (coin.activeSelf);
		Step (0.1f);
		Assert.False (coin.activeSelf);
	}

	[Fact]
	public void EffectsShowWhereCalledAndHideAfterDuration(){
		ParticlesSystem p = player.particles;
		// Known offsets make placement checkable; mirror is crashSidePos with x negated, which is
		// expected when the hit position is negative.
		p.crashFrontPos = p.crashNitroPos = new Vector3 (0, 1, 2);
		p.crashSidePos = p.crashSideCarPos = p.crashPosText = new Vector3 (1, 2, 3);
		Vector3 at = new Vector3 (2.5f, 0.5f, 30), mirror = new Vector3 (-1, 2, 3);
		Play (Pattern ());
		p.EnableCoinBag (at);
		p.EnableBill (at);
		p.EnableItem (at);
		p.EnableCrash (at, true, false, false);
		Near (at + Vector3.up * p.coinBagY, p.coinBag.transform.position);
		Near (at + Vector3.up * p.billY, p.bill.transform.position);
		Near (new Vector3 (2.5f, 0, 30 + p.itemY), p.item.transform.position);
		Near (p.crashFrontPos, p.crash.transform.localPosition);
		// Entering a ramp moves the coin effect to coinPosRamp; sprint and shield both run for 0.4
		// s.
		player.TriggerRampIn (new GameObject ().AddComponent<Ramp> ());
		player.Sprint (10, 0.4f);
		player.StartTemporaryShield (0.4f);
		p.EnableCoin (at);
		Near (p.coinPosRamp, p.coin.transform.localPosition);
		ParticleSystem[] nitro = p.nitro.GetComponentsInChildren<ParticleSystem> ();
		Assert.True (p.startNitro.activeSelf && p.shield.activeSelf && nitro.Length == 2 && nitro.All (n => n.enableEmission));
		Step (0.3f);
		// A side crash at a negative position puts both the crash and its text at the mirrored
		// offset.
		p.EnableCrash (-at, false, false, false);
		Near (mirror, p.crash.transform.localPosition);
		Near (mirror, p.crashText.transform.localPosition);
		// At 0.6 s the 0.4 s effects are off, while the crash started at 0.3 s is still showing.
		Step (0.3f);
		Assert.True (p.crash.activeSelf);
		Assert.DoesNotContain (new GameObject[]{ p.coinBag, p.bill, p.item, p.coin, p.startNitro, p.shield }, g => g.activeSelf);
		Assert.DoesNotContain (nitro, n => n.enableEmission);
		Step (0.25f);
		Assert.False (p.crash.activeSelf);
		// fallRamp is on after the ramp entered earlier.
		Assert.True (p.fallRamp.activeSelf);
		p.EnableCrash (at, false, true, false);
		Near (p.crashSideCarPos, p.crashSideCar.transform.localPosition);
		p.EnableCrash (-at, false, true, false);
		Near (mirror, p.crashSideCar.transform.localPosition);
		p.EnableCrash (at, true, false, true);
		Near (p.crashNitroPos, p.crashNitro.transform.localPosition);
		Step (0.55f);
		// After 0.55 s every crash kind and fallRamp is hidden, and so are their texts.
		Assert.False (p.crashSideCar.activeSelf || p.crashNitro.activeSelf || p.fallRamp.activeSelf);
		Assert.False (p.crashText.activeInHierarchy || p.crashSideCarText.activeInHierarchy || p.crashNitroText.activeInHierarchy);
	}

	[Fact]
	public void ButtonColliderOnOnceLoaded(){
		// A fresh scene shows that the play button's collider is enabled only after the pattern
		// system is enabled.
		Engine.Reset ();
		scene = Scene.Build ();
		scene.patternSystem.enabled = false;
		Step (0.2f);
		Assert.False (scene.playButton.collider.enabled);
		scene.patternSystem.enabled = true;
		Step (0.1f);
		Assert.True (scene.playButton.collider.enabled);
	}

	[Fact]
	public void ValidatorBringsBossAtOnceAndSlowerThemes(){
		GameSettingsValidator.SetGameSettings ();
		GameData.SaveTutorial (false);
		GameAttribute.gameAttribute.ageless = true;
		Play (Pattern ());
		while (!scene.bossManager.BossIsOnScene && game.raceTime < 20)
			Frame ();
		// With the validator's settings the boss appears at about 8 s of race time.
		Assert.InRange (game.raceTime, 8, 8.04f);
		float changed = 0, longest = 0;
		for (int theme = 1; theme < 5; theme++) {
			// Theme ids cycle 1, 2, 0, 1; each change must come 45–75 s after the last, and at
			// least one gap must exceed 60 s.
			while (PatternSystem.instance.CurrentThemeId != theme % 3 && game.raceTime < 400)
				Frame ();
			Assert.InRange (game.raceTime - changed, 45, 75.04f);
			longest = Mathf.Max (longest, game.raceTime - changed);
			changed = game.raceTime;
		}
		Assert.True (longest > 60);
	}

	/// <summary>
	/// Sets the delay through Scene.Set, then calls OnStart before marking the controller as
	/// running.
	/// </summary>
	static MovementController Follower(float delay){
		GameObject boss = new GameObject ("Follower");
		MovementController move = boss.AddComponent<MovementController> ();
		FollowPlayerBehaviour follow = boss.AddComponent<FollowPlayerBehaviour> ();
		Scene.Set (follow, "copyMovementDelay", delay);
		follow.OnStart ();
		move.IsRunning = true;
		return move;
	}

	[Fact]
	public void FollowerTakesPlayersLaneAfterDelay(){
		Play (Pattern ());
		// With no delay the follower is in the left lane by 0.1 s; with 0.5 s delay it is still in
		// the middle at 0.4 s and left by 0.7 s.
		MovementController now = Follower (0), later = Follower (0.5f);
		Input.Press (KeyCode.LeftArrow);
		Step (0.1f);
		Assert.Same (LanePosition.Left, now.CurrentLane);
		Step (0.3f);
		Assert.Same (LanePosition.Middle, later.CurrentLane);
		Step (0.3f);
		Assert.Same (LanePosition.Left, later.CurrentLane);
	}

	[Fact]
	public void BombThrowerDropsPooledBombAtLaunchPoint(){
		GameObject thrower = new GameObject ("Thrower");
		thrower.AddComponent<Pull> ().prefab = Engine.NewPrefab ("TestBomb");
		BombThrower bombs = thrower.AddComponent<BombThrower> ();
		Scene.Set (bombs, "launchPosition", Scene.Child (thrower, "Launch", 0, -1, 40).transform);
		Step (0.1f);
		bombs.LaunchBomb ();
		GameObject bomb = GameObject.Find ("TestBomb(Clone)");
		Near (new Vector3 (0, -1, 40), bomb.transform.position);
		// Deactivating the bomb lets the next launch reuse it at the moved thrower; the second
		// launch adds one more clone, so two objects share the name.
		bomb.SetActive (false);
		thrower.transform.position = Vector3.right;
		bombs.LaunchBomb ();
		bombs.LaunchBomb ();
		Near (new Vector3 (1, -1, 40), bomb.transform.position);
		Assert.Equal (2, Object.FindObjectsOfType<Transform> ().Count (t => t.name == bomb.name));
	}

	[Fact]
	public void MovementDirectionBetweenLanes(){
		// From/To gives the direction of the lane change, or null for the same lane, and accepts
		// Controller.Position values as well.
		Assert.Same (MovementDirection.Right, MovementDirection.From (LanePosition.Left).To (LanePosition.Middle));
		Assert.Same (MovementDirection.Left, MovementDirection.From (LanePosition.Right).To (Controller.Position.Left));
		Assert.Null (MovementDirection.From (LanePosition.Middle).To (Controller.Position.Middle));
		Assert.Null (MovementDirection.From (LanePosition.Right).To (LanePosition.Right));
	}
}
