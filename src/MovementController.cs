/*
 * Moves an object forward each frame at the game speed times speedMultiplier, but only during
 * gameplay and while IsRunning is true. A lane change runs as a coroutine. It switches currentLane
 * at once, pushes the object sideways toward that lane's central x, and tilts its yaw by 30
 * degrees while the thresholds say it is still far off. It then snaps the object to the lane
 * centre. While no change is running, Update eases the yaw back to zero. Enabling the object
 * resets it to the middle lane, idle.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MovementController : MonoBehaviour {
	[SerializeField]
	protected float speedMultiplier = 1f;
	[SerializeField]
	protected float speedRotLane=12f;

	/// <summary>
	/// Starts false on enable, so the object stays still until something sets IsRunning.
	/// </summary>
	protected bool running;
	protected LanePosition currentLane;
	/// <summary>
	/// Sideways velocity, added to the forward velocity; it is non-zero only during a lane change.
	/// </summary>
	protected Vector3 sideMovement;
	protected bool changingLane;
	/// <summary>
	/// When true, Update eases the yaw back to 0. It is cleared during a lane change so the tilt
	/// there is not fought.
	/// </summary>
	protected bool centerRotation;


	public float SpeedMultiplier {
		get{ return speedMultiplier; }
		set { speedMultiplier = value; }
	}

	public LanePosition CurrentLane {
		get { return currentLane; }
	}

	/// <summary>
	/// Also clears changingLane. That matters because OnDisable stops a running lane change before
	/// it can clear the flag itself.
	/// </summary>
	protected void OnEnable(){
		running = false;
		sideMovement = Vector3.zero;
		currentLane = LanePosition.Middle;
		changingLane = false;
		centerRotation = true;
	}

	protected void OnDisable(){
		StopAllCoroutines ();
	}

	protected virtual void Update () {
		if(GameController.Instance.PlayerIsOnGameplay() && IsRunning) {
			updateMovement (sideMovement+forwardMovement ());
			if (centerRotation) {
				// Eases the yaw toward 0 while keeping the X and Z angles. With speedRotLane 12 at
				// 60 fps, the interpolation factor is about 0.2 per frame.
				transform.localRotation = Quaternion.Slerp (transform.localRotation, Quaternion.Euler(transform.localRotation.eulerAngles.x, 0, transform.localRotation.eulerAngles.z), speedRotLane * Time.deltaTime );
			}
		}
	}

	public void MoveTo(Controller.Position targetPosition){
		MoveTo(MovementDirection.From(currentLane).To(targetPosition));
	}

	public void MoveTo(LanePosition targetPosition){
		MoveTo(MovementDirection.From(currentLane).To(targetPosition));
	}

	public void MoveTo(MovementDirection movementDirection){
		LanePosition possiblePosition = currentLane.LaneOn(movementDirection);
		// Ignored when the move would not change the lane, while a change is already running, or
		// when the object is inactive in the hierarchy, where a coroutine cannot be started.
		if(possiblePosition!=currentLane && !changingLane && gameObject.activeInHierarchy)
			StartCoroutine(changeLane(possiblePosition));
	}

	protected virtual IEnumerator changeLane(LanePosition targetLane){
		centerRotation = false;
		// The target is stored before moving, so hasToMove, hasToRotate and the direction below
		// all measure against the new lane.
		currentLane=targetLane;
        // The swap sound plays only within the audible enemy distance of the player.
        if((transform.position-GameController.Instance.GetPlayerController().transform.position).magnitude<SoundManager.Instance.MaxAudibleEnemyDistance){
        	SoundManager.Instance.Play("Swap");
        }

        changingLane = true;
        while (hasToMove()) {
            float rotation = 0f;
            // Steers toward the target lane's central x from whichever side the object is on.
            Vector3 direction = transform.position.x > currentLane.CentralLanePosition ? Vector3.left : Vector3.right;
            // Time.deltaTime * 500 is above 1 at normal frame rates (0.016 * 500 = 8).
            // Vector3.Lerp clamps it, so sideMovement becomes 9 units per second in that direction
            // right away.
            sideMovement = Vector3.Lerp(sideMovement, direction * 9, Time.deltaTime * 500);
            if (hasToRotate()) {
                // Tilts 30 degrees toward the target side, judged against half the lane's central
                // x.
                rotation = transform.position.x > currentLane.CentralLanePosition*0.5 ? -30 : 30;
            }
            transform.localRotation = Quaternion.Slerp(transform.localRotation, Quaternion.Euler(transform.localRotation.eulerAngles.x, rotation, transform.localRotation.eulerAngles.z), speedRotLane * Time.deltaTime);
            yield return 0;
        }
        // Sideways motion stops and the object is snapped exactly onto the lane centre, which also
        // turns centerRotation back on.
        sideMovement = Vector3.zero;
        centerOnLane();
        changingLane = false;

    }

    protected Vector3 forwardMovement() {
        // Forward velocity in units per second; updateMovement scales it by frame time.
        return Vector3.forward * GameAttribute.gameAttribute.speed*speedMultiplier;
    }

    protected void centerOnLane() {
        centerRotation = true;
        Vector3 centered = transform.position;
        centered.x = currentLane.CentralLanePosition;
        transform.position = centered;
    }

    public void updateMovement (Vector3 dir){
		// Moves in world space, so the object's tilt does not bend its path.
		transform.Translate(dir*Time.deltaTime, Space.World);
    }

    public bool IsRunning {
        get { return running; }
        set { running = value; }
    }

    protected bool hasToRotate() {
        // The threshold is half the lane's absolute central x plus its rotation margin. For a side
        // lane this is true while |x| is still below it; for the middle lane, while |x| is above
        // it. Only distance from x = 0 is measured.
        float rotationThreshold = Mathf.Abs(currentLane.CentralLanePosition * 0.5f) + currentLane.RotationThreshold;
        if (currentLane != LanePosition.Middle) {
            return Mathf.Abs(transform.position.x) < rotationThreshold;
        } else {
            return Mathf.Abs(transform.position.x) > rotationThreshold;
        }
    }

    protected bool hasToMove() {
        // The same test as hasToRotate, using the full absolute central x plus the movement
        // margin. For example, a side lane at x = 3 with margin 0.2 keeps moving while |x| < 3.2.
        float movementThreshold = Mathf.Abs(currentLane.CentralLanePosition) + currentLane.MovementThreshold;
        if (currentLane != LanePosition.Middle) {
            return Mathf.Abs(transform.position.x) < movementThreshold;
        } else {
            return Mathf.Abs(transform.position.x) > movementThreshold;
        }
    }
}
