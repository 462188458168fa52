using UnityEngine;

/// <summary>
/// Counts a fence jump toward missions when the player passes through this trigger while jumping.
/// </summary>
public class JumpableObstacle : MonoBehaviour
{
	/// <summary>
	/// Raises the trigger enter event.
	/// </summary>
	/// <param name="collider">Collider.</param>
	public void OnTriggerEnter(Collider collider)
	{
		// The tag check comes first so only the player's collider is searched for a Controller.
		if (collider.tag == "Player")
		{
			Controller controller = collider.GetComponent<Controller>();
			// Only counts if the player is already in the air when entering the trigger.
			if(controller.isJump) {
				Missions.instance.playerJumpFences++;
			}
		}
	}
	
}
