/*
 * After the shared pickup handling, player collection sets the bill multiplier to itemEffectValue
 * and starts the player's timed bill multiply for duration. It also raises billOdds to 100, so
 * later bill spawns depend only on the time gap.
 */
using UnityEngine;

public class BillMultiply : CollectableType {

	private void Start(){

		base.Start ();

		SetItemType ();
	}

    protected override void SetItemType()
    {

		itemType = Item.TypeItem.ItemBillMultiply;

	}

	public override void ItemGet(Controller controller){

        base.ItemGet(controller);

		if(controller.GetType() == typeof(Controller) && itemActive){
			
            GameController.Instance.billMultiplyValue = itemEffectValue;
            GameController.Instance.GetPlayerController().BillMultiply(duration);

            GameController.Instance.billOdds = 100;

		}

	}
}
