/*
 * Lays the road ahead of the player in patterns of fixed length and removes those left behind.
 * Update lays one pattern at a time with the LayPattern coroutine. The first frame and each race
 * start clear the road and lay a full stretch at once. Each laid pattern records its start z and
 * whether it holds a tunnel wall, which IsTunnel and the floor materials read.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Lays the road: pattern prefabs one after another ahead of the player, each patternLength long,
/// with their items enabled over a few frames, and removes the patterns left behind. Also keeps the
/// theme, the floor materials, the tunnel spans and the active obstacles.
/// </summary>
public class PatternSystem : MonoBehaviour {

	public static PatternSystem instance;

	public static PatternSystem Instance {
		get { return instance; }
	}

	public GameObject[] patterns = new GameObject[0];
	public FloorMaterialSelector floorMaterials;
	public float patternLength = 50f;
	public float distanceAhead = 200f;
	public float distanceBehind = 30f;
	public int itemsPerFrame = 4;
	public int themeCount = 3;
	public float themeMinTime = 30f;
	public float themeMaxTime = 60f;

	private class LaidPattern {
		public GameObject pattern;
		public float start;
		public bool tunnel;
	}

	/// <summary>
	/// Ordered by start z, since each pattern starts where the last one ended, so the removal in
	/// Update only needs to check the first entry.
	/// </summary>
	private List<LaidPattern> laid = new List<LaidPattern> ();
	private HashSet<GameObject> activeObstacles = new HashSet<GameObject> ();
	private bool shouldInstantiateItems = true;
	private bool makingComplexPattern;
	private bool loadingComplete;
	private int currentThemeId;
	private float nextThemeTime;
	private float nextZ;

	void Awake(){
		instance = this;
	}

	void Start(){
		GameController.Instance.OnPlay += OnPlay;
	}

	public int CurrentThemeId {
		get { return currentThemeId; }
	}

	public bool IsMakingComplexPattern {
		get { return makingComplexPattern; }
	}

	public bool ShouldInstantiateItems {
		get { return shouldInstantiateItems; }
		set { shouldInstantiateItems = value; }
	}

	public bool GetLoadingComplete(){
		return loadingComplete;
	}

	public void AddActiveObstacle(GameObject obstacle){
		activeObstacles.Add (obstacle);
	}

	public void RemoveActiveObstacle(GameObject obstacle){
		activeObstacles.Remove (obstacle);
	}

	public bool IsTunnel(float z){
		foreach (LaidPattern p in laid) {
			// The start is inclusive and the end exclusive: with a length of 50, a pattern at 100
			// covers z from 100 up to, but not including, 150.
			if (p.tunnel && z >= p.start && z < p.start + patternLength)
				return true;
		}
		return false;
	}

	private void OnPlay(){
		currentThemeId = 0;
		ScheduleTheme ();
		LayFirstStretch ();
	}

	void Update(){
		if (!loadingComplete) {
			LayFirstStretch ();
			loadingComplete = true;
		}
		if (GameController.Instance.IsPlaying () && GameController.Instance.raceTime >= nextThemeTime) {
			// Themes cycle: with themeCount 3, theme 2 goes back to 0.
			currentThemeId = (currentThemeId + 1) % themeCount;
			ScheduleTheme ();
			Debug.Log ("Theme " + currentThemeId);
		}
		float playerZ = GameController.Instance.GetPlayerController ().transform.position.z;
		// Only one pattern is laid at a time, because makingComplexPattern stays true until the
		// running LayPattern has enabled all its items.
		if (!makingComplexPattern && nextZ < playerZ + distanceAhead)
			StartCoroutine (LayPattern ());
		// A pattern goes once its end is distanceBehind behind the player: with start 0, length 50
		// and distanceBehind 30, it is removed when the player passes z 80.
		while (laid.Count > 0 && laid[0].start + patternLength < playerZ - distanceBehind)
			RemovePattern (laid[0]);
	}

	private void ScheduleTheme(){
		// With the default limits, the next theme change comes 30 to 60 seconds of race time from
		// now.
		nextThemeTime = GameController.Instance.raceTime + Random.Range (themeMinTime, themeMaxTime);
	}

	/// <summary>
	/// Clears the road and lays it anew from the player's position, all at once.
	/// </summary>
	private void LayFirstStretch(){
		// Stopping the coroutines drops any half-laid pattern, and that coroutine never reaches
		// the line that clears makingComplexPattern, so the flag is reset here.
		StopAllCoroutines ();
		makingComplexPattern = false;
		while (laid.Count > 0)
			RemovePattern (laid[0]);
		nextZ = GameController.Instance.GetPlayerController ().transform.position.z;
		// Calling MoveNext runs LayPattern to its end at once, so its yields wait no frame: a
		// player at z 0 with distanceAhead 200 and length 50 gets patterns at 0, 50, 100 and 150.
		while (nextZ < GameController.Instance.GetPlayerController ().transform.position.z + distanceAhead) {
			IEnumerator laying = LayPattern ();
			while (laying.MoveNext ()) ;
		}
	}

	private void RemovePattern(LaidPattern p){
		laid.Remove (p);
		// Inactive children are included, so items that were taken and hidden also leave the
		// obstacle set.
		foreach (Item item in p.pattern.GetComponentsInChildren<Item>(true))
			activeObstacles.Remove (item.gameObject);
		Destroy (p.pattern);
	}

	private IEnumerator LayPattern(){
		makingComplexPattern = true;
		LaidPattern p = new LaidPattern ();
		p.start = nextZ;
		// nextZ moves on before the first yield, so the next pattern starts at this one's end.
		nextZ += patternLength;
		p.pattern = Instantiate (patterns[Random.Range (0, patterns.Length)], new Vector3 (0, 0, p.start), Quaternion.identity);
		p.tunnel = p.pattern.GetComponentsInChildren<TunnelWall> (true).Length > 0;
		// Read before this pattern is added, so it checks the previous pattern.
		bool afterTunnel = laid.Count > 0 && laid[laid.Count - 1].tunnel;
		laid.Add (p);
		SetFloors (p.pattern.transform, p.tunnel, afterTunnel);
		// Only active children are found here, unlike the tunnel check above, which includes
		// inactive ones.
		Item[] items = p.pattern.GetComponentsInChildren<Item> ();
		for (int i = 0; i < items.Length; i++) {
			if (shouldInstantiateItems)
				items[i].Enable ();
			else
				items[i].Disable ();
			// With itemsPerFrame 4, it waits a frame after items 3, 7, 11 and so on.
			if (i % itemsPerFrame == itemsPerFrame - 1)
				yield return 0;
		}
		foreach (TunnelObj tunnelObj in p.pattern.GetComponentsInChildren<TunnelObj>())
			tunnelObj.Enable ();
		StartCoroutine (StartPickupAnimations (p.pattern));
		makingComplexPattern = false;
	}

	/// <summary>
	/// Starts the turning and pulsing that the pickups' settings ask for, a frame later, once their
	/// Start has kept the back's scale.
	/// </summary>
	private IEnumerator StartPickupAnimations(GameObject pattern){
		yield return 0;
		foreach (CollectableType pickup in pattern.GetComponentsInChildren<CollectableType>()) {
			if (pickup.itemRotate)
				pickup.ItemInitRotate ();
			if (pickup.itemBackRotate)
				pickup.ItemBackInitRotate ();
			if (pickup.itemBackScale)
				pickup.ItemBackInitScale ();
		}
	}

	/// <summary>
	/// Floors are the children named Floor, CrossCenter and CrossSide.
	/// </summary>
	private void SetFloors(Transform parent, bool tunnel, bool afterTunnel){
		if (floorMaterials == null)
			return;
		foreach (Transform child in parent) {
			Renderer floor = child.GetComponent<Renderer> ();
			// Only direct children are checked. A tunnel pattern gets the tunnel floor, the first
			// pattern after a tunnel gets the transition material for the current theme, and any
			// other pattern gets the theme floor.
			if (floor != null && child.name == "Floor")
				floor.sharedMaterial = tunnel ? floorMaterials.TunnelFloorMaterial : afterTunnel ? floorMaterials.GetTransitionMaterialBetweenTunnelAndTheme (currentThemeId) : floorMaterials.GetMaterialForTheme (currentThemeId);
			else if (floor != null && child.name == "CrossCenter")
				floor.sharedMaterial = floorMaterials.GetCrossCenterMaterialForTheme (currentThemeId);
			else if (floor != null && child.name == "CrossSide")
				floor.sharedMaterial = floorMaterials.GetCrossSideMaterialForTheme (currentThemeId);
		}
	}
}
