using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Object pool of one prefab: hands out an inactive copy, making a new one when all are in use.
/// </summary>
public class Pull : MonoBehaviour {

	public GameObject prefab;

	private List<GameObject> objects = new List<GameObject> ();

	public GameObject GetAvailableObject(){
		foreach (GameObject obj in objects) {
			if (obj != null && !obj.activeSelf)
				return obj;
		}
		GameObject created = Instantiate (prefab);
		created.SetActive (false);
		objects.Add (created);
		return created;
	}
}
