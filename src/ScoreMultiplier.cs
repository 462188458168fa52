/*
 * Score multiplier pickup whose type follows itemEffectValue of 2, 5 or 10; other values leave
 * itemType unchanged. After the shared pickup handling, player collection sets the score multiply
 * value and starts the player's timed multiply for duration.
 */
using UnityEngine;

public class ScoreMultiplier : CollectableType {

	private void Start(){

		base.Start ();

		SetItemType ();
	}

    protected override void SetItemType()
    {

        if (itemEffectValue == 2)
            itemType = Item.TypeItem.ItemMultiplyX2;
        else if(itemEffectValue == 5)
            itemType = Item.TypeItem.ItemMultiplyX5;
        else if(itemEffectValue == 10)
            itemType = Item.TypeItem.ItemMultiplyX10;

    }

    public override void ItemGet(Controller controller){

        base.ItemGet(controller);

		if(controller.GetType() == typeof(Controller) && itemActive){
			
			GameAttribute.gameAttribute.multiplyValue = itemEffectValue;
			GameController.instace.GetPlayerController().Multiply(duration);


		}

	}

}
