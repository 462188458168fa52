/*
 * Builds a coin bag that drops from height 50 once the player comes within 50 units. It eases down
 * over the last few units and lands at y 0. Enable spawns it only when enough race time has passed
 * since the previous bag, and otherwise hides it. Only the player controller collects it, which
 * adds coins, plays effects and hides the object. Disable deactivates the GameObject itself
 * instead of calling the base Disable.
 */
using UnityEngine;
using System.Collections;

public class VerticalCoins : ObstacleType
{	
	[SerializeField]
	private int itemValue;
	
	protected bool verticalMovingItem = false;
	private bool verticalCrashSound = false;
	
	[SerializeField]
	protected int minimumDistanceFromPlayer = 50;
	
	public int Value{
		set{
			// The coin amount is write-only from outside and is set through this property.
			itemValue = value;
		}
	}
	
	void Start(){
		base.Start();
		SetItemType();
	}
	
	protected override void SetItemType(){
		itemType = Item.TypeItem.Vertical_Coins;
	}
	
	protected override void Update(){
		base.Update();
		VerticalMovingItem();
	}
	
	public override void ItemGet(Controller controller){
		if(controller.GetType() == typeof(Controller)){
		
			// The displayed amount is itemValue times the multiplier, which doubles when coinsx2
			// is on. AddCoins receives itemValue.
			int coinMultiplyValue = GameController.Instance.coinMultiplyValue;
			if(GameController.Instance.coinsx2){
				coinMultiplyValue = coinMultiplyValue * 2;
			}
		
			GUIController.Instance.TextAdd("COINS"+'\n'+"+"+(itemValue*coinMultiplyValue), true);
			
			if(controller.particles != null){
				controller.particles.EnableCoinBag(transform.position);
			}
	
			SoundManager.Instance.Stop("CoinsFalling");
			SoundManager.Instance.Play("GetCoinBag");
			GameAttribute.Instance.AddCoins(itemValue);
			
			if(controller.particles != null){
				controller.particles.EnableCoin(transform.position);
			}
			HideObj();
		}
	}
	
	public override void Enable(){
		float iniTime;
		float minTime;
		// Before verticalCoinsIniTime, the test raceTime − 0 > raceTime is always false, so no bag
		// spawns. After that, a bag needs more than verticalCoinsMinTime since the last spawn. For
		// example, raceTime 100, last 80 and min 15 give 20 > 15, so it spawns and the last spawn
		// becomes 100.
		if(GameController.Instance.raceTime >= GameController.Instance.verticalCoinsIniTime){
			iniTime = GameController.Instance.verticalCoinsTime;
			minTime = GameController.Instance.verticalCoinsMinTime;
		}
		else{
			iniTime = 0.0f;
			minTime = GameController.Instance.raceTime;
		}
		if(GameController.Instance.raceTime - iniTime > minTime){
			base.Enable();
			foreach(Transform child in transform){
				if(child.GetComponent<Renderer>() != null){
					child.GetComponent<Renderer>().enabled = true;
				}
			}
			StartCoroutine(UseVerticalMovingItem());
			// Records this spawn time for the next bag's gap check.
			GameController.Instance.verticalCoinsTime = GameController.Instance.raceTime;
		}
		else{
			base.Disable();
			foreach(Transform child in transform){
				if(child.GetComponent<Renderer>() != null){
					child.GetComponent<Renderer>().enabled = false;
				}
			}
		}
	}
	
	public  IEnumerator UseVerticalMovingItem(){
		while(!GameAttribute.gameAttribute.isPlaying){
			if(Time.timeScale == 0){
				yield return new WaitForFixedUpdate();
			}
			else{
				yield return 0;
			}
		}
		
		transform.position = new Vector3(transform.position.x, 50, transform.position.z);
		verticalMovingItem = true;
		// Clears the crash-sound flag so each new fall plays that sound once.
		verticalCrashSound = false;
	}

	public override void Disable(){
		itemActive = false;
		if(verticalMovingItem){
			ResetVerticalMovingItem();
		}
		
		SoundManager.Instance.Stop("CoinsFalling");
		gameObject.SetActive(false);
	}
	
	private void VerticalMovingItem(){
		float distanceFromPlayer = 50.0f;

		if(itemActive && verticalMovingItem){
			if(!GameAttribute.gameAttribute.isPlaying){
				ResetVerticalMovingItem();	
			}
			else{
				// Landing clamps the bag to the ground and ends the fall.
				if(transform.position.y <= 0.0f){
					transform.position = new Vector3(transform.position.x, 0, transform.position.z);
					ResetVerticalMovingItem();					
				}
				else if(transform.position.z-GameController.Instance.GetPlayerController().transform.position.z < distanceFromPlayer){
					// The fall speed is speedMove plus the current game speed, in units per
					// second.
					Vector3 translate = Vector3.down * (speedMove + GameAttribute.gameAttribute.speed)* Time.deltaTime;
					if(transform.position.y <= 15){
						// Below 15 units the particles are placed on the ground and shown. Above
						// that they are hidden.
						for(int i = 0; i < particles.Length; i++){
							particles[i].transform.position = new Vector3(particles[i].transform.position.x, 0, particles[i].transform.position.z);
							particles[i].gameObject.SetActive(true);
						}	
					}
					else{
						for(int i = 0; i < particles.Length; i++){
							particles[i].gameObject.SetActive(false);
						}
					}
					
					if(transform.position.y <= 15){
						SoundManager.Instance.Play("CoinsFalling");
					}
					
					if(itemType == Item.TypeItem.Vertical_Coins){
						float lerpDistance = 5.0f;
						if(transform.position.y <= lerpDistance){
							// In the last 5 units the step blends toward down/10. At y 2.5 the
							// blend factor is (5−2.5)/5 = 0.5.
							translate = Vector3.Lerp(translate, Vector3.down/10.0f, (lerpDistance-transform.position.y)/lerpDistance);
							if(!verticalCrashSound){
								SoundManager.Instance.Play("CoinsFallingCrash");
								verticalCrashSound = true;
							}
						}
					}
					
					transform.Translate(translate);
				}
			}
		}
		else if(verticalMovingItem){
			ResetVerticalMovingItem();	
		}
	}
	
	protected void ResetVerticalMovingItem(){
		verticalMovingItem = false;
	}
}
