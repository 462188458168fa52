/*
 * Builds an obstacle that waits for play to start, picks a random speed and slides along its own
 * forward axis each frame. It stops when it runs into another obstacle, a non-kinematic player or
 * random enemy, or a controller that picks it up, or when play ends. Enable registers it with
 * PatternSystem and starts the waiting coroutine, and Disable unregisters it. The movingItem flag
 * is shared by the trigger, Update and reset paths.
 */
using UnityEngine;
using System.Collections;

public class MovingObstacle : ObstacleType
{
	private bool movingItem = false;
	/// <summary>
	/// A positive speedMove gives a value in [1.5, speedMove] and a negative one gives [speedMove,
	/// -1.5]. A zero speedMove leaves the previous value.
	/// </summary>
	private float randSpeed;
	
	void Start(){
		base.Start();
		SetItemType();
	}
	
	protected override void SetItemType(){
		itemType = Item.TypeItem.Moving_Obstacle;
	}
	
	void OnTriggerEnter(Collider collider){
		// Collisions matter only while the item is both active and moving.
		if(itemActive && movingItem){
			if(collider.CompareTag("Item")){
				Item.TypeItem itemInCollider = collider.transform.GetComponent<Item>().itemType;
				if(itemInCollider == Item.TypeItem.Obstacle || itemInCollider == Item.TypeItem.Obstacle_Barricade
					|| itemInCollider == Item.TypeItem.Moving_Obstacle || itemInCollider == Item.TypeItem.Cross_Moving_Obstacle  
					|| itemInCollider == Item.TypeItem.Vertical_Obstacle || itemInCollider == Item.TypeItem.TunnelWall){
					ResetMovingItem();
				}
				else if(itemInCollider == Item.TypeItem.Throw && Time.time-throwTime > 1.0f){
			    	collider.transform.GetComponent<Throw>().ThrowItem((collider.transform.position-this.transform.position).normalized);
		  		}
			}
			else if(collider.transform.parent != null && collider.transform.parent.tag == "Item"){
				Item.TypeItem itemInCollider = collider.transform.parent.GetComponent<Item>().itemType;
				if(itemInCollider == Item.TypeItem.Obstacle || itemInCollider == Item.TypeItem.Obstacle_Barricade
					|| itemInCollider == Item.TypeItem.Moving_Obstacle || itemInCollider == Item.TypeItem.Cross_Moving_Obstacle 
					|| itemInCollider == Item.TypeItem.Vertical_Obstacle || itemInCollider == Item.TypeItem.TunnelWall){
					ResetMovingItem();
				}
			}
			else if(collider.tag == "Player" || (collider.tag == "Enemy" && collider.GetComponent<ControllerEnemyRandom>() != null)){
				if(!collider.GetComponent<Rigidbody>().isKinematic){
					ResetMovingItem();
				}
			}
		}
	}
	
	public override void Enable(){
		base.Enable();
		PatternSystem.instance.AddActiveObstacle(gameObject);
		StartCoroutine(UseMovingItem());
	}
	
	public override void ItemGet(Controller controller){
		base.ItemGet(controller);
		// The exact-type checks with GetType mean that subclasses of these controllers do not
		// match. A random enemy stops the obstacle only when enemyRVulnerable holds for it against
		// the player.
		if(controller.GetType() == typeof(Controller)){
			ResetMovingItem();	
		}
		else if(controller.GetType() == typeof(ControllerEnemyFollow)){
			ResetMovingItem();	
		}
		else if(controller.GetType() == typeof(ControllerEnemyRandom) && enemyRVulnerable((ControllerEnemyRandom)controller, GameController.Instance.GetPlayerController())){
			ResetMovingItem();	
		}
	}
	
	private void Update(){
		ThrowingClon();
		MovingItem();
		UpdateLights();
	}
	
	public IEnumerator UseMovingItem(){
		// Blocks until play begins. While time is frozen it waits on fixed updates instead of
		// frames.
		while(!GameAttribute.gameAttribute.isPlaying){
			if(Time.timeScale == 0){
				yield return new WaitForFixedUpdate();
			}
			else{
				yield return 0;
			}
		}
		
		if(speedMove > 0){
			randSpeed = Random.Range(1.5f, speedMove);
		}
		else if(speedMove < 0){
			randSpeed = Random.Range(speedMove, -1.5f);
		}
		StartAnimation();
		GetComponent<AudioSource>().enabled = true;
		itemActive = true;
		movingItem = true;
	}
	
	private void MovingItem(){
		if(itemActive && movingItem){
			// Pausing only stops the animation and keeps movingItem set, so movement resumes once
			// the pause ends.
			if(!GameAttribute.gameAttribute.isPlaying){
				ResetMovingItem();	
			}
			else if(GameAttribute.gameAttribute.pause){
				StopAnimation();
			}
			else{
				StartAnimation();
				// Translate works in local space, so the obstacle moves along its own forward axis
				// at randSpeed units per second.
				Vector3 translate = Vector3.forward * randSpeed * Time.deltaTime;
				transform.Translate(translate);
			}
		}
		else if(movingItem){
			ResetMovingItem();	
		}
	}
	
	private void ResetMovingItem(){
		movingItem = false;
		StopAnimation();
		GetComponent<AudioSource>().enabled = false;
	}
	
	public override void Disable(){
		base.Disable();
		if(movingItem){
			ResetMovingItem();
		}
		PatternSystem.instance.RemoveActiveObstacle(gameObject);
	}
}
