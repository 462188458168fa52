/*
 * Drives a boss that approaches the player at half speed until EnemyPerception reports the minimum
 * distance. It then moves between lanes and orders bombs until a duration taken from the
 * difficulty curve ends, and then flees. activateBoss puts it in the middle lane at initialHeight,
 * initialDistanceToPlayer along z from the player, and subscribes StartBehaviour and
 * playBossEntrance to perception events. StartBehaviour starts lane changes, the BombLauncher
 * cycle and two timers: the duration and the recurring launchBomb. After fleeing, the boss drops a
 * reward and raises the defeated event when perception reports the maximum distance.
 * behaviourFinished is the shared teardown.
 */
using UnityEngine;
using AlleTro.Timer;

[RequireComponent(typeof(MovementController))]
[RequireComponent(typeof(BombLauncher))]
[RequireComponent(typeof(EnemyPerception))]
public class BomberBossBehaviour : BossBehaviour
{
    /// <summary>
    /// Both curves are sampled at the level given to Activate; for example, level 2 reads each
    /// curve at x = 2.
    /// </summary>
    [SerializeField]
    protected AnimationCurve bossDurationOverDifficultyLevel;
    [SerializeField]
    protected AnimationCurve timeBetweenBombLaunchesOverDifficultyLevel;
    [SerializeField]
    protected float copyMovementDelay;
    [SerializeField]
    protected GameObject rewardPrefab;
    [SerializeField]
    protected GameObject[] fleeFromPlayerParticles;

    protected RandomMovementBehaviour randomMovementBehaviour;
    protected MovementController movementController;
    protected EnemyPerception perception;
    protected BombLauncher bombLauncher;
    protected TimerManager timerManager;
    protected Controller player;

    protected bool shouldLaunchBomb;
    protected bool bossDefeated;
    protected bool bombArmed;
    /// <summary>
    /// Cleared in activateBoss and set only when StartBehaviour completes.
    /// </summary>
    protected bool bossStarted;

    public bool BossStarted 
    {
        get { return bossStarted; }
    }

    public override void OnStart()
    {
        // Called once by BossManager right after it instantiates the boss, before any activation.
        randomMovementBehaviour = GetComponent<RandomMovementBehaviour>();
        movementController = GetComponent<MovementController>();
        timerManager = TimerManager.Instance;
        bombLauncher = GetComponent<BombLauncher>();
        perception = GetComponent<EnemyPerception>();
    }

    #region UNITY_MESSAGES

    private void OnDisable()
    {
        behaviourFinished();
    }

    #endregion

    protected override void activateBoss()
    {
        // Clears leftovers from an earlier appearance before subscribing again, so handlers are
        // not added twice.
        behaviourFinished();
        perception.StopBehaviour();
        bossDefeated = false;
        bossStarted = false;

        for (int i = 0; i < fleeFromPlayerParticles.Length; i++)
        {
            fleeFromPlayerParticles[i].SetActive(false);
        }

        player = GameController.Instance.GetPlayerController();
        // For example, a player at z 100 with initialDistanceToPlayer 30 puts the boss at z 130.
        this.transform.position = new Vector3(GameController.Instance.GetMiddleLaneX(), 
                                              initialHeight, 
                                              player.transform.position.z + initialDistanceToPlayer);

        initMovementController();
        initPerception();
    }

    protected override void updateAction()
    { }

    protected void launchBomb()
    {
        // The chain ends once bossDefeated is set; behaviourFinished also cancels any pending
        // call.
        if (!bossDefeated)
        {
            // While blocked, the order is skipped but the next attempt is still scheduled.
            if (!bombLauncher.IsItemBelow())
            {
                bombLauncher.OrderBombLaunching();
            }
            timerManager.AddTimer(timeBetweenBombLaunchesOverDifficultyLevel.Evaluate(difficulty),
                                  new TimeOutEventHandler(launchBomb), 
                                  this, 
                                  false
            );
        }
    }

    public void OnBossMaximunTimeReached()
    {
        // Setting bossDefeated halts launchBomb. behaviourFinished clears timers and handlers.
        bossDefeated = true;
        stopBehaviour();
        behaviourFinished();
        SoundManager.Instance.ChangeMusicTo("MainMusic", 1.0f);
        FleeFromPlayer();
        // Subscribed after behaviourFinished, because that method removes this same handler.
        perception.OnEnemyReachedMaximunDistanceToPlayer += BossDefeated;
    }

    public void StartBehaviour()
    { 
        startBehaviour();
        randomMovementBehaviour.InitBehaviour();
        movementController.SpeedMultiplier = 1.0f;
        // Unsubscribing stops repeated minimum-distance reports from restarting the boss.
        perception.OnEnemyReachedMinimunDistanceToPlayer -= StartBehaviour;
        bombLauncher.StartBehaviour();
        // Both timers are owned by this, so behaviourFinished cancels them.
        timerManager.AddTimer(bossDurationOverDifficultyLevel.Evaluate(difficulty), 
                              new TimeOutEventHandler(OnBossMaximunTimeReached),
                              this,
                              false
        );

        timerManager.AddTimer(timeBetweenBombLaunchesOverDifficultyLevel.Evaluate(difficulty),
                              new TimeOutEventHandler(launchBomb),
                              this,
                              false
        );
        bossStarted = true;
    }

    public void BossDefeated()
    {
        // Unsubscribes itself first, so the event is raised once per flight.
        perception.OnEnemyReachedMaximunDistanceToPlayer -= BossDefeated;
        perception.StopBehaviour();
        RaiseBossDefeatedEvent();
    }

    protected void FleeFromPlayer()
    {
        for (int i = 0; i < fleeFromPlayerParticles.Length; i++)
        {
            fleeFromPlayerParticles[i].SetActive(true);
        }

        SoundManager.Instance.Play("FleeFromPlayer"); 
        // The reward appears 1.5 s after fleeing begins, while the boss runs at double the normal
        // speed.
        timerManager.AddTimer(1.5f, new TimeOutEventHandler(setReward), this, false);
        movementController.SpeedMultiplier = 2.0f;
    }

    protected virtual void setReward()
    {
        Instantiate(rewardPrefab, transform.position, transform.localRotation);
    }

    protected void initMovementController()
    {
        movementController.IsRunning = true;
        // Half speed during the approach; StartBehaviour restores 1.0 and FleeFromPlayer raises it
        // to 2.0.
        movementController.SpeedMultiplier = 0.5f;
    }

    protected void initPerception()
    {
        perception.OnEnemyReachedMinimunDistanceToPlayer += StartBehaviour;
        perception.StartBehaviour();
        // The range runs from the minimum distance to 5 units beyond it and only drives the music
        // change.
        perception.setCustomRange(perception.MinimunDistanceToPlayer, perception.MinimunDistanceToPlayer + 5.0f);
        perception.OnEnemyIsInCustomRange += playBossEntrance;
    }

    protected void playBossEntrance()
    {
        SoundManager.Instance.ChangeMusicTo("BossMusic", 1.0f);
        perception.removeCustomRange();
        // Removes its range and handler after the first call, so the music switches once.
        perception.OnEnemyIsInCustomRange -= playBossEntrance;
    }

    /// <summary>
    /// Shared cleanup for every exit path; it removes the timers, the start, entrance and defeat
    /// handlers, lane changes and bomb launching.
    /// </summary>
    protected void behaviourFinished()
    {
        TimerManager.Instance.RemoveAllTimersFrom(this);
        perception.OnEnemyReachedMaximunDistanceToPlayer -= BossDefeated;
        perception.OnEnemyReachedMinimunDistanceToPlayer -= StartBehaviour;
        perception.OnEnemyIsInCustomRange -= playBossEntrance;
        randomMovementBehaviour.StopBehaviour();
        bombLauncher.StopBehaviour();
    }

    /// <summary>
    /// These exits also stop perception, which behaviourFinished leaves running; the timeout path
    /// needs perception to detect the maximum distance.
    /// </summary>
    protected override void OnPlayerDead()
    {
        behaviourFinished();
        perception.StopBehaviour();
    }

    protected override void OnPlayerUsedSaveMe()
    {
        behaviourFinished();
        perception.StopBehaviour();
    }

    protected override void abortBehaviour()
    {
        behaviourFinished();
        perception.StopBehaviour();
    }
}
