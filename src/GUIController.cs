using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The race HUD. Nothing is drawn here: each call writes what the HUD shows to the log and keeps it.
/// </summary>
public class GUIController : MonoBehaviour {

	public static GUIController instance;

	public static GUIController Instance {
		get { return instance; }
	}

	public List<string> shown = new List<string> ();

	void Awake(){
		instance = this;
	}

	private void Show(string text){
		text = text.Replace ('\n', ' ');
		shown.Add (text);
		Debug.Log ("HUD: " + text);
	}

	public void HighlightBillIcon(){
		Show ("bill icon highlighted");
	}

	public void HighlightCollectIcon(){
		Show ("collect icon highlighted");
	}

	/// <summary>
	/// A popup text over the race; coins is true for coin amounts.
	/// </summary>
	public void TextAdd(string text, bool coins){
		Show (text);
	}

	public void UpdateMissions(){
		Show ("missions group " + (Missions.Instance.GetMissionGroup () + 1));
	}

	public IEnumerator ChangeMissionGroup(){
		Show ("missions panel changes to group " + (Missions.Instance.GetMissionGroup () + 1));
		yield return 0;
	}

	public void ShowRewardHud(bool coins, bool score, bool bills){
		Show ("reward" + (coins ? " coins" : "") + (score ? " score" : "") + (bills ? " bills" : ""));
	}

	public void ShowScoreReward(){
		Show ("score multiplier x" + Missions.Instance.GetScoreMultiplyReward ());
	}
}
