/*
 * Decides what happens when the player touches this enemy, but only while the player is not
 * ageless and still has life. Without sprint, the contact counts as one of three cases: landing on
 * top, a head-on hit or a side hit. With sprint, the player knocks the enemy aside. A sound
 * follows, chosen by the life that remains. The return value is true only for a non-sprinting
 * player whose shield is off.
 */
using UnityEngine;

public class Enemy : Obstacle
{
	protected override  bool HitObstaclePlayer(Controller player){
		bool sideCollision = false;
		if(!GameAttribute.gameAttribute.ageless && GameAttribute.gameAttribute.life > 0){
			if(!player.IsSprintActive()){
				sideCollision = !player.IsShieldActive();	

				ControllerEnemyRandom controller = gameObject.GetComponent<ControllerEnemyRandom>();
				
				// The enemy counts as attacking only when its controller is neither running nor
				// stopped by the player.
				bool playerIsAttackingTheEnemy = !controller.IsRunning() && !controller.StopByPlayer();

				player.hitDir = GetHitDir(player); 

				// Landing on top scores against the enemy and passes its controller, so the other
				// branches are skipped.
				if(AboveHit(player)){
					player.AddEnemyScoreAndCoins(GameController.Instance.scoreAddEnemy, GameController.Instance.coinsAddEnemy, controller);
				}
				else if(FrontHit(player, Vector3.Dot(player.transform.forward, GetHitDir(player))) && playerIsAttackingTheEnemy && enemyIsNotFlyingOverPlayer(player)){
					// The shield check receives the front-hit death handler and decides from it
					// whether the hit is fatal.
					checkIfPlayerCollisionIsSavedByShield(player, playerDeathByFrontHit);
					
					GameAttribute.gameAttribute.ActiveShakeCamera();
					
					if(player.particles != null){
						player.particles.EnableCrash(transform.position, true, false, false);
					}	
				}
				else{
					player.sideHit = true;
					
					GameAttribute.gameAttribute.ActiveShakeCamera();
					
					if(player.particles != null){
						// An enemy on the "Player" layer is shown as vulnerable in the side-crash
						// effect.
						bool isEnemyVulnerable = gameObject.layer == LayerMask.NameToLayer("Player");
						player.particles.EnableCrash(transform.position, false, isEnemyVulnerable, false);
					}	
				}
				
				// If the hit used up the last life and the player's box centre is above the
				// enemy's centre plus a third of its box height, the player switches to the air
				// force value. For example, an enemy at y 0 with centre 1 and height 3 gives a
				// threshold of 2.
				if(GameAttribute.gameAttribute.life <= 0){
					if(player.transform.position.y+player.GetBoxCenter().y > transform.position.y+GetBoxCenter().y+GetBoxSize().y/3){
						player.SetForceMag(player.GetForceMagAir());
					}
				}
			}
			else{		
				// A sprinting player throws hide-able enemies toward the camera, and any other
				// enemy counts as a side hit. Both cases score, with a null controller.
				if(hitObstacleHide){
					if(player.particles != null){
						player.particles.EnableCrash(transform.position, false, false, true);
					}
					ThrowClon(this, (GameController.Instance.cameraFol.transform.position-transform.position).normalized, 50.0f, 0.0f, 2.0f, false);
				}
				else{
					player.sideHit = true;
				}
				
				GameAttribute.gameAttribute.ActiveShakeCamera();
				
				player.AddEnemyScoreAndCoins(GameController.Instance.scoreAddEnemy, GameController.Instance.coinsAddEnemy, null);
			}
			
			if(GameAttribute.gameAttribute.life <= 0){
				SoundManager.Instance.Play("HitDead");
			}
			else{
				SoundManager.Instance.ForcePlay("Hit");
			}
		}
		return sideCollision;
	}
}
