/*
 * Shows and hides the player's particle effects. Each effect is a GameObject carrying a
 * ParticleSystem: it is hidden at start, shown on demand, and hidden again by a coroutine after
 * its system's duration. Start caches every duration once and switches the effects off, so the
 * Enable methods rely on it having run. Nitro, bill-nitro and shield are toggled by explicit
 * Enable and Disable calls rather than by a timer. Crash effects pick one of three variants and
 * mirror side placements according to which side the obstacle lies on.
 */
using UnityEngine;
using System.Collections;

public class ParticlesSystem : MonoBehaviour
{
	public GameObject startNitro;
	public GameObject nitro;
	public GameObject crash;
	public GameObject crashText;
	public GameObject crashSideCar;
	public GameObject crashSideCarText;
	public GameObject crashNitro;
	public GameObject crashNitroText;
	public GameObject coin;
	public GameObject bill;
	public GameObject billFall;
	public GameObject billNitro;
	public GameObject item;
	public GameObject fallRamp;
	public GameObject derrapeInicial;
	public GameObject shield;
	public GameObject coinBag;
	
	/// <summary>
	/// Heights added to the hit position for the positioned effects; itemY is instead added to z by
	/// EnableItem.
	/// </summary>
	public float coinY = 0.1f;
	public Vector3 coinPosRamp = new Vector3(0, 0, 1.1f);
	public float billY = 0.4f;
	public float billFallY = 0.4f;
	public float itemY = 1.5f;
	public float coinBagY = 0.4f;	
	
	/// <summary>
	/// Local offsets for crash effects on the obstacle's greater-x side; EnableCrash negates their
	/// x for the other side, while crashNitroPos and crashFrontPos are used as they are.
	/// </summary>
	public Vector3 crashSidePos;
	public Vector3 crashPosText;
	public Vector3 crashSideCarPos;
	public Vector3 crashSideCarPosText;
	public Vector3 crashNitroPos;
	public Vector3 crashFrontPos;
	
	private float startNitroDuration;
	private float crashDuration;
	private float crashSideCarDuration;
	private float crashNitroDuration;
	private float coinDuration;
	private float billDuration;
	private float billFallDuration;
	private float itemDuration;
	private float fallRampDuration;
	private float derrapeInicialDuration;
	private float coinBagDuration;
	/// <summary>
	/// Holds each child ParticleSystem of nitro plus one extra last slot for nitro's own system. It
	/// stays null when nitro is unassigned.
	/// </summary>
	private ParticleSystem[] nitroParticles;

	// Use this for initialization
	void Start()
	{
		InitParticles();
	}
	
	/// <summary>
	/// Reads each duration from the system's configured duration before deactivating the object.
	/// Unassigned effects keep a duration of zero and are skipped by their Enable calls.
	/// </summary>
	private void InitParticles()
	{
		if (startNitro != null) {
			startNitroDuration = startNitro.GetComponent<ParticleSystem>().duration;
			startNitro.SetActive(false);
		}	
		if (nitro != null)
		{
			ParticleSystem[] particles = nitro.GetComponentsInChildren<ParticleSystem>();
			// One slot larger than the child list so the final slot can take the root system
			// below.
			nitroParticles = new ParticleSystem[particles.Length + 1];
			for (int  i = 0; i < particles.Length; i++)
			{
				ParticleSystem particle = particles[i];
				// Emission starts off, so nitro shows nothing until EnableNitro turns every entry
				// on.
				particle.enableEmission = false;
				nitroParticles[i] = particle;
			}
			nitroParticles[nitroParticles.Length - 1] = nitro.GetComponent<ParticleSystem>();
		}			
		if (billNitro != null)
		{
			billNitro.GetComponent<ParticleSystem>().enableEmission = false;
		}		
		if (crash != null) {
			crashDuration = crash.GetComponent<ParticleSystem>().duration;
			crash.SetActive(false);
		}	
		if (crashSideCar != null) {
			crashSideCarDuration = crashSideCar.GetComponent<ParticleSystem>().duration;
			crashSideCar.SetActive(false);
		}	
		if (crashNitro != null) {
			crashNitroDuration = crashNitro.GetComponent<ParticleSystem>().duration;
			crashNitro.SetActive(false);
		}		
		if (coin != null) {
			coinDuration = coin.GetComponent<ParticleSystem>().duration;
			coin.SetActive(false);
		}	
		if (bill != null) {
			billDuration = bill.GetComponent<ParticleSystem>().duration;
			bill.SetActive(false);
		}	
		if (billFall != null) {
			billFallDuration = billFall.GetComponent<ParticleSystem>().duration;
			billFall.SetActive(false);
		}
	
		if (item != null) {
			itemDuration = item.GetComponent<ParticleSystem>().duration;
			item.SetActive(false);
		}	
		
		if (fallRamp != null) {
			fallRampDuration = fallRamp.GetComponent<ParticleSystem>().duration;
			fallRamp.SetActive(false);
		}
		
		if (derrapeInicial != null)
		{
			derrapeInicialDuration = derrapeInicial.GetComponent<ParticleSystem>().duration;
			derrapeInicial.SetActive(false);
		}
		
		// The shield has no timer, so no duration is read; only EnableShield and DisableShield
		// change it.
		if (shield != null) {
			shield.SetActive(false);
		}
		
		if (coinBag != null) {
			coinBagDuration = coinBag.GetComponent<ParticleSystem>().duration;
			coinBag.SetActive(false);
		}		
	}
	
	/// <summary>
	/// Deactivates every assigned effect object at once, including nitro and bill-nitro, which
	/// EnableNitro and EnableBillNitro reactivate. Pending hide coroutines keep running.
	/// </summary>
	public void DisableAll()
	{
		if (startNitro != null) {			
			startNitro.SetActive(false);			
		}	
		if (nitro != null)
		{		
			nitro.SetActive(false);
		}			
		if (billNitro != null)
		{
			billNitro.SetActive(false);
		}		
		if (crashSideCar != null) {			
			crashSideCar.SetActive(false);			
		}	
		if (crashNitro != null) {			
			crashNitro.SetActive(false);			
		}		
		if (crash != null) {			
			crash.SetActive(false);			
		}		
		if (coin != null) {			
			coin.SetActive(false);
		}	
		if (bill != null) {			
			bill.SetActive(false);			
		}	
		if (billFall != null) {			
			billFall.SetActive(false);			
		}		
		if (item != null) {			
			item.SetActive(false);			
		}		
		if (fallRamp != null) {			
			fallRamp.SetActive(false);			
		}		
		if (derrapeInicial != null)
		{			
			derrapeInicial.SetActive(false);			
		}		
		if (shield != null) {			
			shield.SetActive(false);			
		}		
		if (coinBag != null) {			
			coinBag.SetActive(false);			
		}		
	}
	
	/// <summary>
	/// The start-nitro effect stays visible for its cached duration, then DisableStartNitro hides
	/// it.
	/// </summary>
	public void EnableStartNitro()
	{
		if (startNitro != null)
		{			
			startNitro.SetActive(true);
			StartCoroutine(DisableStartNitro());
		}
	}

	public IEnumerator DisableStartNitro()
	{		
		if (startNitro != null)
		{
			// WaitForSeconds counts scaled time. While the game clock is stopped, the coroutine
			// yields for a fixed-update step before and after the timed wait, then hides the
			// effect.
			if (Time.timeScale == 0) {
				yield return new WaitForFixedUpdate ();
			}
			yield return new WaitForSeconds (startNitroDuration);
			if (Time.timeScale == 0) {
				yield return new WaitForFixedUpdate ();
			}			
			startNitro.SetActive (false);
		}
	}
	
	/// <summary>
	/// Returns the emission flag of the first array entry. EnableNitro and DisableNitro set all
	/// entries together, so that one entry stands for the whole effect. Requires nitro to have been
	/// assigned at Start.
	/// </summary>
	public bool IsNitroActive()
	{
		return nitroParticles[0].enableEmission;
	}
	
	/// <summary>
	/// Reactivates the object too, since DisableAll may have deactivated it, then turns emission on
	/// for every cached system.
	/// </summary>
	public void EnableNitro()
	{
		if (nitro != null) {
			nitro.SetActive(true);
			foreach(ParticleSystem part in nitroParticles) {
				part.enableEmission = true;		
			}						
		}
	}
	
	/// <summary>
	/// Pauses the root system; Unity's Pause applies to child systems by default, so the whole
	/// nitro effect freezes until ResumeNitro plays it again.
	/// </summary>
	public void PauseNitro()
	{
		if (nitro != null) {
				nitro.GetComponent<ParticleSystem>().Pause();
		}
	}

	public void ResumeNitro()
	{
		if (nitro != null) {
				nitro.GetComponent<ParticleSystem>().Play();
		}
	}

	
	/// <summary>
	/// Only emission is switched off and the object stays active, so particles already emitted
	/// finish their lifetime instead of vanishing.
	/// </summary>
	public void DisableNitro()
	{
		if (nitro != null) {
			foreach(ParticleSystem part in nitroParticles) {
				part.enableEmission = false;				
			}
		}
	}
	
	public void EnableBillNitro()
	{
		if (billNitro != null)
		{
			billNitro.SetActive(true);
			billNitro.GetComponent<ParticleSystem>().enableEmission = true;
		}
	}
	
	/// <summary>
	/// billNitro must be assigned before PauseBillNitro or ResumeBillNitro is called.
	/// </summary>
	public void PauseBillNitro()
	{
		billNitro.GetComponent<ParticleSystem>().Pause();
	}

	public void ResumeBillNitro()
	{
		billNitro.GetComponent<ParticleSystem>().Play();
	}
	
	/// <summary>
	/// As with DisableNitro, emission stops but the object stays active, so existing particles play
	/// out.
	/// </summary>
	public void DisableBillNitro()
	{
		if (billNitro != null)
		{
			billNitro.GetComponent<ParticleSystem>().enableEmission = false;
		}
	}
	
	public void EnableShield()
	{
		if (shield != null) {
			shield.SetActive(true);									
		}
	}
	
	public void DisableShield()
	{
		if (shield != null) {
			shield.SetActive(false);								
		}
	}
	
	
	/// <summary>
	/// Picks one crash variant in priority order: the nitro crash when nitro is active, else the
	/// side-with-car crash, else the general crash. It records the choice as crashType 0, 1 or 2
	/// for DisableCrash. For example, isNitroActive true with isCrashSideWithCar true still gives
	/// type 0.
	/// </summary>
	public void EnableCrash(Vector3 obstaclePos, bool isFrontCrash, bool isCrashSideWithCar, bool isNitroActive)
	{
		int crashType;
		if (isNitroActive) {
			crashType = 0;
			if (crashNitro != null) {
				// If this variant is still showing from an earlier crash, stopping DisableCrash by
				// name cancels every pending DisableCrash coroutine on this component, so the old
				// timer cannot hide the restarted effect. Toggling the object off and on restarts
				// its particles.
				if (crashNitro.activeSelf) {
					StopCoroutine("DisableCrash");
					crashNitro.SetActive(false);
				}
				crashNitro.SetActive(true);
				crashNitro.transform.localPosition = crashNitroPos;
			}	
		}
		else if (isCrashSideWithCar) {
			crashType = 1;
			if (crashSideCar != null) {
				if (crashSideCar.activeSelf) {
					StopCoroutine("DisableCrash");
					crashSideCar.SetActive(false);
				}
				crashSideCar.SetActive(true);
				// Compares obstaclePos.x with this object's local x. A greater value keeps the
				// configured offsets; a smaller one mirrors their x, e.g. crashSideCarPos (0.6, 1,
				// 0) becomes (-0.6, 1, 0). When the two are equal, neither branch runs and the
				// previous placement stays.
				if (obstaclePos.x > transform.localPosition.x)
				{
					crashSideCar.transform.localPosition = crashSideCarPos;
					if (crashSideCarText != null) {
						crashSideCarText.transform.localPosition = crashSideCarPosText;
					}
				}
				else if (obstaclePos.x < transform.localPosition.x)
				{
					crashSideCar.transform.localPosition = new Vector3(-crashSideCarPos.x, crashSideCarPos.y, crashSideCarPos.z);
					if (crashSideCarText != null) {
						crashSideCarText.transform.localPosition = new Vector3(-crashSideCarPosText.x, crashSideCarPosText.y, crashSideCarPosText.z);
					}
				}
			}			
		} else {
			crashType = 2;
			if (crash != null) {
				if (crash.activeSelf) {
					StopCoroutine("DisableCrash");
					crash.SetActive(false);
				}
				crash.SetActive(true);				
				// A front crash uses crashFrontPos and leaves crashText where it is; only side
				// crashes move the text.
				if (isFrontCrash)
				{
					crash.transform.localPosition = crashFrontPos;
				}
				else if (obstaclePos.x > transform.localPosition.x)
				{			
					crash.transform.localPosition = crashSidePos;	
					if (crashText != null)
					{
						crashText.transform.localPosition = crashPosText;
					}			
				}
				else if (obstaclePos.x < transform.localPosition.x)
				{
					crash.transform.localPosition = new Vector3(-crashSidePos.x, crashSidePos.y, crashSidePos.z);
					if (crashText != null)
					{
						crashText.transform.localPosition = new Vector3(-crashPosText.x, crashPosText.y, crashPosText.z);
					}
				}
			}			
		}
		
		// Started by name so the StopCoroutine("DisableCrash") calls above can find it. It runs
		// even when the chosen effect is unassigned; DisableCrash then does nothing after its
		// wait.
		StartCoroutine(
			"DisableCrash", crashType);
	}
	
	/// <summary>
	/// Waits the cached duration of the variant matching crashType (0 nitro, 1 side-with-car, any
	/// other value general). It uses the same paused-clock handling as DisableStartNitro, then
	/// hides that variant.
	/// </summary>
	public IEnumerator DisableCrash(int crashType)
	{
		if (crashType == 0) {
			if (Time.timeScale == 0) {
				yield return new WaitForFixedUpdate ();
			}
			yield return new WaitForSeconds (crashNitroDuration);
			if (Time.timeScale == 0) {
				yield return new WaitForFixedUpdate ();
			}
			if (crashNitro != null) {					
				crashNitro.SetActive (false);
			}			
		}
		else if (crashType == 1) {
			if (Time.timeScale == 0) {
				yield return new WaitForFixedUpdate ();
			}
			yield return new WaitForSeconds (crashSideCarDuration);
			if (Time.timeScale == 0) {
				yield return new WaitForFixedUpdate ();
			}
			if (crashSideCar != null) {					
				crashSideCar.SetActive (false);
			}
		} else {
			if (Time.timeScale == 0) {
				yield return new WaitForFixedUpdate ();
			}
			yield return new WaitForSeconds (crashDuration);
			if (Time.timeScale == 0) {
				yield return new WaitForFixedUpdate ();
			}
			if (crash != null) {					
				crash.SetActive (false);
			}
		}
	}
	
	/// <summary>
	/// Requires a Controller on this same GameObject. On a ramp the coin effect goes to coinPosRamp
	/// relative to its parent and pos is ignored. Otherwise it is placed in world space at pos
	/// raised by coinY, e.g. pos (2, 0, 10) with coinY 0.1 gives (2, 0.1, 10).
	/// </summary>
	public void EnableCoin(Vector3 pos)
	{
		if (coin != null)
		{
			
            if (gameObject.GetComponent<Controller>().IsRamp())
            {
                coin.transform.localPosition = coinPosRamp;
            }
            else
            {
                coin.transform.position = new Vector3(pos.x, pos.y + coinY, pos.z);
            }
			coin.SetActive(true);					
			StartCoroutine(DisableCoin());
		}
	}
	
	public IEnumerator DisableCoin()
	{
		if (coin != null)
		{
			
			if (Time.timeScale == 0) {
				yield return new WaitForFixedUpdate ();
			}
			yield return new WaitForSeconds (coinDuration);
			if (Time.timeScale == 0) {
				yield return new WaitForFixedUpdate ();
			}
			coin.SetActive (false);					
		}
	}
	
	/// <summary>
	/// Places the bag effect at pos raised by coinBagY in world space, then it hides itself after
	/// its cached duration.
	/// </summary>
	public void EnableCoinBag(Vector3 pos)
	{
		if (coinBag != null)
		{
			coinBag.transform.position = new Vector3(pos.x, pos.y + coinBagY, pos.z);
			coinBag.SetActive(true);					
			StartCoroutine(DisableCoinBag());
		}
	}
	
	public IEnumerator DisableCoinBag()
	{
		if (coinBag != null)
		{
			
			if (Time.timeScale == 0) {
				yield return new WaitForFixedUpdate ();
			}
			yield return new WaitForSeconds (coinBagDuration);
			if (Time.timeScale == 0) {
				yield return new WaitForFixedUpdate ();
			}			
			coinBag.SetActive (false);					
		}
	}
	
	
	/// <summary>
	/// Same pattern as the coin off a ramp: world position pos raised by billY, then a timed hide.
	/// </summary>
	public void EnableBill(Vector3 pos)
	{
		if (bill != null)
		{			
			bill.transform.position = new Vector3(pos.x, pos.y + billY, pos.z);
			bill.SetActive(true);					
			StartCoroutine(DisableBill());
		}
	}
	
	public IEnumerator DisableBill()
	{
		if (bill != null)
		{			
			if (Time.timeScale == 0) {
				yield return new WaitForFixedUpdate ();
			}
			yield return new WaitForSeconds (billDuration);
			if (Time.timeScale == 0) {
				yield return new WaitForFixedUpdate ();
			}
			bill.SetActive (false);					
		}
	}
	
	/// <summary>
	/// Shown wherever the effect already sits; no position is passed in.
	/// </summary>
	public void EnableBillFall()
	{
		if (billFall != null)
		{
			billFall.SetActive(true);					
			StartCoroutine(DisableBillFall());
		}
	}
	
	public IEnumerator DisableBillFall()
	{
		if (billFall != null)
		{			
			if (Time.timeScale == 0) {
				yield return new WaitForFixedUpdate ();
			}
			yield return new WaitForSeconds (billFallDuration);
			if (Time.timeScale == 0) {
				yield return new WaitForFixedUpdate ();
			}
			billFall.SetActive (false);					
		}
	}
	
	
	/// <summary>
	/// Keeps the item effect's current world y and shifts z forward by itemY instead of raising y.
	/// For example, pos (1, 0, 20) with itemY 1.5 and a current y of 3 gives (1, 3, 21.5).
	/// </summary>
	public void EnableItem(Vector3 pos)
	{
		if (item != null)
		{
			item.transform.position = new Vector3(pos.x, item.transform.position.y, pos.z + itemY);
			item.SetActive(true);					
			StartCoroutine(DisableItem());
		}
	}
	
	public IEnumerator DisableItem()
	{
		if (item != null)
		{
			if (Time.timeScale == 0) {
				yield return new WaitForFixedUpdate ();
			}
			yield return new WaitForSeconds (itemDuration);
			if (Time.timeScale == 0) {
				yield return new WaitForFixedUpdate ();
			}
			item.SetActive (false);					
		}
	}
	
	/// <summary>
	/// Like EnableBillFall, fallRamp and derrapeInicial keep their current placement and hide after
	/// their cached durations.
	/// </summary>
	public void EnableFallRamp()
	{
		if (fallRamp != null)
		{
			fallRamp.SetActive(true);					
			StartCoroutine(DisableFallRamp());
		}
	}
	
	public IEnumerator DisableFallRamp()
	{
		if (fallRamp != null)
		{
			if (Time.timeScale == 0) {
				yield return new WaitForFixedUpdate ();
			}
			yield return new WaitForSeconds (fallRampDuration);
			if (Time.timeScale == 0) {
				yield return new WaitForFixedUpdate ();
			}
			fallRamp.SetActive (false);					
		}
	}
	
	public void EnableDerrapeInicial()
	{
		if (derrapeInicial != null)
		{
			derrapeInicial.SetActive(true);					
			StartCoroutine(DisableDerrapeInicial());
		}
	}
	
	/// <summary>
	/// The same timed hide as the other effects, using derrapeInicialDuration cached at Start.
	/// </summary>
	public IEnumerator DisableDerrapeInicial()
	{
		if (derrapeInicial != null)
		{
			if (Time.timeScale == 0) {
				yield return new WaitForFixedUpdate ();
			}
			yield return new WaitForSeconds (derrapeInicialDuration);
			if (Time.timeScale == 0) {
				yield return new WaitForFixedUpdate ();
			}
			derrapeInicial.SetActive (false);					
		}
	} 
}
