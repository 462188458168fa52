/*
 * Currency pickup. When the player collects it, it credits its value times the current bill
 * multiplier to the run's bill total and to mission progress, logs the resulting balance, plays
 * effects and hides. Enable shows it only when a random roll is under billOdds and more than
 * billMinTime of race time has passed since the last bill appeared; it then records that time.
 */
using UnityEngine;

public class Bill : CollectableType {

	[SerializeField]
	private int value;

	private void Start(){

		base.Start ();

		SetItemType ();
	}

    protected override void SetItemType()
    {

		itemType = Item.TypeItem.Bill;

	}

	public override void ItemGet(Controller controller){

		if(controller.GetType() == typeof(Controller) && itemActive){
			
			HitBill (controller);

            SoundManager.Instance.Play("GetBill");
        }

	}

	private void HitBill(Controller controller){

        // For example, value 2 with billMultiplyValue 3 credits 6 bills.
        int numBills = value * GameController.Instance.billMultiplyValue;
        GameAttribute.gameAttribute.bill += numBills;
        Missions.Instance.AddBills(numBills);

        //Log de analitycs
        AlleTro.Bridge.logEventGoogleAnalytics("BucksBalanceChange", "Gameplay+" + numBills, (GameData.LoadBill() + GameAttribute.gameAttribute.bill).ToString(), null);

        if (controller.particles != null)
            controller.particles.EnableBill (transform.position);

		GUIController.instance.HighlightBillIcon ();

		HideObj ();

	}

	public override void Enable (){
	
		float time = GameController.instace.billTime;
		float minTime = GameController.instace.billMinTime;

		float odds = GameController.instace.billOdds;

		if (Random.Range (0, 100) < odds && (GameController.instace.raceTime - time > minTime)) {
			base.Enable ();
			GameController.instace.billTime = GameController.instace.raceTime;
		} else
			base.Disable ();

	}

}
