/*
 * Gives a building a random animation speed of 0.8 to 1.2 and, at random, deactivates it.
 */
using UnityEngine;

public class RandomJumpingBuilding : MonoBehaviour
{
	private Animator anim;
	// Use this for initialization
	void Start()
	{
		anim = GetComponent<Animator>();
		anim.speed = Random.Range(0.8f, 1.2f);

		if(activeAnim()){
			gameObject.SetActive(false);
		}else{
			
			gameObject.SetActive(true);
			
		}


	}
	
	public bool activeAnim(){
		
		// Integer Random.Range(0,9) yields 0–8, so 5–8 (four of nine) return true.
		float random = Random.Range(0,9);		
		
		return random >= 5;
	}

	
	
}
