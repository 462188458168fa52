/*
 * Spawn slot that shows at most one of several candidate items. Enable first hides every
 * candidate, then goes on only if the slot's own cooldown in BoosterManager has elapsed and an
 * appearance roll succeeds. A weighted roll then picks a candidate, and it rerolls when that pick
 * is on cooldown but another weighted candidate is free. Showing a candidate stamps the current
 * race time on both that candidate's type and the slot's type, which restarts both cooldowns.
 */
using UnityEngine;


public class Booster : CollectableType
{
    public float appearanceProbability;

    public TypeProbability[] boosterTypeProbabilities;

    [System.Serializable]
    public class TypeProbability
    {
        public Item item;
        public float probability;
    }

    public override void Enable()
    {
        DisableAllObjects();
        
        if (CheckTime() && CheckProbability())
            SelectBooster(); 
    }   

    private bool CheckTime()
    {      
        float boosterLastTime = BoosterManager.Instance.BoosterTimeTracker[itemType].TimeSinceLastUsed;
        float boosterCooldown = BoosterManager.Instance.BoosterTimeTracker[itemType].Cooldown;

        // itemType must have an entry in BoosterManager's tracker, because the dictionary indexer
        // throws on a missing key.
        return (GameController.Instance.raceTime - boosterLastTime > boosterCooldown);       

    }

    private bool CheckProbability()
    {
        float numRoll = Random.Range(1f, 100f);
        return (numRoll <= appearanceProbability);
    }

    private void SelectBooster()
    {          
        // Weights are cumulative: with 50, 30 and 20, a roll of 65 passes 50 but not 80, so the
        // second entry is picked. If the weights sum to less than 100, a high roll picks nothing.
        float roll = Random.Range(1f, 100f);

        float currentProbability = 0;
        for (int i = 0; i < boosterTypeProbabilities.Length; i++)
        {
            currentProbability += boosterTypeProbabilities[i].probability;

            if (roll <= currentProbability)
            {
                if (CheckBoosterAvailability(boosterTypeProbabilities[i].item))
                    SetBooster(boosterTypeProbabilities[i].item);

                else if (System.Array.Exists(boosterTypeProbabilities, b => b.probability > 0 && CheckBoosterAvailability(b.item))) //Se o booster está em cooldown, tenta achar outro booster                        
                    SelectBooster();
                
                return;                
            }
        }
    }

    private bool CheckBoosterAvailability(Item type)
    {
        BoosterManager.BoosterTimes times;
        // Types with no tracker entry count as unavailable.
        if (BoosterManager.Instance.BoosterTimeTracker.TryGetValue(type.itemType, out times))
        {
            if (GameController.Instance.raceTime - times.TimeSinceLastUsed > times.Cooldown)
                return true;                      
        }      

        return false;

    }


    protected void SetBooster(Item item)
    {
        SetNewTimes(item);

        itemActive = true;
        gameObject.SetActive(true);
        item.SetItemActive(true);
    }

    private void SetNewTimes(Item item)
    {
        BoosterManager.Instance.BoosterTimeTracker[item.itemType].TimeSinceLastUsed = GameController.Instance.raceTime;
        BoosterManager.Instance.BoosterTimeTracker[itemType].TimeSinceLastUsed = GameController.Instance.raceTime;
    }

    private void DisableAllObjects()
    {
        for (int i = 0; i < boosterTypeProbabilities.Length; i++)
            boosterTypeProbabilities[i].item.SetItemActive(false);      
    }

    public override void ItemGet(Controller controller)
    {

    }

}
