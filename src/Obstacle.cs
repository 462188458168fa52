/*
 * Builds a static obstacle that registers with PatternSystem while enabled. During the tutorial it
 * grows from zero to its full scale when enabled. A child on the "Ramp" layer marks it as a ramp.
 * A player inside the ramp's x-span is then sent onto the ramp instead of taking the base
 * collision. Its "Ground" child colliders can be switched on and off.
 */
using UnityEngine;
using System.Collections;

public class Obstacle : ObstacleType
{
	/// <summary>
	/// Stays zero until the first scaling run records the real scale.
	/// </summary>
	private Vector3 fullScale;

	void Start(){
		base.Start();
		SetItemType();
	}
	
	protected override void SetItemType(){
		itemType = Item.TypeItem.Obstacle;
	}
	
	public override void Enable(){
		base.Enable();
		PatternSystem.instance.AddActiveObstacle(gameObject);
		// Stopping by name first means a second Enable never leaves two scaling coroutines
		// running.
		StopCoroutine("EnableScaling");
		if(GameController.Instance.IsDoingTutorial() && gameObject.activeSelf){
			StartCoroutine("EnableScaling");
		}
	}
	
	public override void Disable(){
		base.Disable();
		PatternSystem.instance.RemoveActiveObstacle(gameObject);
	}
	
	protected override  bool HitObstaclePlayer(Controller player){
		if(!GameAttribute.gameAttribute.ageless && GameAttribute.gameAttribute.life > 0){
			// Only the x axis is tested, so the player must be between the obstacle's left and
			// right box edges.
			bool isPlayerInsideRampBox = player.transform.position.x > GetBoxMin().x && player.transform.position.x < GetBoxMax().x;
			if(isRamp && isPlayerInsideRampBox){
				player.TriggerRampIn(ramp.GetRamp().GetComponent<Ramp>());
			}
			else{
				base.HitObstaclePlayer(player);
			}
		}	   
		// Always reports no side collision, whichever branch ran.
		return false;
	}
	
	public override  bool SetIsRamp(){
		isRamp = false;
		// The first child on the "Ramp" layer wins, and its Ramp component is kept.
		foreach(Transform child in transform){
			if(child.gameObject.layer == LayerMask.NameToLayer("Ramp")){
				isRamp = true;	
				ramp = child.gameObject.GetComponent<Ramp>();
				return true;
			}
		}
		return false;
	}
	
	public override  void EnableRampGround(){
		// Ground colliders are toggled only on ramps. On other obstacles the call does nothing.
		if(isRamp){
			foreach(Transform child in transform){
				if(child.gameObject.layer == LayerMask.NameToLayer("Ground")){
					child.GetComponent<Collider>().enabled = true;
				}
			}
		}
	}
	
	public override  void DisableRampGround(){
		if(isRamp){
			foreach(Transform child in transform){
				if(child.gameObject.layer == LayerMask.NameToLayer("Ground")){
					child.GetComponent<Collider>().enabled = false;
				}
			}
		}
	}
	
	private IEnumerator EnableScaling(){
		// The first run keeps the full scale, so a run cut short is not taken as the target.
		if(fullScale == Constants.VectorZero) fullScale = transform.localScale;
		Vector3 scale = fullScale;
		// Each frame adds a tenth of the full size per axis, so growth from zero takes about ten
		// frames. For a scale of (2,4,1) the steps are (0.2,0.4,0.1).
		float incX = scale.x/10;
		float incY = scale.y/10;
		float incZ = scale.z/10;
		this.transform.localScale = Constants.VectorZero;
		while(this.transform.localScale.x < scale.x || 
			this.transform.localScale.y < scale.y || 
				this.transform.localScale.z < scale.z){
			
			this.transform.localScale = new Vector3(
				this.transform.localScale.x+incX, 
				this.transform.localScale.y+incY, 
				this.transform.localScale.z+incZ
				);
		
			// Each axis is clamped on its own so no axis overshoots while the others catch up.
			if(this.transform.localScale.x > scale.x){
				this.transform.localScale = new Vector3(
				scale.x, 
				this.transform.localScale.y, 
				this.transform.localScale.z
				);	
			}
			if(this.transform.localScale.y > scale.y){
				this.transform.localScale = new Vector3(
				this.transform.localScale.x, 
				scale.y, 
				this.transform.localScale.z
				);	
			}
			if(this.transform.localScale.z > scale.z){
				this.transform.localScale = new Vector3(
				this.transform.localScale.x, 
				this.transform.localScale.y, 
				scale.z
				);	
			}

			yield return 0;
		}
		// Sets the exact full scale in case rounding left any axis slightly off.
		transform.localScale = scale;
	}
}
