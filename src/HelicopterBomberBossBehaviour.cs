/*
 * Bomber boss variant that exposes a pattern difficulty read from a curve at the boss level and
 * truncated to an int, and that places its reward at ground height.
 */
using UnityEngine;
using AlleTro.Timer;

public class HelicopterBomberBossBehaviour : BomberBossBehaviour 
{
    [SerializeField]
    [Space(10)]
    private AnimationCurve patternDifficulty;

    public int EvaluateDifficulty()
    {
        return (int)patternDifficulty.Evaluate(difficulty);
    }

    protected override void setReward()
    {
        GameObject reward = Instantiate(rewardPrefab, transform.position, transform.localRotation); 
        reward.SetActive(false);
        if (!bombLauncher.IsItemBelow())
        {
            reward.transform.position = new Vector3(reward.transform.position.x, 0, reward.transform.position.z);
        }
        else 
        {
            // When something is below, the reward is placed 10 units further along z.
            reward.transform.position = new Vector3(reward.transform.position.x, 0, reward.transform.position.z + 10);
        }
        reward.SetActive(true);
    }
}
