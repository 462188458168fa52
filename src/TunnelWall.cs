/*
 * Builds a tunnel entrance wall, registered with PatternSystem while enabled. It costs a life on a
 * head-on hit, and it always returns false.
 */
using UnityEngine;

public class TunnelWall : ObstacleType
{
	void Start(){
		base.Start();
		SetItemType();
	}
	
	protected override void SetItemType(){
		itemType = Item.TypeItem.TunnelWall;
	}
	
	public override void Enable(){
		base.Enable();
		PatternSystem.instance.AddActiveObstacle(gameObject);	
	}
	
	public override void Disable(){
		base.Disable();
		PatternSystem.instance.RemoveActiveObstacle(gameObject);
	}
	
	protected override  bool HitObstaclePlayer(Controller player){		   
		// A hit counts as head-on when the player's front edge minus 0.5 is still short of the
		// wall's near face, the player is outside the tunnel, and neither sprint nor shield is
		// active.
		if(player.GetBoxMax().z-0.5f < GetBoxMin().z && !player.IsTunnel() && !player.IsSprintActive() && !player.IsShieldActive()){
			GameAttribute.gameAttribute.life -= decreaseLife;
			logDead("FrontHit");
			
			GameAttribute.gameAttribute.ActiveShakeCamera();
			
			if(player.particles != null){
				player.particles.EnableCrash(transform.position, true, false, false);
			}
		}
		else{
			player.sideHit = true;
			// An active shield, without sprint, uses up one shield hit for the same head-on
			// geometry.
			if(player.IsShieldActive() && !player.IsSprintActive()){
					if(player.GetBoxMax().z-0.5f < GetBoxMin().z && !player.IsTunnel()){
						player.DecreaseShieldHits();
				}
			}
		}
		return false;
	}
}
