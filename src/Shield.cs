/*
 * Shield pickup that Enable shows only during the tutorial and disables at all other times. After
 * the shared pickup handling, player collection starts the player's temporary shield for duration.
 */
using UnityEngine;


public class Shield : CollectableType {

	private void Start(){

		base.Start ();

		SetItemType ();
	}

    protected override void SetItemType()
    {
		itemType = Item.TypeItem.ItemShield;
	}

    public override void ItemGet(Controller controller){

        base.ItemGet(controller);

		if(controller.GetType() == typeof(Controller) && itemActive){
			
			//Item get effect
			GameController.instace.GetPlayerController().StartTemporaryShield(duration);


		}

	}

    public override void Enable()
    {
        if (GameController.instace.IsDoingTutorial())
            base.Enable();
        else
            base.Disable();
    }
}
