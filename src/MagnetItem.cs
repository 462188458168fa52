/*
 * After the shared pickup handling, player collection starts the player's magnet for duration.
 */
using UnityEngine;

public class MagnetItem : CollectableType {
	
	private void Start(){

		base.Start ();

		SetItemType ();
	}

    protected override void SetItemType()
    {
		itemType = Item.TypeItem.ItemMagnet;
	}

	public override void ItemGet(Controller controller){

		base.ItemGet (controller);

		if(controller.GetType() == typeof(Controller) && itemActive)
			GameController.instace.GetPlayerController().Magnet(duration);

	}

}
