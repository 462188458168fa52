/*
 * Base for pickups, holding effect values and the idle animations of the model and its back
 * object. Update drives the model spin, the back spin and a back pulse every frame. The shared
 * ItemGet rewards only the exact player Controller while the item is active, with particles, timer
 * icon, sound, score and hiding. Enable shows the renderers of direct children, and Disable stops
 * the animations and hides those renderers.
 */
using UnityEngine;

public class CollectableType : Item {

	public float duration;

	public int itemEffectValue;

	public bool itemRotate;
	public bool itemBackRotate;
	public bool itemBackScale; 

	public GameObject model;
	public GameObject back;

	private bool rotatingItem;
	private bool rotatingBack;
	private bool scalingBack;

	protected Vector3 iniScaleBack;

	private bool scaleUp;
	private float scaleUpTime;

	private Quaternion iniRot;

	/// <summary>
	/// Subclasses that declare their own Start call this first, then SetItemType.
	/// </summary>
	protected void Start(){

		base.Start ();

		SetBackScale ();

	}

	protected void SetBackScale(){

		if (back != null)
			iniScaleBack = back.transform.localScale;

	}

    public override void ItemGet(Controller controller)
    {

        // This is an exact type match, so a derived controller type never triggers the reward.
        if (controller.GetType() == typeof(Controller) && itemActive)
        {

            if (controller.particles != null)
                controller.particles.EnableItem(transform.position);

            // show the item's icon on the booster timer
            BoosterTimerViewController.Instance.ChangeIcon(itemType);

            SoundManager.Instance.Play("GetItem");

            GameAttribute.gameAttribute.ScoreAdd(GameController.instace.scoreAddItem, "ITEM" + '\n' + "+");
            HideObj();
        }

    }
	
	void Update () {
		ItemRotating ();
		ItemBackRotating ();
		ItemBackScaling ();
	}

	private void ItemRotating(){

		// Spins the model 60 degrees per second about its own up axis; when not spinning, the
		// model is reset to iniRot every frame.
		if (rotatingItem && itemActive && model != null)
			model.transform.Rotate (Vector3.up * Time.deltaTime * 60, Space.Self);
		else
			ItemResetRotate ();
	
	}

	private void ItemBackRotating(){

		// The back turns 24 degrees per second (0.4 times 60) about the item's forward axis.
		if (rotatingBack && itemActive && back != null)
			back.transform.RotateAround (back.transform.position, transform.forward, 0.4f * Time.deltaTime * 60);
	}

	private void ItemBackScaling(){

		if (scalingBack && back != null) {

			if (itemActive) {

				// Scale changes by 4 percent per frame, so the pulse speed depends on frame rate.
				float scaleUpdate = 1.04f;

				if (scaleUp) {

					// Grows until it reaches the initial y scale, then holds for at least half a
					// second before shrinking.
					if (back.transform.localScale.y < iniScaleBack.y) {
						back.transform.localScale = new Vector3 (back.transform.localScale.x * scaleUpdate, back.transform.localScale.y * scaleUpdate, back.transform.localScale.z * scaleUpdate);
						scaleUpTime = Time.time;
					} else if (Time.time - scaleUpTime > 0.5f)
						scaleUp = false;

				} else {

					// The floor is a third of the initial scale: an initial y of 1.5 shrinks until
					// it reaches 0.5 or less, then grows again.
					if (back.transform.localScale.y > (iniScaleBack.y - (iniScaleBack.y/1.5))) {
						back.transform.localScale = new Vector3 (back.transform.localScale.x / scaleUpdate, back.transform.localScale.y / scaleUpdate, back.transform.localScale.z / scaleUpdate);
					} else
						scaleUp = true;

				}

			} else
				ItemBackResetScale ();

		}

	}

	public void ItemInitRotate(){

		rotatingItem = true;

		if (model != null && iniRot != Quaternion.identity)
			iniRot = model.transform.rotation;

	}

	public void ItemResetRotate(){

		rotatingItem = false;

		if (model != null)
			model.transform.rotation = iniRot;

	}

	public void ItemBackInitRotate(){
		
		rotatingBack = true;
	}

	public void ItemBackResetRotate(){

		rotatingBack = false;

	}


	public void ItemBackInitScale(){

		scalingBack = true;

		if(back != null)
			back.transform.localScale = iniScaleBack;

	}

	public void ItemBackResetScale(){

		scalingBack = false;

		if(back != null)
			back.transform.localScale = iniScaleBack;

	}

	public override void Enable (){
		
		base.Enable ();

		foreach(Transform t in transform){
			if(t.GetComponent<Renderer>() != null)
				t.GetComponent<Renderer>().enabled = true;
		}


	}

	public override void Disable (){
		
		base.Disable ();

		if (rotatingItem)
			ItemResetRotate ();

		if (rotatingBack)
			ItemBackResetRotate ();

		if (scalingBack)
			ItemBackResetScale ();

		foreach(Transform t in transform){
			if(t.GetComponent<Renderer>() != null)
				t.GetComponent<Renderer>().enabled = false;
		}
	}
}
