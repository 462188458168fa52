/*
 * An abstract base for a mission with a string key and an integer objective. Each subclass decides
 * completion from a string-keyed progress dictionary.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class Mission {
    [SerializeField]
    protected string key;
    public string Key {
        get { return key; }
    }

    [SerializeField]
    protected int objectiveAmount;
    public int Objective {
        get { return objectiveAmount; }
    }

    public abstract bool CheckMissionCompleted(Dictionary<string, float> registeredMissionProgresses);

    public Mission(string key, int objectiveAmount) {
        this.key=key;
        this.objectiveAmount=objectiveAmount;
    }
}
