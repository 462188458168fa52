/*
 * Makes the object patrol sideways once Enable is called and while the game is playing and
 * unpaused. It travels along its local back direction and turns 180° on y when it passes a bound
 * ten lane widths from zero. Disable stops it.
 */
using UnityEngine;

public class TunnelObj : MonoBehaviour
{
	public bool positiveDir = false;	
	private bool itemActive = false;
	private float xMin;
	private float xMax;
	private float speed = 1;
	
	// Update is called once per frame
	void Update()
	{
		if (itemActive && !GameAttribute.gameAttribute.pause && GameAttribute.gameAttribute.isPlaying)
		{
			// An xMin of zero marks bounds not yet set; they are read once a player controller
			// exists. For example, a lane width of 2.5 gives bounds of -25 and 25.
			if (GameController.instace != null && GameController.instace.GetPlayerController() != null && xMin == 0)
			{
				xMin = -GameController.instace.GetPlayerController().GetSizeLaneX() * 10;
				xMax = GameController.instace.GetPlayerController().GetSizeLaneX() * 10;
			}
			Move();
		}
	}
	
	void Move()
	{
		// Turns only when past the bound in its current heading; the turning frame does not
		// translate.
		if (transform.position.x < xMin && !positiveDir)
		{
			transform.eulerAngles = new Vector3(transform.rotation.eulerAngles.x, transform.rotation.eulerAngles.y + 180, transform.rotation.eulerAngles.z);
			positiveDir = true;
		}
		else if (transform.position.x > xMax && positiveDir)
		{
			transform.eulerAngles = new Vector3(transform.rotation.eulerAngles.x, transform.rotation.eulerAngles.y + 180, transform.rotation.eulerAngles.z);
			positiveDir = false;
		}
		else
		{
			transform.Translate(Vector3.back * speed * Time.deltaTime, Space.Self);
		}
	}
	
	public void Enable()
	{
		itemActive = true;
		// The integer overload gives a speed of 2–5 units per second.
		speed = Random.Range(2, 6);
	}
	
	public void Disable()
	{
		itemActive = false;
	}

}
