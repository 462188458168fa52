/*
 * Daily mission symbol pickup, identified by itemEffectValue as a string. Player collection plays
 * effects and a sound and marks that symbol complete, without the shared score award. Enable shows
 * it only while ExeededTimeDailyMission returns false, the symbol belongs to the mission and is
 * not yet complete, and more than missionSymbolMinTime has passed since the last symbol appeared.
 * Unlike the other spawners here, it uses no random roll.
 */
using UnityEngine;

public class MissionItem : CollectableType {
	
	private void Start(){

		base.Start ();

		SetItemType ();
	}

    protected override void SetItemType()
    {
		itemType = Item.TypeItem.Mission;
	}

	public override void ItemGet(Controller controller){

        if (controller.GetType() == typeof(Controller) && itemActive)
        {

            if (controller.particles != null)
                controller.particles.EnableItem(transform.position);

            HitMissionSymbol ();
			SoundManager.Instance.Play("GetItem");
            
        }

    }

    private void HitMissionSymbol()
    {

        DailyMission.instance.CompleteSymbol(itemEffectValue + string.Empty);
        
        HideObj();
    }

    public override void Enable (){
	
		float time = GameController.instace.missionSymbolTime;
		float minTime = GameController.instace.missionSymbolMinTime;

		if (CanSpawnMissionItem() && (GameController.instace.raceTime - time > minTime)) {
			base.Enable ();
			GameController.instace.missionSymbolTime = GameController.instace.raceTime;
		} else
			base.Disable ();

	}

    private bool CanSpawnMissionItem()
    {
        return !DailyMission.instance.ExeededTimeDailyMission() && DailyMission.instance.IsSymbolInMission(itemEffectValue + string.Empty) && !DailyMission.instance.IsSymbolCompleted(itemEffectValue + string.Empty);
    }
}
