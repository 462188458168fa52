using UnityEngine;

public class GUIButton : MonoBehaviour {
    private bool init = false;

	// Use this for initialization
	void Start () {
	    collider.enabled = false;
	}
	
	// Update is called once per frame
	void Update () {
	    // The init flag keeps the collider from being re-enabled on every frame once loading
	    // finishes.
	    if(!init && PatternSystem.instance.GetLoadingComplete()) {
            collider.enabled = true;
            init = true;
        }
	}
}
