using UnityEngine;

/// <summary>
/// The collect mission: how many collectables the player has taken of the amount asked.
/// </summary>
public class CollectMission : MonoBehaviour {

	public static CollectMission instance;

	public int missionAmount = 5;
	public int currentAmount;

	void Awake(){
		instance = this;
	}

	public void Collect(){
		currentAmount++;
	}

	public int GetCurrentAmount(){
		return currentAmount;
	}

	public int GetMissionAmount(){
		return missionAmount;
	}
}
