/*
 * Builds an item that gets knocked away when a controller touches it, at most once per second
 * since throwTime. The hit sound plays when the player threw it or when it lies within audible
 * distance of the player.
 */
using UnityEngine;

public class Throw : ObstacleType
{
	void Start(){
		base.Start();
		SetItemType();
	}
	
	protected override void SetItemType(){
		itemType = Item.TypeItem.Throw;
	}
	
	public override void ItemGet(Controller controller){
		if(Time.time-throwTime > 1.0f){
			ThrowItem(GetHitDir(controller), controller);
		}
	}
	
	public void ThrowItem(Vector3 hitDirection, Controller controller = null) {
		MoveItem(hitDirection, controller);
		if((controller!= null && controller.GetType() == typeof(Controller)) 
			|| (transform.position-GameController.Instance.GetPlayerController().transform.position).magnitude < SoundManager.Instance.MaxAudibleEnemyDistance){
			SoundManager.Instance.Play("HitThrowObj");
		}
	}
	
	private void MoveItem(Vector3 hitDir, Controller controller){
		float HitDirX = hitDir.x;
		// A zero sideways component is replaced by ±0.1 on a random side, so the item always
		// drifts sideways.
		if(HitDirX == 0){
			if(Random.Range(0,2) == 0){
				HitDirX = 0.1f;
			}
			else{
				HitDirX = -0.1f;
			}
		}
		// With no controller, or a random enemy reaching the player, the throw uses a steeper arc
		// (y 2) and the longer timing value of 30. Other throws use a lower arc (y 0.85) with 5.
		if(controller == null 
			|| (controller.GetType() == typeof(ControllerEnemyRandom) && ((ControllerEnemyRandom)controller).IsReachingPlayer())){
			ThrowClon(this, new Vector3(HitDirX, 2, 1).normalized, 8, -10, 30.0f, true);	
		}
		else{
			ThrowClon(this, new Vector3(HitDirX, 0.85f, 1).normalized, 10, -10, 5.0f, false);	
		}
	}
}
