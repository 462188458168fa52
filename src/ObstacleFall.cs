/*
 * Holds a fallRot vector, (25, 0, 0) by default, editable in the Inspector.
 */
using UnityEngine;

public class ObstacleFall : MonoBehaviour{

	public Vector3 fallRot = new Vector3(25, 0, 0);

}
