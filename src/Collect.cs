/*
 * Collectable for the collect mission. Player collection plays effects and two sounds, counts one
 * toward CollectMission, highlights its icon and hides, without the shared score award. Enable
 * shows it only when a roll is under collectOdds, the mission count is below its target, and more
 * than collectMinTime has passed since the last one appeared; it then records that time.
 */
using UnityEngine;

public class Collect : CollectableType {

	private void Start(){

		base.Start ();

		SetItemType ();
	}

    protected override void SetItemType()
    {

		itemType = Item.TypeItem.Collect;

	}
	public override void ItemGet(Controller controller){

		//Play sound get item
		if (controller.GetType () == typeof(Controller) && itemActive) {

            if (controller.particles != null)
                controller.particles.EnableItem(transform.position);
            
            SoundManager.Instance.Play("GetItem");
            SoundManager.Instance.Play("ThemeCollectable");
            
             HitCollect();
             
        }

	}

    private void HitCollect()
    {

        CollectMission.instance.Collect();
        GUIController.instance.HighlightCollectIcon();

        HideObj();
    }

    public override void Enable (){
	
		float time = GameController.instace.collectTime;
		float minTime = GameController.instace.collectMinTime;

		float odds = GameController.instace.collectOdds;

		if (Random.Range (0, 100) < odds && CollectMission.instance.GetCurrentAmount() < CollectMission.instance.GetMissionAmount() && (GameController.instace.raceTime - time > minTime)) {
			base.Enable ();
			GameController.instace.collectTime = GameController.instace.raceTime;
		} else
			base.Disable ();
	}
}
