/*
 * With integer Random.Range(0,7) yielding 0–6, the particle emitter is enabled in two of seven
 * cases.
 */
using UnityEngine;

public class RandomParticlesBuilding : MonoBehaviour
{
	private ParticleEmitter particle;
	// Use this for initialization
	void Start ()
	{
		particle = GetComponent<ParticleEmitter> ();
		
		float particleRandom = Random.Range(0,7);
		
		if (particleRandom >= 5) {
			particle.enabled = true;
		}
	}
		
}
