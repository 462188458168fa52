using UnityEngine;

/// <summary>
/// Base of every track object: it takes part in the race while active, and its BoxCollider gives its
/// world box.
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
	/// Shows or hides one of a Booster's child items, taking it in or out of the race with it.
	/// </summary>
	public void SetItemActive(bool active){
		gameObject.SetActive (active);
		SetState (active);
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
