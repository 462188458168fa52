/*
 * Moves this object into the player's lane when their x positions differ by more than 0.25,
 * immediately or after copyMovementDelay seconds. OnStart must run before Update, because it
 * fetches the controller, timer manager and player. The distance is checked again when the delay
 * ends, so a player who returned in time is not followed.
 */
using UnityEngine;
using AlleTro.Timer;

public class FollowPlayerBehaviour : MonoBehaviour
{
    [SerializeField]
    private float copyMovementDelay;
    private MovementController movementController;
    private TimerManager timerManager;
    private Controller player;

    public void OnStart()
    {
        movementController = GetComponent<MovementController>();
        timerManager = TimerManager.Instance;
        player = GameController.Instance.GetPlayerController();
    }

    private void OnDisable()
    {
        timerManager.RemoveAllTimersFrom(this);
    }

    private void Update()
    {
        if (shouldChangeToPlayersLane())
        {
            startFollowingPlayer();
        }
    }

    private void startFollowingPlayer()
    {
        if (copyMovementDelay > 0.0f)
        {
            // Update checks every frame, so more delayed calls can queue during the delay; each
            // one checks again before moving.
            timerManager.AddTimer(copyMovementDelay, new TimeOutEventHandler(FollowPlayer), this, false);
        }
        else
        {
            FollowPlayer();
        }
    }

    private void FollowPlayer()
    {
        if (shouldChangeToPlayersLane())
        {
            movementController.MoveTo(player.GetPositionStand());
        }
    }

    private bool shouldChangeToPlayersLane()
    {
        return Mathf.Abs(movementController.CurrentLane.CentralLanePosition - player.transform.position.x) > 0.25;
    }
}
