/*
 * Builds an obstacle that drops from height 50 onto the track once the player is within 45 units.
 * It shows falling particles and sound on the way down, then crash particles, a ground decal and a
 * crash sound on landing. Enable chooses a minimum spawn gap from three race-time bands and
 * registers the obstacle with PatternSystem; Disable unregisters it. The falling particle systems
 * are collected lazily into one array. A pause flag keeps pause and resume from repeating.
 */
using UnityEngine;
using System.Collections;

public class VerticalObstacle : ObstacleType
{	
	public GameObject particlesVerticalFalling;
	public GameObject particlesVerticalCrashing;
	
	public GameObject textureVerticalCrashing;
	
	protected bool verticalMovingItem = false;
	
	/// <summary>
	/// True only between a pause and the next resume of the falling particles.
	/// </summary>
	private bool fallingParticlesPause = false;
	/// <summary>
	/// Holds the children's particle systems plus the root's own in the last slot. It is built
	/// once.
	/// </summary>
	private ParticleSystem[] fallingParticles;
	
	void Start(){
		base.Start();
		SetItemType();
		InitFallingParticles();
	}
	
	protected override void SetItemType(){
		itemType = Item.TypeItem.Vertical_Obstacle;
	}
	
	protected override void Update(){
		base.Update();
		VerticalMovingItem();
	}
	
	public override void Enable(){
		float iniTime;
		float minTime;
		// Before verticalObstacleIniTime nothing spawns, because raceTime − 0 > raceTime is false.
		// Between IniTime and MoreTime a spawn needs more than verticalObstacleMinTime since the
		// last one. After MoreTime any positive gap is enough.
		if(GameController.instace.raceTime >= GameController.instace.verticalObstacleIniTime 
				&& GameController.instace.raceTime <= GameController.instace.verticalObstacleMoreTime){
			iniTime = GameController.instace.verticalObstacleTime;
			minTime = GameController.instace.verticalObstacleMinTime;
		}
		else if(GameController.instace.raceTime > GameController.instace.verticalObstacleMoreTime){
			iniTime = GameController.instace.verticalObstacleTime;
			minTime = 0.0f;
		}
		else{
			iniTime = 0.0f;
			minTime = GameController.instace.raceTime;
		}
		
		// The crash decal from a previous landing is hidden on every Enable.
		textureVerticalCrashing.SetActive(false);
		
		if(GameController.instace.raceTime - iniTime > minTime){
			base.Enable();
			
			particlesVerticalFalling.gameObject.SetActive(false);
			particlesVerticalCrashing.gameObject.SetActive(false);
			
			foreach(Transform child in transform){
				if(child.GetComponent<Renderer>() != null){
					child.GetComponent<Renderer>().enabled = true;
				}
			}
			PatternSystem.instance.AddActiveObstacle(gameObject);
			StartCoroutine(UseVerticalMovingItem());
			// Records this spawn time for the next obstacle's gap check.
			GameController.instace.verticalObstacleTime = GameController.instace.raceTime;
		}
		else{
			base.Disable();
			foreach(Transform child in transform){
				if(child.GetComponent<Renderer>() != null){
					child.GetComponent<Renderer>().enabled = false;
				}
			}
		}
	}
	
	protected void ResetVerticalMovingItem(){
		verticalMovingItem = false;
	}
	
	public  IEnumerator UseVerticalMovingItem(){
		while(!GameAttribute.gameAttribute.isPlaying){
			if(Time.timeScale == 0){
				yield return new WaitForFixedUpdate();
			}
			else{
				yield return 0;
			}
		}
		
		// Each fall starts at height 50 with falling particles on and crash particles off.
		transform.position = new Vector3(transform.position.x, 50, transform.position.z);
		EnableFallingParticles();
		DisableCrashingParticles();
		verticalMovingItem = true;
		fallingParticlesPause = false;
	}

	public override void Disable(){
		base.Disable();
		PatternSystem.instance.RemoveActiveObstacle(gameObject);
		
		if(verticalMovingItem){
			ResetVerticalMovingItem();
		}
		
		SoundManager.Instance.Stop("ObstacleFalling");
	}
	
	private void VerticalMovingItem(){
		float distanceFromPlayer = 45.0f;

		if(itemActive && verticalMovingItem){
			if(!GameAttribute.gameAttribute.isPlaying){
				ResetVerticalMovingItem();	
			}
			else{		
				// Restarts the falling particles each frame of the fall; this does nothing unless
				// they were paused.
				ResumeFallingParticles();
				if(transform.position.y <= 0.0f){
					transform.position = new Vector3(transform.position.x, 0, transform.position.z);
					SoundManager.Instance.Play("ObstacleFallingCrash");
					SoundManager.Instance.Stop("ObstacleFalling");
					if(textureVerticalCrashing != null){
						// The decal sits at y 0.01, just above the ground under the landing point.
						textureVerticalCrashing.transform.position = new Vector3(transform.position.x, 0.01f, transform.position.z);
						textureVerticalCrashing.SetActive(true);
					}
					ResetVerticalMovingItem();					
				}
				else if(transform.position.z-GameController.Instance.GetPlayerController().transform.position.z < distanceFromPlayer){
					Vector3 translate = Vector3.down * (speedMove + GameAttribute.gameAttribute.speed)* Time.deltaTime;			
					
					// Going down, the crash particles start within 1 unit of the ground. Falling
					// emission stops within 5 units, and the falling sound plays within 20.
					if(transform.position.y <= 1){
						EnableCrashingParticles();
					}
					if(transform.position.y <= 5){
						DisableFallingParticles();
					}
					if(transform.position.y <= 20){
						SoundManager.Instance.Play("ObstacleFalling");
					}
					
					transform.Translate(translate);
				}
			}
		}
		else if(verticalMovingItem){
			ResetVerticalMovingItem();	
		}
	}
	
	public void EnableFallingParticles(){
		// Init is run first, so the array exists even if Enable comes before Start.
		InitFallingParticles();
		ResumeFallingParticles();
		if(particlesVerticalFalling != null){
			particlesVerticalFalling.SetActive(true);
			foreach(ParticleSystem particleEmitter in fallingParticles){
				particleEmitter.enableEmission = true;
			}
		}
	}
	
	public void PauseFallingParticles(){
		// The flag makes repeated pause calls do nothing until a resume.
		if(particlesVerticalFalling != null && !fallingParticlesPause){
			foreach(ParticleSystem particleEmitter in fallingParticles){
				particleEmitter.GetComponent<ParticleSystem>().Pause();
			}
			fallingParticlesPause = true;
		}
	}
	
	public void ResumeFallingParticles(){
		if(particlesVerticalFalling != null && fallingParticlesPause){
			foreach(ParticleSystem particleEmitter in fallingParticles){
				particleEmitter.GetComponent<ParticleSystem>().Play();
			}
			fallingParticlesPause = false;
		}
	}
	
	public void DisableFallingParticles(){
		if(particlesVerticalFalling != null){
			foreach(ParticleSystem particleEmitter in fallingParticles){
				particleEmitter.enableEmission = false;
			}
		}
	}
	
	public void EnableCrashingParticles(){
		if(particlesVerticalCrashing != null){
			particlesVerticalCrashing.SetActive(true);
		}
	}
	
	public void DisableCrashingParticles(){
		if(particlesVerticalCrashing != null){
			particlesVerticalCrashing.SetActive(false);
		}
	}
	
	private void InitFallingParticles(){
		// The array is built only on the first call. Emission starts off until
		// EnableFallingParticles turns it on.
		if(particlesVerticalFalling != null && fallingParticles == null){
			ParticleSystem[] tempParticles = particlesVerticalFalling.GetComponentsInChildren<ParticleSystem>();
			// One extra slot holds the root object's own ParticleSystem.
			fallingParticles = new ParticleSystem[tempParticles.Length+1];
			for(int i = 0; i < tempParticles.Length; i++){
				ParticleSystem particleEmitter = tempParticles[i];
				particleEmitter.enableEmission = false;
				fallingParticles[i] = particleEmitter;
			}
			fallingParticles[fallingParticles.Length-1] = particlesVerticalFalling.GetComponent<ParticleSystem>();
		}
	}
}
