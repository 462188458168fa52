/*
 * Decides when a boss appears and tracks the level reached. While the player runs outside the
 * tutorial and no boss is on scene, Update accumulates time. Once the relevant minimum wait has
 * passed, it rolls bossAppearanceProbability every frame. A success starts a coroutine that waits
 * for PatternSystem to finish a complex pattern, stops item spawning and activates a
 * pre-instantiated boss chosen at random, using the next appearance count as difficulty. Defeat,
 * save-me, game end and play all pass through resetSelectedBoss, which parks the boss below the
 * scene, clears the selection and allows item spawning again.
 */
using UnityEngine;
using AlleTro;
using AlleTro.Timer;
using System.Collections;

public class BossManager : MonoBehaviour 
{
    #region PROPERTIES

    private static BossManager instance;
    public static BossManager Instance
    {
        get { return instance; }
    }

    /// <summary>
    /// A percent chance per frame once the wait has passed; for example, 5 gives about a 5% chance
    /// each frame.
    /// </summary>
    [Range(0.0f, 100.0f)]
    [SerializeField]
    private float bossAppearanceProbability;
    public BossBehaviour SelectedBoss
    {
        get { return selectedBoss; }
    }
    [SerializeField]
    private float minimunTimeUntilFirstTimeBossAppears;
    [SerializeField]
    private float minimunTimeBetweenBossAppearances;
    [SerializeField]
    private BossBehaviour[] bossPrefabs;
    /// <summary>
    /// Chooses which minimum wait applies.
    /// </summary>
    private bool hasFirstBossAppeared;
    /// <summary>
    /// Covers the wait inside the coroutine, so Update does not start a second coroutine.
    /// </summary>
    private bool showingBoss;
    private float timeSinceLastBossAppearance;
    private BossBehaviour selectedBoss;
    private BossBehaviour[] bossInstances;
    /// <summary>
    /// Serves as both boss difficulty and level number.
    /// </summary>
    private int bossAppearances;
    private string levelReachedLastGame;
    private GameController gameController;
    #endregion

    #region UNITY_MESSAGES

    private void Awake()
    {
        instance = this;
    }

    void Start()
    {
        timeSinceLastBossAppearance = 0.0f;
        bossAppearances = 0;
        hasFirstBossAppeared = false;
        showingBoss = false;
        levelReachedLastGame = string.Empty;
        gameController = GameController.instace;
        gameController.OnPlayerUsedSaveMe += this.OnPlayerUsedSaveMe;
        gameController.OnGameFinished += this.OnGameFinished;
        gameController.OnPlay += this.OnPlay;
        
        selectedBoss = null;

        initBosses();
    }

    void Update()
    {
        if (gameController.PlayerIsRunning() && !GameData.LoadTutorial())
        {
            // Neither the clock nor the roll runs while a boss is pending or active.
            if (!BossIsOnScene)
            {
                timeSinceLastBossAppearance += Time.deltaTime;

                if (bossShouldAppear())
                {
                    StartCoroutine(showRandomBossWhenPatternSystemIsReady());
                }
            }
        }
    }

    #endregion


    #region METHODS

    public bool BossIsOnScene
    {
        get 
        {
            // True from the start of the coroutine until disableBoss clears both values.
            return selectedBoss != null || showingBoss;
        }
    }

    public bool BossHasAppeared
    {
        get
        {
            return selectedBoss != null;
        }
    }

    public void OnGameFinished()
    {
        // Keeps only the first level per game, because a second finish event would read the count
        // after ResetAll zeroed it; OnPlay clears it.
        if (levelReachedLastGame == string.Empty)
        {
            levelReachedLastGame = gameLevelAsString;
        }
        ResetAll();
    }

    public void OnPlay()
    {
        levelReachedLastGame = string.Empty;
        ResetAll();
    }

    public void ResetAll()
    {
        TimerManager.Instance.RemoveAllTimersFrom(this);
        bossAppearances = 0;
        SoundManager.Instance.ChangeMusicTo("MainMusic", 1.0f);
        // Lets the boss remove its own timers and handlers before it is parked.
        if (selectedBoss != null) selectedBoss.AbortBehaviour();
        resetSelectedBoss();
        timeSinceLastBossAppearance = 0.0f;
    }

    IEnumerator showRandomBossWhenPatternSystemIsReady()
    {
        showingBoss = true;
        // Waits one frame per check.
        while (PatternSystem.instance.IsMakingComplexPattern) { yield return 0; }

        // The tutorial is checked again after waiting; if it is now on, the pending flag is
        // dropped.
        if ((!GameData.LoadTutorial()))
        {
            PatternSystem.instance.ShouldInstantiateItems = false;
            showRandomBoss();
            Bridge.logEventGoogleAnalytics("Game",
                                               "Level" + bossAppearances, 
                                               "End" + (GameData.IsFirstTimeUse() ? "_ftue" : string.Empty),
                                               null);
        }
        else 
        {
            showingBoss = false;
        }
    }

    private void initBosses()
    {
        bossInstances = new BossBehaviour[bossPrefabs.Length];

        for (int i = 0; i < bossPrefabs.Length; i++)
        {
            bossInstances[i] = Instantiate(bossPrefabs[i].gameObject).GetComponent<BossBehaviour>();
            // Instances wait 10 units below the origin, the same spot disableBoss uses.
            bossInstances[i].transform.position = new Vector3(0.0f, -10.0f, 0.0f);
            bossInstances[i].OnStart();
        }
    }

    private void showRandomBoss()
    {
        // The integer Random.Range excludes its maximum, so each index from 0 to Length - 1 can be
        // drawn.
        selectedBoss = bossInstances[UnityEngine.Random.Range(0, bossPrefabs.Length)];
        selectedBoss.OnBossDefeated += onBossDefeated;
        // Pre-increment makes the first appearance difficulty 1.
        selectedBoss.Activate(++bossAppearances);

        if (!hasFirstBossAppeared)
        {
            hasFirstBossAppeared = true;
        }
    }

    private void onBossDefeated()
    {
        // Logs the start of the next level; for example, after the second boss this is Level3.
        Bridge.logEventGoogleAnalytics("Game",
                                               "Level" + (bossAppearances + 1),
                                               "Start" + (GameData.IsFirstTimeUse() ? "_ftue" : string.Empty),
                                               null);
        resetSelectedBoss();
    }

    private bool bossShouldAppear()
    {
        return hasPassedEnoughTimeToBossAppearance() && UnityEngine.Random.Range(0.0f, 100.0f) < bossAppearanceProbability;
    }

    private bool hasPassedEnoughTimeToBossAppearance()
    {
        // For example, with minimums of 60 and 45, the first boss needs 60 s of running and later
        // bosses need 45 s after each reset.
        return timeSinceLastBossAppearance >= (hasFirstBossAppeared ? minimunTimeBetweenBossAppearances : minimunTimeUntilFirstTimeBossAppears);
    }

    private void resetSelectedBoss()
    {
        if (selectedBoss != null)
        {
            disableBoss(selectedBoss);
            // The clock restarts only when a boss was selected.
            timeSinceLastBossAppearance = 0.0f;
        }

        // Item spawning is allowed again even when no boss was selected.
        PatternSystem.instance.ShouldInstantiateItems = true;
    }

    private void disableBoss(BossBehaviour boss)
    {
        boss.transform.position = new Vector3(0.0f, -10.0f, 0.0f);
        selectedBoss.OnBossDefeated -= onBossDefeated;
        selectedBoss = null;
        showingBoss = false;
    }

    #endregion
    #region ANALYTICS

    public int GameLevel
    { get { return BossIsOnScene ? bossAppearances : bossAppearances + 1; } }

    private string gameLevelAsString
    {
        // For example, Boss2 while the second boss is shown and Level3 afterwards.
        get { return (BossIsOnScene ? "Boss" : "Level") + GameLevel.ToString(); }
    }

    public string LevelReachedLastGame
    { get { return levelReachedLastGame; } }

    #endregion
    #region EVENTS

    public void OnPlayerUsedSaveMe()
    {
        // Cancels the boss and shows a random one again after 3 s. The count drops first so that
        // the pre-increment gives the same difficulty again. Item spawning, re-enabled by
        // resetSelectedBoss, is turned off again until then.
        if (BossHasAppeared)
        {
            if (SoundManager.Instance != null) SoundManager.Instance.ChangeMusicTo("MainMusic", 1.0f);
            selectedBoss.AbortBehaviour();
            resetSelectedBoss();
            bossAppearances--;
            if (PatternSystem.Instance != null) PatternSystem.Instance.ShouldInstantiateItems = false;
            if (TimerManager.Instance != null) TimerManager.Instance.AddTimer(3.0f, new TimeOutEventHandler(showRandomBoss), this, false);
        }
    }
    #endregion

    #region DEBUG

    public float BossAppearanceProbability
    {
        set { bossAppearanceProbability = value; }
    }

    #endregion
}
