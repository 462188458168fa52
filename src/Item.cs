using UnityEngine;

/// <summary>
/// Base of every track object: it takes part in the race, and its models show, while active; its
/// BoxCollider gives its world box.
/// </summary>
public class Item : MonoBehaviour {

	public enum TypeItem {
		Bill, ItemBillMultiply, ItemBooster, Coin, ItemCoinMultiplyX2, ItemCoinMultiplyX5, ItemCoinMultiplyX10,
		Collect, Magic_Box, ItemMagnet, Mission, ItemMultiplyX2, ItemMultiplyX5, ItemMultiplyX10, ItemShield, ItemSprint,
		Obstacle, Obstacle_Barricade, Moving_Obstacle, Cross_Moving_Obstacle, Vertical_Obstacle, Vertical_Coins, TunnelWall, Throw
	}

	public TypeItem itemType;

	protected bool itemActive;
	protected bool useAbsorb;

	protected void Start(){
		SetItemType ();
	}

	protected virtual void SetItemType(){
	}

	public virtual void ItemGet(Controller controller){
	}

	public virtual void Enable(){
		SetState (true);
	}

	public virtual void Disable(){
		SetState (false);
	}

	/// <summary>
	/// Shows or hides one of a Booster's child items through its own Enable or Disable, so its rules
	/// still apply.
	/// </summary>
	public void SetItemActive(bool active){
		gameObject.SetActive (active);
		if (active)
			Enable ();
		else
			Disable ();
	}

	/// <summary>
	/// Hides the object once it is taken; itemActive stays as it was, since the pickups read it
	/// after their base pickup has hidden them.
	/// </summary>
	protected void HideObj(){
		gameObject.SetActive (false);
	}

	private void SetState(bool active){
		itemActive = active;
		Collider box = GetComponent<Collider> ();
		if (box != null)
			box.enabled = active;
		foreach (Transform child in transform) {
			Renderer model = child.GetComponent<Renderer> ();
			if (model != null)
				model.enabled = active;
		}
	}

	protected Vector3 GetBoxMin(){
		return GetComponent<Collider> ().bounds.min;
	}

	protected Vector3 GetBoxMax(){
		return GetComponent<Collider> ().bounds.max;
	}

	protected Vector3 GetBoxCenter(){
		return GetComponent<Collider> ().bounds.center;
	}
}
