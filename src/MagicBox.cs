/*
 * Mystery safe pickup. Player collection plays effects, increments magicBoxCount, hides, shows a
 * text message and plays a sound, without the shared score award. During the tutorial Enable
 * always shows it. Otherwise it needs a roll under magicBoxOdds, a magicBoxCount still at zero,
 * and more than magicBoxMinTime since the last box appeared, and it records the time when shown.
 */
using UnityEngine;

public class MagicBox : CollectableType {

    private void Start(){

		base.Start ();

		SetItemType ();
	}
	
    protected override void SetItemType()
    {

		itemType = Item.TypeItem.Magic_Box;

	}

	public override void ItemGet(Controller controller){

        if (controller.GetType() == typeof(Controller) && itemActive)
        {

            if (controller.particles != null)
                controller.particles.EnableItem(transform.position);
          
            HitMagicBox();


            SoundManager.Instance.Play("GetItem");

        }

    }

    private void HitMagicBox()
    {

        GameController.instace.magicBoxCount++;

        HideObj();

        GUIController.instance.TextAdd("MYSTERY SAFE", false);

    }

	public override void Enable (){

        if (CanSpawnMagicBox() || GameController.instace.IsDoingTutorial())
        {
            base.Enable();
            GameController.instace.magicBoxTime = GameController.instace.raceTime;
        }
        else
            base.Disable();

    }

	private static bool CanSpawnMagicBox(){

		float time = GameController.instace.magicBoxTime;
		float minTime = GameController.instace.magicBoxMinTime;
		float odds = GameController.instace.magicBoxOdds;

		return (Random.Range (0, 100) < odds && GameController.instace.magicBoxCount < 1 && (GameController.instace.raceTime - time > minTime));
	}

}
