using UnityEngine;

/// <summary>
/// The HUD's booster timer: shows the icon of the last item taken.
/// </summary>
public class BoosterTimerViewController : MonoBehaviour {

	public static BoosterTimerViewController Instance;

	public Item.TypeItem icon;

	void Awake(){
		Instance = this;
	}

	public void ChangeIcon(Item.TypeItem itemType){
		icon = itemType;
		Debug.Log ("HUD: booster timer icon " + itemType);
	}
}
