/*
 * Shows this mesh only while a boss is on scene and the assigned bomb is at or below height 0.3.
 * Above that height the mesh is hidden, and with no boss it keeps its current state.
 */
using UnityEngine;

public class ShadowActivate : MonoBehaviour
{
    public GameObject bomb;
    private MeshRenderer meshRenderer;
	
	void Start () 
    {
        meshRenderer = GetComponent<MeshRenderer>();
	}
	
	void Update () 
    {
        if (BossManager.Instance.BossIsOnScene)
        {
            if (bomb.transform.position.y <= 0.3 && !meshRenderer.enabled)
            {
                meshRenderer.enabled = true;
            }
            else if (bomb.transform.position.y > 0.3 && meshRenderer.enabled)
            {
                meshRenderer.enabled = false;
            }
        }
	}
}
