using UnityEngine;

/// <summary>
/// The shop's car choice.
/// </summary>
public class ShopCharacter : MonoBehaviour {

	public static ShopCharacter instance;

	public int selectedCar;

	void Awake(){
		instance = this;
	}

	public int GetSelectedCar(){
		return selectedCar;
	}
}
