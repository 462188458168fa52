using UnityEngine;

/// <summary>
/// The coin pickup sound; quick pickups in a row raise its pitch.
/// </summary>
public class CoinSoundManager : MonoBehaviour {

	public static CoinSoundManager Instance;

	public float pitchStep = 0.05f;
	public float maxPitch = 2f;
	public float quickPickupTime = 0.5f;
	public float pitch = 1f;

	private float lastPickupTime = -10f;

	void Awake(){
		Instance = this;
	}

	public void PlayGetCoin(){
		pitch = 1f;
		SoundManager.Instance.Play ("GetCoin");
	}

	public void PlayGetCoinApplyingPitch(){
		pitch = Time.time - lastPickupTime < quickPickupTime ? Mathf.Min (pitch + pitchStep, maxPitch) : 1f;
		lastPickupTime = Time.time;
		SoundManager.Instance.Play ("GetCoin");
	}
}
