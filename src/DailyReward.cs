/*
 * Hands out a sequence of coin or bill rewards, storing the current index and last claim time
 * through GameData. Start restores the index, the two time checks classify elapsed time, and
 * GiveReward credits the current reward and then advances.
 */
using UnityEngine;
using System;

public class DailyReward : MonoBehaviour {
    public Reward[] rewards;
    private int numReward;
    public static DailyReward instance;

    [Serializable]
    public struct Reward {
        public bool isCoin;
        public bool isBill;
        public int amount;
    }

    void Awake() {
        instance = this;
    }

	// Use this for initialization
	void Start () {
	    numReward = GameData.LoadNumReward();

        // A stored time of -1 triggers Reset, which saves index 0 and the current time.
        if (GameData.LoadTimeDailyReward() == -1) Reset();
	}

    public bool ValidTimeDailyReward(long time) {
        // Elapsed ticks become hours, so a claim counts only between 24 and 48 hours: 30 hours ago
        // gives true, 50 gives false.
        return (new TimeSpan(DateTime.UtcNow.Ticks - time).TotalHours > 24 && !ExeededTimeDailyReward(time));
    }

    public bool ExeededTimeDailyReward(long time) {
        return (new TimeSpan(DateTime.UtcNow.Ticks - time).TotalHours > 48);
    }

    public void GiveReward() {
        Reward r = rewards[numReward];

        if(r.isCoin) {
            GameData.SaveCoin(GameData.LoadCoin() + r.amount);
            GUIControllerGP.instance.SetTotalCoins(GameData.LoadCoin());
        }
        else if(r.isBill) {
            GameData.SaveBill(GameData.LoadBill() + r.amount);
            GUIControllerGP.instance.SetTotalBills(GameData.LoadBill());
        }


        // At the last reward the index stays put and only the claim time is saved.
        if (numReward < rewards.Length - 1)
            UpdateNumReward(numReward + 1);
        else {
            GameData.SaveTimeDailyReward();
            GameData.SaveToDisk();
        }

        SoundManager.instance.PlayingSound("BuyClic", false);
    }

    public void UpdateNumReward(int n) {
        numReward = n;
        GameData.SaveNumReward(n);
        GameData.SaveTimeDailyReward();
        GameData.SaveToDisk();
    }

    public void Reset() {
        UpdateNumReward(0);
    }

    public int GetNumReward() {
        return numReward;
    }
}
