/*
 * Base class for bosses that BossManager activates with a difficulty level. Activate stores the
 * level, subscribes to the player death and save-me events, enables the object and calls
 * activateBoss; OnDisable removes those subscriptions. Update calls updateAction only while the
 * player is running. Subclasses report a finished fight through RaiseBossDefeatedEvent, and
 * startBehaviour and stopBehaviour send analytics events tagged with the level.
 */
using UnityEngine;
using AlleTro;
using AlleTro.Timer;

public abstract class BossBehaviour : MonoBehaviour
{
    #region PROPERTIES

    public delegate void BossDefeatedEventHandler();
    public event BossDefeatedEventHandler OnBossDefeated;

    [SerializeField]
    protected float initialDistanceToPlayer;
    [SerializeField]
    protected float initialHeight;
    protected int difficulty;

    #endregion

    #region UNITY_MESSAGES

    public abstract void OnStart();

    private void OnDisable()
    {
        GameController.Instance.GetPlayerController().OnPlayerDead -= OnPlayerDead;
        GameController.Instance.OnPlayerUsedSaveMe -= OnPlayerUsedSaveMe;
    }

    private void Update()
    {
        if (GameController.Instance.PlayerIsRunning())
        {
            updateAction();
        }
    }

    #endregion

    #region METHODS

    protected abstract void activateBoss();
    protected abstract void updateAction();
    protected abstract void OnPlayerDead();
    protected abstract void OnPlayerUsedSaveMe();
    protected abstract void abortBehaviour();

    public void AbortBehaviour()
    {
        abortBehaviour();
    }

    protected void startBehaviour()
    { 
        // The label is "Level" + difficulty + "_Boss", such as Level2_Boss, and the action gains
        // "_ftue" on first-time use.
        AlleTro.Bridge.logEventGoogleAnalytics("Game",
                                               "Level" + difficulty + "_Boss",
                                               "Start" + (GameData.IsFirstTimeUse() ? "_ftue" : string.Empty),
                                               null);
    }

    protected void stopBehaviour()
    {
        AlleTro.Bridge.logEventGoogleAnalytics("Game",
                                               "Level" + difficulty + "_Boss",
                                               "End" + (GameData.IsFirstTimeUse() ? "_ftue" : string.Empty),
                                               null);
    }

    public void Activate(int difficultyLevel)
    {
        difficulty = difficultyLevel;
        // Paired with the removals in OnDisable.
        GameController.Instance.GetPlayerController().OnPlayerDead += OnPlayerDead;
        GameController.Instance.OnPlayerUsedSaveMe += OnPlayerUsedSaveMe;
        gameObject.SetActive(true);
        activateBoss();
    }

    protected void RaiseBossDefeatedEvent()
    {
        // With no subscriber nothing is called.
        if (OnBossDefeated != null)
        {
            OnBossDefeated();
        }
    }

    protected float colliderHeight()
    {
        BoxCollider box = GetComponent<BoxCollider>();
        // Height from the pivot to the top of the box: half the scaled size plus the scaled
        // center. For example, size 2, center 0.5 and scale 3 give 3 + 1.5 = 4.5.
        return (box.size.y * transform.localScale.y) * 0.5f + (box.center.y * transform.localScale.y);
    }

    #endregion
}
