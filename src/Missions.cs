/*
 * Tracks mission progress and completion for the game. Missions are read from localization term
 * descriptions of the form "key,amount" and grouped in threes. Gameplay code reports events
 * through the Add and On methods into two dictionaries: per-race counters that restart each race,
 * and cumulative totals loaded from GameData. Every frame, Update checks each unfinished mission
 * of the current group against these counters or vehicle and car state, and stores completion
 * through GameData by mission index. Once no unfinished mission is left in the group,
 * GroupCompleted advances to the next group.
 */
using UnityEngine;
using System.Collections.Generic;
using I2.Loc;

public class Missions : MonoBehaviour {
	/// <summary>
	/// One imported mission: key names the counter or check it uses (one of the constants below),
	/// and amount is its objective.
	/// </summary>
	[System.Serializable]
    public class MissionData {
		public string key;
		public int amount;

		public MissionData(string k, int n) {
			key=k;
			amount=n;
		}
	}

	/// <summary>
	/// These keys are compared with the key text imported from the localization descriptions.
	/// Nitro, shield, multiplier-score and use-car missions are checked from state rather than
	/// counted.
	/// </summary>
	public const string distKey="DISTANCE";
	public const string coinsKey="COIN";
	public const string billsKey="BILL";
	public const string policeHitsKey="POLICE_HIT";
	public const string nitroKey="NITRO";
	public const string shieldKey="SHIELD";
	public const string multScoreKey="MULT_SCORE";
	public const string saveMeKey="SAVE_ME";
	public const string rampKey="RAMP";
	public const string useCarKey="USE_CAR";

	/// <summary>
	/// Keys of counters that add up across races; they are stored in missionsProgress and seeded
	/// from GameData.
	/// </summary>
	public const string totalDistKey="TOTAL_DISTANCE";
	public const string totalPoliceHitsKey="TOTAL_POLICE_HIT";
	public const string totalFullMultiplysKey="USE_FULLMULTIPLY";
	public const string totalMagicBoxKey="USE_MAGIC_BOX";
	public const string totalImpulsesKey="USE_IMPULSE";
	public const string totalShieldsKey="USE_SHIELD";

	public static Missions instance;
	public int playerJumpFences;
    /// <summary>
    /// Cumulative totals across races, keyed by the TOTAL and USE constants.
    /// </summary>
    private Dictionary<string, float> missionsProgress;
    /// <summary>
    /// Counters for the current race only. They are zeroed by ResetMissionAttributes, which also
    /// runs on every group completion.
    /// </summary>
    private Dictionary<string, float> oneRaceMissionsProgress;
    private List<string> oneActionMissions;
	/// <summary>
	/// A mission's index in this list is the id GameData stores its done flag under, and it matches
	/// the same index in missionTerms.
	/// </summary>
	private List<MissionData> missions;
	private int nMissionsInGroup=3;
	/// <summary>
	/// Index of the current group. Its first mission is missionGroup * nMissionsInGroup.
	/// </summary>
	private int missionGroup;
	private int missionGroupRace;
	/// <summary>
	/// Set by integer division in ImportMissions. With 10 missions it is 3, so groups 0 to 2
	/// (missions 0 to 8) run before AllMissionsDone returns true.
	/// </summary>
	private int maxMissionGroup;
    /// <summary>
    /// Reward multiplier that starts at 1 and grows by one for each completed group.
    /// </summary>
    private int scoreMultiply=1;

    private LanguageSource source;
    private List<string> missionTerms;

    public delegate void MissionCompletedEventHandler(int missionIndex);
    public event MissionCompletedEventHandler OnMissionCompleted;
    public delegate void MissionGroupCompletedEventHandler();
    public event MissionGroupCompletedEventHandler OnMissionGroupCompleted;

    public static Missions Instance {
        get {
            return instance;
        }
    }

    private void Awake()
    {
        // The dictionaries are built here, so once Awake has run, the Add and On methods, which
        // index keys directly, find every key they use.
        instance = this;
        missionsProgress = new Dictionary<string, float>()
        {
            { totalDistKey, GameData.LoadTotalDistance() },
            { totalPoliceHitsKey, GameData.LoadTotalPoliceHits() },
            { totalFullMultiplysKey, GameData.LoadTotalFullMultiplys() },
            { totalMagicBoxKey, GameData.LoadTotalMagicBoxes() },
            { totalImpulsesKey, GameData.LoadTotalImpulses() },
            { totalShieldsKey, GameData.LoadTotalShields() }
        };

        oneRaceMissionsProgress = new Dictionary<string, float>()
        {
            { distKey, 0f },
            { coinsKey, 0f },
            { billsKey, 0f },
            { policeHitsKey, 0f },
            { saveMeKey, 0f },
            { rampKey, 0f }
        };

        oneActionMissions = new List<string>() { nitroKey, shieldKey, multScoreKey, useCarKey };
    }

    void Start () {
        // Uses the first localization source as the mission list. Totals are reloaded after
        // import, and the per-race counters are zeroed.
        source=LocalizationManager.Sources[0];
		ImportMissions(source);
		StartMissionAttributes();
	}

    private void StartMissionAttributes() {
        missionsProgress[totalDistKey] = GameData.LoadTotalDistance();
        missionsProgress[totalPoliceHitsKey] = GameData.LoadTotalPoliceHits();
        missionsProgress[totalFullMultiplysKey] = GameData.LoadTotalFullMultiplys();
        missionsProgress[totalMagicBoxKey] = GameData.LoadTotalMagicBoxes();
        missionsProgress[totalImpulsesKey] = GameData.LoadTotalImpulses();
        missionsProgress[totalShieldsKey] = GameData.LoadTotalShields();

        ResetMissionAttributes();
    }

    public void ResetMissionAttributes()
    {
        // The keys are copied to a list first, so the dictionary is not written to while its own
        // key collection is being enumerated.
        List<string> keys = new List<string>(oneRaceMissionsProgress.Keys);
        foreach (var s in keys)
        {
            oneRaceMissionsProgress[s] = 0f;
        }
    }

    /// <summary>
    /// Each term whose description splits on commas into exactly two parts becomes a mission. For
    /// example, "COIN,50" gives key COIN and objective 50. Terms with any other number of parts are
    /// skipped silently. A non-integer second part logs a warning and is skipped. The term name is
    /// kept in parallel for GetKey.
    /// </summary>
    private void ImportMissions(LanguageSource source) {
		missions=new List<MissionData>();
		missionTerms=new List<string>();
		List<string> termsList=source.GetTermsList();
        foreach(var term in termsList) {
			var descriptions=source.GetTermData(term).Description.Split(',');
			if(descriptions.Length==2) {
				int v;
				if(int.TryParse(descriptions[1], out v)) {
					missions.Add(new MissionData(descriptions[0], v));
					missionTerms.Add(term);
				} else {
					Debug.LogWarning("Error parsing a term of I2");
				}
			}
		}
		maxMissionGroup=missions.Count/nMissionsInGroup;
	}

	void Update() {
		// Runs only after pattern loading, while groups remain and outside the tutorial.
		if(PatternSystem.instance.GetLoadingComplete() && !AllMissionsDone() && !GameController.instace.IsDoingTutorial()) {
            int firstMissionInGroup = GetFirstMissionInGroup();
            int lastMissionInGroup = firstMissionInGroup + nMissionsInGroup;
            // Clamps the last group, which may hold fewer than nMissionsInGroup missions.
            if (lastMissionInGroup > missions.Count) { lastMissionInGroup = missions.Count; }
            // Despite its name, this becomes true as soon as any mission in the group is still
            // unfinished. It stays false only when all are done, and that is what triggers
            // GroupCompleted.
            bool isLastMissionInGroup = false;
            for (int i = firstMissionInGroup; i < lastMissionInGroup; i++)
            {
                var missionData = missions[i];
                if(!GameData.LoadMissionDone(i)){
                    isLastMissionInGroup = true;
                    // While playing, the per-race counters and the selected car are checked.
                    // Outside play, the upgrade levels of unlocked vehicles are checked.
                    // Cumulative totals are checked in both cases.
                    if (GameController.instace.IsPlaying()) {
                        CheckOneRaceMission(missionData.key, missionData.amount, i);
                        if (missionData.key == useCarKey) {
                            CheckUseCarMission(missionData.amount, i);
                        }
                    } else {
                        if(missionData.key == nitroKey) {
                            CheckNitroMission(missionData.amount, i);
                        }
                        if (missionData.key == shieldKey) {
                            CheckShieldMission(missionData.amount, i);
                        }
                        if(missionData.key == multScoreKey) {
                            CheckMultScoreMission(missionData.amount, i);
                        }
                    }
                    CheckMultipleRacesMission(missionData.key, missionData.amount, i);
				} else {
                    // Raised on every frame, for every mission of the current group that is
                    // already done, not once per completion.
                    if (OnMissionCompleted != null)
                        OnMissionCompleted(i);
                }
            }
			if(!isLastMissionInGroup) {
				GroupCompleted();
            }
        }
    }

	/// <summary>
	/// Advances to the next group and raises the score reward. During play it refreshes the mission
	/// HUD and plays a sound; otherwise it starts the group-change coroutine on GUIController. The
	/// per-race counters are zeroed, so the new group's race missions count from zero.
	/// </summary>
	private void GroupCompleted() {
        missionGroup++;
        scoreMultiply++;
		if(GameController.instace.IsPlaying()) {
			GUIController.instance.UpdateMissions();
			SoundManager.Instance.Play("BuyClick");
		} else {
			GUIController.instance.StartCoroutine(GUIController.instance.ChangeMissionGroup());
		}
        GUIController.instance.ShowRewardHud(false, true, false);
        GUIController.instance.ShowScoreReward();
        ResetMissionAttributes();
        if (OnMissionGroupCompleted != null)
            OnMissionGroupCompleted();
    }

    /// <summary>
    /// Only keys held in the per-race dictionary count. For example, objective 50 on COIN is met
    /// once 50 coins are added in the current race.
    /// </summary>
    private void CheckOneRaceMission(string missionKey, int missionObjective, int missionIndex) {
        if (oneRaceMissionsProgress.ContainsKey(missionKey) && oneRaceMissionsProgress[missionKey] >= missionObjective) {
            GameData.SaveMissionDone(missionIndex, true);
        }
    }

    /// <summary>
    /// On completion, that key's cumulative total is set back to 0 and saved, so a later mission
    /// with the same key counts from zero. For example, TOTAL_DISTANCE at 5200 against 5000 is
    /// saved as 0.
    /// </summary>
    private void CheckMultipleRacesMission(string missionKey, int missionObjective, int missionIndex) {
        if (missionsProgress.ContainsKey(missionKey) && missionsProgress[missionKey] >= missionObjective)
        {
            GameData.SaveMissionDone(missionIndex, true);
            missionsProgress[missionKey] = 0f;
            GameData.SaveMultipleRacesMissionProgress(missionKey, (int)missionsProgress[missionKey]);
            GameData.SaveToDisk();
        }
    }

	/// <summary>
	/// Done if any unlocked vehicle has a nitro level of at least amount. The search stops at the
	/// first match. The shield and multiplier checks below follow the same pattern.
	/// </summary>
	private void CheckNitroMission(int amount, int numMission) {
		foreach(var vehicle in Purchases.PurchasesManager.Instance.Vehicles) {
			if(vehicle.NitroLevel>=amount && vehicle.IsUnlocked) {
				GameData.SaveMissionDone(numMission, true);
				return;
			}
		}
	}

	private void CheckShieldMission(int amount, int numMission) {
		foreach(var vehicle in Purchases.PurchasesManager.Instance.Vehicles) {
			if(vehicle.ShieldLevel>=amount && vehicle.IsUnlocked) {
				GameData.SaveMissionDone(numMission, true);
				return;
			}
		}
	}

	private void CheckMultScoreMission(int amount, int numMission) {
		foreach(var vehicle in Purchases.PurchasesManager.Instance.Vehicles) {
			if(vehicle.ScoreMultiplierLevel>=amount && vehicle.IsUnlocked) {
				GameData.SaveMissionDone(numMission, true);
				return;
			}
		}
	}

	/// <summary>
	/// Here the mission amount is read as a car index and compared with the currently selected car.
	/// </summary>
	private void CheckUseCarMission(int ncar, int numMission) {
		if(ShopCharacter.instance.GetSelectedCar()==ncar) {
			GameData.SaveMissionDone(numMission, true);
		}
	}

	public int GetScoreMultiplyReward(){
		return scoreMultiply;
	}
	public int GetMissionGroup(){
		return missionGroup;
	}
	public void SetMissionGroupRace(int n){
		missionGroupRace=n;
	}
	public int GetMissionGroupRace(){
		return missionGroupRace;
	}

	/// <summary>
	/// With three missions per group, group 2 starts at mission 6.
	/// </summary>
	public int GetFirstMissionInGroup() {
		return missionGroup*nMissionsInGroup;
	}

	public int GetNumMissionsInGroup() {
		return nMissionsInGroup;
	}

	/// <summary>
	/// True once missionGroup reaches maxMissionGroup, which stops the checks in Update.
	/// </summary>
	public bool AllMissionsDone(){
		return missionGroup>=maxMissionGroup;
	}

    /// <summary>
    /// The term a mission was imported from, by mission index.
    /// </summary>
    public string GetKey(int numMission) {
        return missionTerms[numMission];
    }

    /// <summary>
    /// Loads the source lazily in case this is called before Start has set it.
    /// </summary>
    public LanguageSource GetLanguageSource() {
        if(source==null) {
            source=LocalizationManager.Sources[0];
        }
        return source;
    }

    /// <summary>
    /// True only when an unfinished mission of the current group uses this key.
    /// </summary>
    public bool IsMissionKeyActive(string key) {
        int firstMissionInGroup=GetFirstMissionInGroup();
        int lastMissionInGroup=firstMissionInGroup+nMissionsInGroup;
        if(lastMissionInGroup>missions.Count) {
            lastMissionInGroup=missions.Count;
        }
        for(int i=firstMissionInGroup; i<lastMissionInGroup; i++) {
            MissionData data=missions[i];
            if(data.key==key && !GameData.LoadMissionDone(i)) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Clears every mission's done flag and returns to the first group. scoreMultiply and
    /// missionGroupRace are left unchanged.
    /// </summary>
    public void ResetMissions()
    {
        for (int i = 0; i < missions.Count; i++)
        {
            missionGroup = 0;
            GameData.SaveMissionDone(i, false);
        }
    }

    /// <summary>
    /// Distance counts toward both the per-race and the cumulative distance missions.
    /// </summary>
    public void AddDistance(float distance){
        oneRaceMissionsProgress[distKey] += distance;
        missionsProgress[totalDistKey] += distance;
    }

    public void AddCoins(float coins){
        oneRaceMissionsProgress[coinsKey] += coins;
    }

    public void AddBills(float bills){
        oneRaceMissionsProgress[billsKey] += bills;
    }

    /// <summary>
    /// One police hit raises both the race count and the cumulative count by one.
    /// </summary>
    public void OnPoliceHit() {
        oneRaceMissionsProgress[policeHitsKey]++;
        missionsProgress[totalPoliceHitsKey]++;
    }

    public float PoliceHits
    {
        get { return missionsProgress[totalPoliceHitsKey]; }
    }

    public void OnPlayerUsesSaveMe() {
        oneRaceMissionsProgress[saveMeKey]++;
    }

    public void OnPlayerJumpsRamp() {
        oneRaceMissionsProgress[rampKey]++;
    }

    /// <summary>
    /// These four events have only cumulative counters, with no per-race counterpart.
    /// </summary>
    public void OnPlayerUsesFullMultiply() {
        missionsProgress[totalFullMultiplysKey]++;
    }

    public void OnPlayerGetsMagicBox() {
        missionsProgress[totalMagicBoxKey]++;
    }

    public void OnPlayerUsesImpulse() {
        missionsProgress[totalImpulsesKey]++;
    }

    public void OnPlayerUsesShield() {
        missionsProgress[totalShieldsKey]++;
    }

    /// <summary>
    /// The stored float is truncated to an int.
    /// </summary>
    public int TotalMagicBoxesObtained {
        get { return (int)missionsProgress[totalMagicBoxKey]; }
    }

    /// <summary>
    /// Returns 0 before missions are imported. Per-race counters are checked before cumulative
    /// ones, and the value is truncated, so 123.7 metres reports 123. Keys in neither dictionary,
    /// such as NITRO, report 0.
    /// </summary>
    public float GetMissionProgress(int missionIndex) {
        if(missions==null) {
            return 0;
        }
        return getProgressOf(missions[missionIndex].key);
    }

    private int getProgressOf(string missionKey) {
        if (oneRaceMissionsProgress.ContainsKey(missionKey))
        {
            return (int)oneRaceMissionsProgress[missionKey];
        }
        if (missionsProgress.ContainsKey(missionKey))
        {
            return (int)missionsProgress[missionKey];
        }
        return 0;
    }

    /// <summary>
    /// Indexes the dictionary directly, so a key that is not a cumulative one throws
    /// KeyNotFoundException.
    /// </summary>
    public float GetMultipleRacesMissionProgress(string missionKey)
    {
        return missionsProgress[missionKey];
    }

    public int GetMissionObjective(int missionIndex) {
        if(missions!=null) {
            return missions[missionIndex].amount;
        }
        return 0;
    }

    public bool IsMissionDone(int missionIndex) {
        return GameData.LoadMissionDone(missionIndex);
    }

    /// <summary>
    /// Returns true before missions are imported. Otherwise it tests whether the mission's key is
    /// one of the per-race counter keys.
    /// </summary>
    public bool IsOneRaceMission(int missionIndex) {
        if(missions==null) {
            return true;
        }
        foreach (string s in oneRaceMissionsProgress.Keys)
        {
            if (s == missions[missionIndex].key)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Also returns true before import. Otherwise it tests membership in oneActionMissions.
    /// </summary>
    public bool IsOneActionMission(int missionIndex) {
        if (missions == null)
        {
            return true;
        }
        
        return oneActionMissions.Contains(missions[missionIndex].key);
    }
}
