using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Plays the named sounds and the music. There is no audio device: it keeps what was played and
/// which music is on.
/// </summary>
public class SoundManager : MonoBehaviour {

	public static SoundManager Instance;

	[SerializeField]
	private float maxAudibleEnemyDistance = 40f;

	public List<string> played = new List<string> ();
	public List<string> stopped = new List<string> ();
	public string music = "MainMusic";

	void Awake(){
		Instance = this;
	}

	public float MaxAudibleEnemyDistance {
		get { return maxAudibleEnemyDistance; }
	}

	public void Play(string soundName){
		played.Add (soundName);
	}

	/// <summary>
	/// Plays the sound again from its start even when it is playing.
	/// </summary>
	public void ForcePlay(string soundName){
		stopped.Add (soundName);
		played.Add (soundName);
	}

	public void Stop(string soundName){
		stopped.Add (soundName);
	}

	public void ChangeMusicTo(string musicName, float fadeTime){
		if (music != musicName)
			Debug.Log ("Music: " + musicName);
		music = musicName;
	}
}
