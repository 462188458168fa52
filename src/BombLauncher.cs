/*
 * Runs a repeating cycle of arming and dropping bombs taken from the Pull component on the same
 * object. StartBehaviour resets the animators and calls prepareBomb, which places a bomb at
 * launchPosition, fires the armed trigger and, 0.4 s later, calls OnBombArmed. A launch needs both
 * a launch order and an armed bomb, and the downward raycast must hit nothing in avoidObjects.
 * Whichever of OrderBombLaunching or OnBombArmed arrives second performs the launch; the other
 * only records its flag. StopBehaviour clears both flags and all timers, then hides the held bomb
 * 0.4 s later.
 */
using UnityEngine;
using AlleTro.Timer;

[RequireComponent(typeof(Pull))]
public abstract class BombLauncher : MonoBehaviour 
{

    #region PROPERTIES

    [SerializeField]
    protected Transform launchPosition;
    [SerializeField]
    protected Animator[] bombAnimations;
    [SerializeField]
    private LayerMask avoidObjects;

    protected Pull bombsPull;
    /// <summary>
    /// The bomb now parented to launchPosition; null between a launch and the next prepareBomb, and
    /// after disableBomb.
    /// </summary>
    protected GameObject bomb;
    /// <summary>
    /// bombArmed is set when the arming delay ends with no order pending. bombLaunchingOrdered is
    /// set when an order arrives before arming ends or while something is below.
    /// </summary>
    protected bool bombArmed;
    protected bool bombLaunchingOrdered;
    #endregion


    #region METHODS

    private void Start()
    {
        bombsPull = GetComponent<Pull>();
    }

    private void OnDisable()
    {
        // Cancels pending timers so no scheduled step runs on the inactive launcher.
        StopBehaviour();
    }

    public void OrderBombLaunching()
    {
        // If something is below, the order is kept and bombArmed stays true, so a later call can
        // retry the launch.
        if (bombArmed && !IsItemBelow())
        {
            launchBomb();
            bombArmed = false;
        }
        else 
        {
            bombLaunchingOrdered = true;
        } 
    }
        
    protected virtual void launchBomb()
    {
        if(bomb == null) { return; }

        bomb.transform.parent = null;
        // triggerAnimation reads bomb, so it must run before bomb is cleared.
        triggerAnimation("OnBombLaunched");
        bomb = null;

        // Timers are registered with this as owner, so RemoveAllTimersFrom(this) cancels the
        // chain; each launch schedules the next arming.
        TimerManager.Instance.AddTimer(0.4f, new TimeOutEventHandler(prepareBomb), this, false); 
    }

    protected virtual void prepareBomb()
    {
        // A new bomb is fetched only when none is held, so a held bomb is reused.
        if(bomb == null) 
        {  
            setBombAtLaunchPosition();
        }
             
        triggerAnimation("OnBombArmed");
        TimerManager.Instance.AddTimer(0.4f, new TimeOutEventHandler(OnBombArmed), this, false);
    }

    public void StartBehaviour()
    {
        // Clearing first stops an earlier prepareBomb or disableBomb from firing after the
        // restart.
        TimerManager.Instance.RemoveAllTimersFrom(this);
        triggerAnimationOnLauncher("Reset");
        resetAnimation();
        prepareBomb();       
    }

    public void StopBehaviour()
    {
        bombArmed = false;
        bombLaunchingOrdered = false;
        triggerAnimationOnLauncher("OnBombLaunched");
        TimerManager.Instance.RemoveAllTimersFrom(this);
        // Added after the removal so it is not cancelled with the other timers.
        TimerManager.Instance.AddTimer(0.4f, new TimeOutEventHandler(disableBomb), this, false);
    }

    protected virtual void OnBombArmed()
    {
        // A pending order is served as soon as arming completes with nothing below; otherwise the
        // bomb stays armed and waits for the next order.
        if (bombLaunchingOrdered && !IsItemBelow())
        {
            launchBomb();
            bombLaunchingOrdered = false;
        }
        else 
        {
            bombArmed = true;
        }
    }

    protected void disableBomb()
    {
        if(bomb != null) 
        { 
            bomb.SetActive(false); 
            bomb = null;
        }
    }

    protected void setBombAtLaunchPosition()
    {
        // The animator speed is restored to 1, and parenting to launchPosition makes the bomb
        // follow the launcher until launchBomb detaches it.
        bomb = bombsPull.GetAvailableObject();
        Animator bombAnimator = bomb.GetComponentInChildren<Animator>();
        if (bombAnimator != null) { bombAnimator.speed = 1.0f; }
        bomb.transform.position = launchPosition.position;
        bomb.transform.rotation = launchPosition.rotation;
        bomb.transform.parent = launchPosition;
        bomb.SetActive(true);
    }

    protected virtual void triggerAnimation(string trigger)
    {
        // Needs a non-null bomb; both callers run it while a bomb is held.
        Animator bombAnimator = bomb.GetComponentInChildren<Animator>();

        if (bombAnimator != null)
        {
            bombAnimator.SetTrigger(trigger);
        }

        triggerAnimationOnLauncher(trigger);
    }

	protected void triggerAnimationOnLauncher(string trigger)
    {
        for (int i = 0; i < bombAnimations.Length; i++)
        {
            bombAnimations[i].SetTrigger(trigger);
        }
    }

    protected void resetAnimation()
    {
        for (int i = 0; i < bombAnimations.Length; i++)
        {
            bombAnimations[i].ResetTrigger("OnBombLaunched");
            bombAnimations[i].ResetTrigger("OnBombArmed");
            bombAnimations[i].ResetTrigger("Reset");
        }
    }

    public bool IsItemBelow()
    {
        // Casts 10 units straight down from the launcher; a hit on any avoidObjects layer blocks
        // launching.
        Ray ray = new Ray(transform.position, Vector3.down);
        RaycastHit hit;

        return Physics.Raycast(ray, out hit, 10f, avoidObjects);
    }

    #endregion
}
