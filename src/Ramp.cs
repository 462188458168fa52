using UnityEngine;

/// <summary>
/// A ramp child of an obstacle; force is the upward speed it gives the player who drives up it.
/// </summary>
public class Ramp : MonoBehaviour {

	public float force = 10f;

	public GameObject GetRamp(){
		return gameObject;
	}
}
