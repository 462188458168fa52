using UnityEngine;

/// <summary>
/// A police car: it waits until the player has passed it, then chases along its lane faster than
/// the player, until the player lands on it.
/// </summary>
public class ControllerEnemyRandom : Controller {

	public float chaseSpeed = 5f;
	public bool stoppedByPlayer;

	private bool running;

	void Update(){
		Controller player = GameController.Instance.GetPlayerController ();
		if (!GameController.Instance.PlayerIsRunning () || stoppedByPlayer) {
			running = false;
			return;
		}
		if (!running && player.GetBoxMin ().z > GetBoxMax ().z)
			running = true;
		if (running)
			transform.Translate (Vector3.forward * (GameAttribute.gameAttribute.speed + chaseSpeed) * Time.deltaTime, Space.World);
	}

	public bool IsRunning(){
		return running;
	}

	public bool StopByPlayer(){
		return stoppedByPlayer;
	}

	public bool IsReachingPlayer(){
		return running && transform.position.z < GameController.Instance.GetPlayerController ().transform.position.z;
	}
}
