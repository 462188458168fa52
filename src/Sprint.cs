/*
 * After the shared pickup handling, player collection starts the player's sprint with
 * itemEffectValue and duration.
 */
using UnityEngine;

public class Sprint : CollectableType {

	private void Start(){

		base.Start ();

		SetItemType ();
	}

    protected override void SetItemType()
    {
		itemType = Item.TypeItem.ItemSprint;
	}

    public override void ItemGet(Controller controller){

        base.ItemGet(controller);

		if(controller.GetType() == typeof(Controller) && itemActive){
			
			GameController.instace.GetPlayerController().Sprint(itemEffectValue, duration);


		}

	}

}
