/*
 * Plays boss fights on the shared GameTest scene. Race turns the tutorial off and forces a boss.
 * Step and single Engine.Step frames then advance time, and assertions at set moments check the
 * boss, the music, item spawning and rewards. The bosses and Boss properties read the scene's
 * BossManager on each access, so Boss turns null as soon as nothing is selected. Block and
 * RewardDrop support the tests that put something under the boss and then wait for what it drops.
 */
using UnityEngine;
using Xunit;

public class BossTests : GameTest {

	BossManager bosses { get { return scene.bossManager; } }
	/// <summary>
	/// The cast is redone on every read. A null selection stays null, which is how the tests detect
	/// a boss arriving or leaving.
	/// </summary>
	BomberBossBehaviour Boss { get { return (BomberBossBehaviour)bosses.SelectedBoss; } }

	/// <summary>
	/// A race after the tutorial on the given road (empty if none), with a boss as soon as the rules
	/// allow; only the helicopter when asked.
	/// </summary>
	void Race(bool helicopter = false, GameObject road = null){
		// With the tutorial saved as not done, the next Play is a normal race; the second test
		// shows that no boss comes during the tutorial.
		GameData.SaveTutorial (false);
		// A probability of 100 only removes the chance roll. The boss still arrives about 8 s in:
		// it is absent at 7.9 s and present at 8.1 s in the first test.
		bosses.BossAppearanceProbability = 100;
		if (helicopter) {
			BossBehaviour h = Object.FindObjectOfType<HelicopterBomberBossBehaviour> ();
			// Both slots of the private array hold the same helicopter, so either slot yields it.
			Scene.Set (bosses, "bossInstances", new BossBehaviour[]{ h, h });
		}
		// With no road given, a fresh TestPattern prefab is laid.
		Play (road ?? Pattern ());
	}

	float Ahead(Component c){
		// Positive when the component is ahead of the player along z, the running direction.
		return c.transform.position.z - player.transform.position.z;
	}

	static GameObject Reward(){
		// Found by the name of the spawned clone, helicopter first; null if neither exists.
		return GameObject.Find ("HelicopterBossReward(Clone)") ?? GameObject.Find ("BomberBossReward(Clone)");
	}

	/// <summary>
	/// Something on the Item layer across the road, 200 long from z - 50.
	/// </summary>
	static GameObject Block(float z){
		GameObject block = new GameObject ("Truck");
		block.layer = LayerMask.NameToLayer ("Item");
		Scene.Box (block, 8, 1, 200);
		// Centred at z + 50 and 200 long, the block covers z - 50 to z + 150. At y 0.5 with height
		// 1 it rests on the ground.
		block.transform.position = new Vector3 (0, 0.5f, z + 50);
		return block;
	}

	[Fact]
	public void BossComesAttacksFleesDropsItsRewardAndIsDefeated(){
		GameAttribute.gameAttribute.startLife = 10;
		Race ();
		Step (7.9f);
		Assert.Null (Boss);
		Step (0.2f);
		BomberBossBehaviour boss = Boss;
		Assert.Equal (0f, boss.transform.position.x);
		Assert.Equal (2f, boss.transform.position.y);
		// The boss arrives in the centre lane at height 2, 58 to 60 ahead, and item spawning is
		// switched off.
		Assert.InRange (Ahead (boss), 58f, 60f);
		Assert.False (scene.patternSystem.ShouldInstantiateItems);
		Step (3.3f);
		// Over 3.3 s the gap shrinks from about 59 to about 26, roughly 10 per second.
		Assert.InRange (Ahead (boss), 25f, 27f);
		Assert.Equal ("MainMusic", SoundManager.Instance.music);
		Step (0.3f);
		// Boss music starts between 11.4 and 11.7 s, and BossStarted turns true within the next
		// 0.5 s.
		Assert.Equal ("BossMusic", SoundManager.Instance.music);
		Assert.False (boss.BossStarted);
		Step (0.5f);
		Assert.True (boss.BossStarted);
		Step (11.5f);
		// During the attack the boss holds about 20 ahead.
		Assert.InRange (Ahead (boss), 19.5f, 20.5f);
		Assert.Null (boss.GetComponentInChildren<ParticleSystem> ());
		Step (0.7f);
		Assert.Equal ("MainMusic", SoundManager.Instance.music);
		// When the attack ends, main music returns, a particle system appears under the boss and
		// it pulls away to 25 to 34 ahead.
		Assert.NotNull (boss.GetComponentInChildren<ParticleSystem> ());
		Assert.InRange (Ahead (boss), 25f, 34f);
		Assert.Null (Reward ());
		Step (1.2f);
		// The reward appears within 1.2 s, at the boss's height of 2.
		Assert.Equal (2f, Reward ().transform.position.y);
		Step (1.5f);
		Assert.Null (Boss);
		// A departed boss is parked at y -10, and item spawning resumes.
		Assert.Equal (-10f, boss.transform.position.y);
		Assert.True (scene.patternSystem.ShouldInstantiateItems);
		Step (29.7f);
		Assert.Equal (5, GameAttribute.gameAttribute.coins);
		Assert.Null (Boss);
		Step (0.2f);
		// The next boss is selected about 30 s after the first leaves, at GameLevel 2.
		Assert.NotNull (Boss);
		Assert.Equal (2, bosses.GameLevel);
	}

	[Fact]
	public void NoBossInTutorialNorWhilePatternIsLaidSaveMeShowsItAgainAndFinishResets(){
		bosses.BossAppearanceProbability = 100;
		Play (Pattern ());
		Step (10);
		Assert.False (bosses.BossIsOnScene);
		game.Finish ();
		GameObject road = Pattern ();
		for (int i = 0; i < 300; i++)
			Scene.Child (road, "Post").AddComponent<Item> ();
		scene.patternSystem.itemsPerFrame = 1;
		Race (true, road);
		Step (9);
		Assert.True (bosses.BossIsOnScene);
		Assert.Null (Boss);
		Assert.True (scene.patternSystem.ShouldInstantiateItems);
		GameAttribute.gameAttribute.life = 0;
		Step (0.5f);
		game.SaveMe ();
		Assert.True (bosses.BossIsOnScene);
		// Raising itemsPerFrame lets the laying finish, and the boss is selected within 0.1 s,
		// still at level 1.
		scene.patternSystem.itemsPerFrame = 1000;
		Step (0.1f);
		BomberBossBehaviour first = Boss;
		Assert.Equal (1, bosses.GameLevel);
		Assert.False (scene.patternSystem.ShouldInstantiateItems);
		Step (4.5f);
		Assert.True (first.BossStarted);
		GameAttribute.gameAttribute.life = 0;
		Step (0.5f);
		game.SaveMe ();
		Assert.Null (Boss);
		// A death after the attack began: SaveMe clears the selection and parks that boss at y
		// -10.
		Assert.Equal (-10f, first.transform.position.y);
		Step (2.9f);
		Assert.Null (Boss);
		Assert.False (scene.patternSystem.ShouldInstantiateItems);
		Step (0.2f);
		Assert.Equal (1, bosses.GameLevel);
		// About 3 s later a boss is shown again, 55 to 60 ahead and not yet attacking, at the same
		// level 1.
		Assert.InRange (Ahead (Boss), 55f, 60f);
		Assert.False (Boss.BossStarted);
		Step (5);
		game.Finish ();
		Assert.Equal ("Boss1", bosses.LevelReachedLastGame);
		Assert.Equal ("MainMusic", SoundManager.Instance.music);
		Assert.Null (Boss);
		Assert.True (scene.patternSystem.ShouldInstantiateItems);
		Play (road);
		Step (5);
		// Five seconds into the next race, before any boss can arrive, no bomb rests at y 0.
		Assert.DoesNotContain (Object.FindObjectsOfType<Obstacle> (), bomb => bomb.transform.position.y == 0);
		Assert.Equal (1, bosses.GameLevel);
	}

	[Fact]
	public void ABossCutShortOnItsWayStartsItsAttackOnceWhenShownAgain(){
		// Ageless stops hits from costing lives, so only the manual life = 0 ends the run.
		GameAttribute.gameAttribute.ageless = true;
		Race (true);
		Step (9);
		Assert.False (Boss.BossStarted);
		GameAttribute.gameAttribute.life = 0;
		Step (0.5f);
		game.SaveMe ();
		Step (21);
		// Five Obstacle instances after 21 s is the count this case expects when the interrupted
		// attack starts only once.
		Assert.Equal (5, Object.FindObjectsOfType<Obstacle> ().Length);
	}

	[Fact]
	public void BombsWaitForClearGroundFallLandAndHitAndDeathStopsThem(){
		// A single life, so one bomb hit ends the run.
		GameAttribute.gameAttribute.startLife = 1;
		Race (true);
		Step (12.2f);
		BomberBossBehaviour boss = Boss;
		GameObject block = Block (boss.transform.position.z);
		Transform bomb = boss.GetComponentInChildren<Obstacle> ().transform;
		// At 12.2 s the helicopter holds a bomb at y 3 with its mesh hidden.
		Assert.Equal (3f, bomb.position.y);
		Assert.False (bomb.GetComponentInChildren<MeshRenderer> ().enabled);
		Step (2);
		// While the block lies below, the bomb stays parented to the boss.
		Assert.NotNull (bomb.parent);
		Object.Destroy (block);
		while (bomb.parent != null)
			Engine.Step (Program.FrameTime);
		float y = bomb.position.y;
		Engine.Step (Program.FrameTime);
		// In the first frame after release, the bomb drops 25/30 of a unit.
		Assert.Equal (y - 25f / 30, bomb.position.y, 3);
		Step (0.2f);
		Assert.Equal (0f, bomb.position.y);
		Assert.True (bomb.GetComponentInChildren<Animation> ().isPlaying);
		Assert.True (bomb.GetComponentInChildren<MeshRenderer> ().enabled);
		// On landing, the bomb sits at y 0, is shown, plays its animation and is no longer under
		// the boss.
		Assert.Null (boss.GetComponentInChildren<Obstacle> ());
		Step (0.2f);
		Obstacle next = boss.GetComponentInChildren<Obstacle> ();
		Assert.Equal (3f, next.transform.position.y);
		if (bomb.position.x != 0)
			Input.Press (bomb.position.x < 0 ? KeyCode.LeftArrow : KeyCode.RightArrow);
		Step (1);
		Assert.Equal (0, GameAttribute.gameAttribute.life);
		int landed = System.Array.FindAll (Object.FindObjectsOfType<Obstacle> (), b => b.transform.position.y == 0).Length;
		Step (3);
		Assert.False (next.gameObject.activeSelf);
		// After death, the held bomb is deactivated and only the bombs already on the ground
		// remain.
		Assert.Equal (landed, Object.FindObjectsOfType<Obstacle> ().Length);
	}

	/// <summary>
	/// Steps until the reward is dropped and returns how far along z from the boss it lies.
	/// </summary>
	float RewardDrop(Transform boss){
		// Waits up to 30 frames for the reward to appear.
		for (int i = 0; i < 30 && Reward () == null; i++)
			Engine.Step (Program.FrameTime);
		GameObject reward = Reward ();
		Assert.Equal (0f, reward.transform.position.y);
		Object.Destroy (reward);
		return reward.transform.position.z - boss.position.z;
	}

	[Fact]
	public void HelicopterRewardLandsOnTheGroundOrFurtherOnWhenSomethingIsBelow(){
		GameAttribute.gameAttribute.ageless = true;
		Race (true);
		Step (25.3f);
		Transform helicopter = Boss.transform;
		// On open ground, the reward lands up to 1.5 behind the helicopter.
		Assert.InRange (RewardDrop (helicopter), -1.5f, 0f);
		Step (53.3f);
		Block (helicopter.position.z);
		// With a block under the helicopter, the reward lands 8.5 to 10 further on.
		Assert.InRange (RewardDrop (helicopter), 8.5f, 10f);
	}

	[Fact]
	public void LaneChangeSlidesTiltsAndCentresOnTheTargetLaneOnly(){
		Assert.Null (MovementDirection.From (LanePosition.Left).To (Controller.Position.Left));
		// A move to the current lane gives null; the Controller.Position and LanePosition
		// overloads are mixed freely.
		Assert.Same (MovementDirection.Left, MovementDirection.From (LanePosition.Right).To (LanePosition.Middle));
		Race ();
		Step (8.1f);
		MovementController mover = Boss.GetComponent<MovementController> ();
		mover.MoveTo (LanePosition.Left);
		// The second MoveTo, made while the first is under way, is ignored: 0.1 s later the lane
		// is Left.
		mover.MoveTo (Controller.Position.Right);
		Step (0.1f);
		Assert.Same (LanePosition.Left, mover.CurrentLane);
		Assert.InRange (mover.transform.position.x, -1.5f, -0.1f);
		// Mid-slide the boss is between lanes and turned slightly left.
		Assert.InRange (mover.transform.forward.x, -0.5f, -0.1f);
		Step (0.3f);
		Assert.Equal (-2.5f, mover.transform.position.x);
		Step (0.5f);
		// Half a second after reaching x -2.5, it faces straight ahead again.
		Assert.Equal (0f, mover.transform.forward.x, 2);
		mover.MoveTo (Controller.Position.Right);
		Step (0.4f);
		Assert.Equal (0f, mover.transform.position.x);
		// A move to Right from Left stops at Middle, x 0, one lane per move.
		Assert.Same (LanePosition.Middle, mover.CurrentLane);
	}
}
