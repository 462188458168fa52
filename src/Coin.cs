/*
 * Coin pickup with two interchangeable models. Start picks the model from the current coin
 * multiplier and subscribes to events that switch it when a multiplier starts, ends, or play
 * begins; OnDestroy removes those handlers. When the player collects it, it plays a sound, adds
 * the coin value and hides; other controllers only hide coins near the player. UseAbsorb pulls the
 * coin toward a controller each frame until it is inside that controller's bounds, then collects
 * or hides it and parks it off-scene.
 */
using UnityEngine;
using System.Collections;

public class Coin : CollectableType {

	[SerializeField]
	private int value;

    [SerializeField]
    private GameObject standardCoin;

    [SerializeField]
    private GameObject multiplierCoin;

    private void Start(){

		base.Start ();
		
		SetItemType ();

        if (GameController.Instance.coinMultiplyValue > 1)
            ChangeIconModelToMultiplier();
        else
            ChangeIconModelToStandard();

        CoinMultiplier.OnCoinMultiplierActive += ChangeIconModelToMultiplier;
        Controller.OnCoinMultiplierFinish += ChangeIconModelToStandard;

        GameController.Instance.OnPlay += ChangeIconModelToStandard;

    }

    protected override void SetItemType()
    {

		itemType = Item.TypeItem.Coin;

	}
	public override void ItemGet(Controller controller){

		if (controller.GetType () == typeof(Controller)) {

            // The pitched sound plays only while the player is on a ramp and the bottom of the
            // coin's box is above 0.5.
            if (controller.IsRamp() && GetBoxMin().y > 0.5f)
                CoinSoundManager.Instance.PlayGetCoinApplyingPitch();
			
            else
                CoinSoundManager.Instance.PlayGetCoin();

			HitCoin (controller);
		} else {
            // Controllers of any other type gain nothing; the coin vanishes on their touch only
            // when they are within 50 units of the player.
            if ((((GameController.Instance.GetPlayerController()).transform.position - controller.transform.position).magnitude) < 50)
                HideObj();
        }
	}

    private void HitCoin(Controller controller)
    {
        GameAttribute.Instance.AddCoins(value);

        if (controller.particles != null)
            controller.particles.EnableCoin(transform.position);

        HideObj();
    }

    public IEnumerator UseAbsorb(Controller controller){

		bool isLoop = true;

		useAbsorb = true;

		float speed = 0f;

		// The lerp factor grows by a twentieth of game speed per frame, up to twice game speed.
		// With speed 10 it rises by 0.5 a frame and reaches its cap of 20 after 40 frames.
		float maxSpeed = GameAttribute.gameAttribute.speed * 2;

		while(isLoop){

			//Move coin
			transform.position = Vector3.Lerp(transform.position, controller.transform.position, speed * Time.smoothDeltaTime);

			if(speed < maxSpeed)
				speed += GameAttribute.gameAttribute.speed/20;

			if(controller.GetType() == typeof(Controller) && AbsorbForPlayer(controller)){

				isLoop = false;

                CoinSoundManager.Instance.PlayGetCoin();

				HitCoin(controller);

			} else if(controller.GetType() == typeof(ControllerEnemyRandom) && AbsorbForEnemy(controller)){

				isLoop = false;

				HideObj();

			}

            if (Time.timeScale == 0)
                yield return new WaitForFixedUpdate();
            else
                yield return 0;
                
		}

		ResetAbsorb();

		StopCoroutine ("UseAbsorb");

        if (Time.timeScale == 0)
            yield return new WaitForFixedUpdate();
        else
            yield return 0;

    }

    private bool AbsorbForPlayer(Controller controller)
    {
        return controller.InsideBounds(transform.position);
    }

    private bool AbsorbForEnemy(Controller controller){

		// An enemy absorbs the coin when its position, box center or any box corner falls inside
		// the enemy's bounds, a looser test than the player's position-only check.
		return (controller.InsideBounds (transform.position) || controller.InsideBounds (GetBoxCenter()) || controller.InsideBounds (GetBoxMax()) || controller.InsideBounds (GetBoxMin()));

	}

	public void ResetAbsorb(){

		Disable ();
		transform.position = new Vector3 (-100, -100, -100);
		transform.parent = null;
		useAbsorb = false;

	}

    private void OnDestroy()
    {
        CoinMultiplier.OnCoinMultiplierActive -= ChangeIconModelToMultiplier;
        Controller.OnCoinMultiplierFinish -= ChangeIconModelToStandard;

        if (GameController.Instance != null)
            GameController.Instance.OnPlay -= ChangeIconModelToStandard;
    }   

    private void ChangeIconModelToMultiplier()
    {
        standardCoin.SetActive(false);
        multiplierCoin.SetActive(true);
    }

    private void ChangeIconModelToStandard()
    {
        standardCoin.SetActive(true);
        multiplierCoin.SetActive(false);
    }
}
