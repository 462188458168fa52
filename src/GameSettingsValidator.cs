/*
 * Sets fixed gameplay values at runtime on scene objects found by name: boss appearance
 * probability and the bounds of the theme duration.
 */
using UnityEngine;

public class GameSettingsValidator {

	public static void SetGameSettings(){
		GameObject.Find("GameController").GetComponent<BossManager>().BossAppearanceProbability = 100.0f;
		PatternSystem patternSystem = GameObject.Find("PatternSystemManager").GetComponent<PatternSystem>();
		patternSystem.themeMinTime = 45;
		patternSystem.themeMaxTime = 75;
	}
}
