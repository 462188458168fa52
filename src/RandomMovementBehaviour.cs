/*
 * Moves this object to random lanes at random intervals between the minimum and maximum times. A
 * timer reschedules itself; InitBehaviour starts it, and StopBehaviour or enabling cancels it. In
 * the player's lane a move happens only with probability changeLaneProbabilityOnPlayersLane; in
 * other lanes every tick moves.
 */
using UnityEngine;
using AlleTro;
using AlleTro.Timer;

public class RandomMovementBehaviour : MonoBehaviour
{
    [SerializeField]
    private float minimunTimeBetweenLaneChanges;
    [SerializeField]
    private float maximunTimeBetweenLaneChanges;
    [SerializeField]
    [Range(0.0f, 1.0f)]
    private float changeLaneProbabilityOnPlayersLane;
    private MovementController movementController;

    #region UNITY_MESSAGES

    private void Start()
    {
        movementController = GetComponent<MovementController>();
    }

    private void OnEnable()
    {
        TimerManager.Instance.RemoveAllTimersFrom(this);
    }
    #endregion

    #region METHODS

    public void InitBehaviour()
    {
        TimerManager.Instance.RemoveAllTimersFrom(this);
        // Clearing first stops repeated calls from running parallel chains.
        TimerManager.Instance.AddTimer(UnityEngine.Random.Range(minimunTimeBetweenLaneChanges, maximunTimeBetweenLaneChanges), new TimeOutEventHandler(changeLane), this, false);
    }

    public void StopBehaviour()
    {
        TimerManager.Instance.RemoveAllTimersFrom(this);
    }

    private void changeLane()
    {
        if (canChangeLane())
        {
            movementController.MoveTo(newTargetLane());
        }
        // The next tick is scheduled whether or not a move happened.
        TimerManager.Instance.AddTimer(UnityEngine.Random.Range(minimunTimeBetweenLaneChanges, maximunTimeBetweenLaneChanges), new TimeOutEventHandler(changeLane), this, false);
    }

    private LanePosition newTargetLane()
    {
        LanePosition result;

        do
        {
            // Draws again until the lane differs from the current one, so at least two lanes must
            // exist for the loop to end.
            result = LanePosition.Lanes[UnityEngine.Random.Range(0, LanePosition.Lanes.Length)];
        }
        while (result == movementController.CurrentLane);

        return result;
    }

    private bool canChangeLane()
    {
        if (!isOnPlayersLane()) { return true; }

        // For example, 0.25 moves on about a quarter of the ticks spent in the player's lane.
        return UnityEngine.Random.value <= changeLaneProbabilityOnPlayersLane;
    }

    private bool isOnPlayersLane()
    {
        return Mathf.Abs(movementController.CurrentLane.CentralLanePosition - GameController.Instance.GetPlayerController().transform.position.x) < 0.3;
    }

    #endregion
}
