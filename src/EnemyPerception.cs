using UnityEngine;
using System;

/// <summary>
/// Watches the distance along z from this enemy to the player while started and raises an event
/// each frame the distance is at or under the minimum, at or over the maximum, or in the custom range.
/// </summary>
public class EnemyPerception : MonoBehaviour {

	public event Action OnEnemyReachedMinimunDistanceToPlayer;
	public event Action OnEnemyReachedMaximunDistanceToPlayer;
	public event Action OnEnemyIsInCustomRange;

	[SerializeField]
	private float minimunDistanceToPlayer = 20f;
	[SerializeField]
	private float maximunDistanceToPlayer = 80f;

	private bool started;
	private bool hasCustomRange;
	private float customMin;
	private float customMax;

	public float MinimunDistanceToPlayer {
		get { return minimunDistanceToPlayer; }
	}

	public void StartBehaviour(){
		started = true;
	}

	public void StopBehaviour(){
		started = false;
	}

	public void setCustomRange(float min, float max){
		hasCustomRange = true;
		customMin = min;
		customMax = max;
	}

	public void removeCustomRange(){
		hasCustomRange = false;
	}

	void Update(){
		if (!started)
			return;
		float distance = transform.position.z - GameController.Instance.GetPlayerController ().transform.position.z;
		if (hasCustomRange && distance >= customMin && distance <= customMax && OnEnemyIsInCustomRange != null)
			OnEnemyIsInCustomRange ();
		if (distance <= minimunDistanceToPlayer && OnEnemyReachedMinimunDistanceToPlayer != null)
			OnEnemyReachedMinimunDistanceToPlayer ();
		if (distance >= maximunDistanceToPlayer && OnEnemyReachedMaximunDistanceToPlayer != null)
			OnEnemyReachedMaximunDistanceToPlayer ();
	}
}
