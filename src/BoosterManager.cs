/*
 * Holds per-item-type booster cooldowns behind a static instance. Start publishes the instance and
 * builds the tracker from the serialized cooldown list; a repeated itemType makes Dictionary.Add
 * throw. Booster reads and stamps the tracker, so this Start must have run before any booster
 * checks.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class BoosterManager : MonoBehaviour
{
    public class BoosterTimes
    {
        private float cooldown;
        /// <summary>
        /// Holds the race time of last use, which Booster compares against Cooldown.
        /// </summary>
        private float timeSinceLastUsed;
       
        public BoosterTimes(float minTime)
        {
            this.cooldown = minTime;           
        }

        public float Cooldown
        {
            get
            {
                return cooldown;
            }           
        }

        public float TimeSinceLastUsed
        {
            get
            {
                return timeSinceLastUsed;
            }

            set
            {
                timeSinceLastUsed = value;
            }
        }
    }

    [Serializable]
    public class BoosterCooldown
    {
        [SerializeField]
        public Item.TypeItem itemType;
        [SerializeField]  
        public float cooldown;      
    }

    private static BoosterManager instance;

    [SerializeField]
    private BoosterCooldown[] boosterMinCooldown;

    private Dictionary<Item.TypeItem, BoosterTimes> boosterTimeTracker;

    public static BoosterManager Instance
    {
        get
        {
            return instance;
        }
    }
    public Dictionary<Item.TypeItem, BoosterTimes> BoosterTimeTracker
    {
        get
        {
            return boosterTimeTracker;
        }
    }

    void Start()
    {
        instance = this;

        InitializeBoosterTimeTracker(); 

    }

    private void InitializeBoosterTimeTracker()
    {
        boosterTimeTracker = new Dictionary<Item.TypeItem, BoosterTimes>();

        for (int i = 0; i < boosterMinCooldown.Length; i++)
            boosterTimeTracker.Add(boosterMinCooldown[i].itemType, new BoosterTimes(boosterMinCooldown[i].cooldown));
    }

    //Inicializa os cooldowns, para que os boosters nao demorem para aparecer
    public void InitBoosterTimes()
    {
        // Example: a cooldown of 20 stores 10, so the check that raceTime minus 10 exceeds 20
        // first holds once raceTime passes 30. ItemBooster must be configured, or this indexer
        // throws.
        boosterTimeTracker[Item.TypeItem.ItemBooster].TimeSinceLastUsed = boosterTimeTracker[Item.TypeItem.ItemBooster].Cooldown / 2;

        for (int i = 0; i < boosterMinCooldown.Length; i++)
        {
            if (boosterMinCooldown[i].itemType != Item.TypeItem.ItemBooster)
                boosterTimeTracker[boosterMinCooldown[i].itemType].TimeSinceLastUsed = -boosterTimeTracker[boosterMinCooldown[i].itemType].Cooldown;
        }
    }
}
