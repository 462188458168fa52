using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// The daily mission: the symbols to find within 24 hours of its start, and those found.
/// </summary>
public class DailyMission : MonoBehaviour {

	public static DailyMission instance;

	public string[] symbols = new string[0];
	public List<string> completed = new List<string> ();
	public long startTicks;

	void Awake(){
		instance = this;
		if (startTicks == 0)
			startTicks = DateTime.UtcNow.Ticks;
	}

	public void CompleteSymbol(string symbol){
		if (!completed.Contains (symbol))
			completed.Add (symbol);
	}

	public bool ExeededTimeDailyMission(){
		return new TimeSpan (DateTime.UtcNow.Ticks - startTicks).TotalHours > 24;
	}

	public bool IsSymbolInMission(string symbol){
		return Array.IndexOf (symbols, symbol) >= 0;
	}

	public bool IsSymbolCompleted(string symbol){
		return completed.Contains (symbol);
	}
}
