/*
 * Places a bomb from the Pull component at launchPosition, detached from any parent, and activates
 * it, with no arming state or timers.
 */
using UnityEngine;

[RequireComponent(typeof(Pull))]
public class BombThrower : MonoBehaviour
{
    [SerializeField]
    private Transform launchPosition;

    private Pull bombsPull;

    #region UNITY_MESSAGES
    void Start()
    {
        bombsPull = GetComponent<Pull>();
    }
    #endregion

    public void LaunchBomb()
    {
        GameObject bomb = bombsPull.GetAvailableObject();
        bomb.transform.position = launchPosition.position;
        bomb.transform.parent = null;
        bomb.SetActive(true);
    }
}
