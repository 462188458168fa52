using UnityEngine;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

/// <summary>
/// Each test starts on a fresh scene, built as the start builds it, with the road laid.
/// </summary>
public abstract class GameTest {

	protected Scene scene;
	protected GameController game;
	protected Controller player;

	protected GameTest(){
		Engine.Reset ();
		scene = Scene.Build ();
		game = scene.gameController;
		player = scene.player;
		GameAttribute.gameAttribute.startLife = 3;
		Step (0.1f);
	}

	protected static void Step(float seconds){
		Program.Wait (seconds);
	}

	/// <summary>
	/// A road of the given pattern only, laid again by Play.
	/// </summary>
	protected void Play(GameObject pattern){
		scene.patternSystem.patterns = new GameObject[]{ pattern };
		game.Play ();
	}

	protected static GameObject Pattern(){
		return Engine.NewPrefab ("TestPattern");
	}
}
