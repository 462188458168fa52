using UnityEngine;

public static class Constants {

	public static readonly Vector3 VectorZero = Vector3.zero;
}
