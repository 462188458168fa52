/*
 * BombLauncher variant in which Update moves a launched bomb straight down at fallingSpeed plus
 * the game speed. When the bomb reaches 0.7 it is set to height 0 and plays its child Animation.
 * Triggers go only to the launcher animators, and triggerAnimation here drives the falling bomb's
 * Animation instead of the held bomb.
 */
using UnityEngine;
using AlleTro.Timer;

public class VerticalBombLauncher : BombLauncher
{
    [SerializeField]
    private float fallingSpeed = 1.0f;
    private Transform bombFalling;
    private bool isBombFalling;

    private void Update()
    {
        if (isBombFalling)
        {
            // Snaps to the ground once at or below 0.7; for example, a bomb at 0.65 is set to 0.
            if (bombFalling.position.y <= 0.7f)
            {
                bombFalling.position = new Vector3(bombFalling.position.x, 0, bombFalling.position.z);
                triggerAnimation("OnBombLaunched");
                isBombFalling = false;
            }
            else
            {
                Vector3 movementVector = Vector3.down * (fallingSpeed + GameAttribute.gameAttribute.speed) *
                            Time.deltaTime;
                bombFalling.Translate(movementVector);
            }
        }
    }

    protected override void launchBomb()
    {
        if (bomb == null) { return; }

        triggerAnimationOnLauncher("OnBombLaunched");
        bomb.transform.parent = null;
        isBombFalling = true;
        // Tracked separately because bomb is cleared for the next prepareBomb.
        bombFalling = bomb.transform;
        bombFalling.transform.rotation = Quaternion.identity;
        bomb = null;

        TimerManager.Instance.AddTimer(
            0.4f,
            new TimeOutEventHandler(prepareBomb),
            this,
            false
        );
    }

    protected override void prepareBomb()
    {
        if (bomb == null)
        {
            setBombAtLaunchPosition();
        }

        // triggerAnimation replays the last falling bomb's Animation, if one exists, while the
        // launcher animators get the armed trigger directly.
        triggerAnimation("OnBombArmed");
        triggerAnimationOnLauncher("OnBombArmed");
        TimerManager.Instance.AddTimer(
            0.4f,
            new TimeOutEventHandler(OnBombArmed),
            this,
            false
        );
    }

    protected override void triggerAnimation(string trigger)
    {
        if (bombFalling != null)
        {
            Animation bombAnimator = bombFalling.GetComponentInChildren<Animation>();

            if (bombAnimator != null)
            {
                bombAnimator.Play();
            }
        }
    }
}
