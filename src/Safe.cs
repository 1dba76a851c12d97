/*
 * Drives one player's safe: a hinged door swung by a joint motor, a three-digit counter showing
 * the linked container's total, creak and coin sounds, and owner-coloured materials. Setup runs
 * after a random delay of up to one second and reads the owner's input id for materials and
 * highlighting. SafeContainer deposit and withdraw events reach every safe, and each one refreshes
 * its counter only for its own owner. CloseSafeFinal ends play by waiting for both players to walk
 * away, then disabling the door's highlight and shutting it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Safe : MonoBehaviour {

	public CharacterInput ownerPlayer;
	
	[Header("Values to set")]
	public HingeJoint hinge;
	public SafeContainer safeContainer;
	public SafeContainer resourceContainer;
	public float closingPower = 80f;
	public float openingPower = 33f;
	public AudioSource safeFXSource;
	public AudioSource creakSource;
	public AudioClip openSound;
	public AudioClip closeSound;
	public AudioSource wheelSound;
	public AudioSource addGoldSound;
	public TextMesh LCounter;
	public TextMesh MCounter;
	public TextMesh RCounter;
	public Animator spinWheelAnimator;
	
	[Header("Material handling")]
	public Renderer safeRenderer;
	public Renderer safeDoorRenderer;
	public Renderer safeCounterRenderer;
	public Renderer carpetRenderer;
	public Material player1SafeMaterial;
	public Material player1SafeDoorMaterial;
	public Material player1SafeCounterMaterial;
	public Material player1CarpetMaterial;
	public Material player2SafeMaterial;
	public Material player2SafeDoorMaterial;
	public Material player2SafeCounterMaterial;
	public Material player2CarpetMaterial;
	
	public GameObject safeClosedSign;
	public Animator closeInteriorSignAnimator;
	
	public static List<Safe> safesInGame;
	
	[Header("Readonly")]
	public bool tryOpen = true;
	private bool isTriggering = false;
	private bool wasLocked = true;
	private float resourceSoundTimeOut = 1.0f;
	private float resourceSoundTimer = - 1.0f;
	public bool finalClosed = false;
	Resource r;
	

	// Use this for initialization
	IEnumerator Start () {
		
		safeClosedSign.SetActive(false);
		
		yield return new WaitForSeconds (Random.value);
		HandleNoOwnerAssigned ();
		HandleMaterials ();
		HandleHighlightingRestrictions ();
	}

	void HandleHighlightingRestrictions()
	{
		// Child Highlightables respond only to the owner, except those carrying a Switcher, which
		// stay open to both players.
		Highlightable[] hlList = GetComponentsInChildren<Highlightable>();
		foreach(Highlightable h in hlList)
		{
			h.everyoneCanHighlight = false;
			h.onlyHighlightableBy = ownerPlayer.PlayerInput.id;
			if(h.gameObject.GetComponent<Switcher>() != null)
			{
				h.everyoneCanHighlight = true;
			}
		}
		
	}
	
	void HandleNoOwnerAssigned()
	{
		if(ownerPlayer == null)
		{
			Debug.LogError("Define owner of safe!");
		}
	}
	
	public void AddResourceSound()
	{
		// Plays only while the timer is negative; each play sets it to the timeout, which Update
		// counts down, so the sound plays at most once a second.
		if (resourceSoundTimer < 0)
		{
			addGoldSound.Play ();
			resourceSoundTimer = resourceSoundTimeOut;
		}
	}

	void HandleMaterials()
	{
		// Ids other than 0 and 1 keep whatever materials the renderers already have.
		switch(ownerPlayer.PlayerInput.id)
		{
			case 0:
				safeRenderer.material = player1SafeMaterial;
				safeDoorRenderer.material = player1SafeDoorMaterial;
				safeCounterRenderer.material = player1SafeCounterMaterial;
				carpetRenderer.material = player1CarpetMaterial;
				
				break;
			case 1:
				safeRenderer.material = player2SafeMaterial;
				safeDoorRenderer.material = player2SafeDoorMaterial;
				safeCounterRenderer.material = player2SafeCounterMaterial;
				carpetRenderer.material = player2CarpetMaterial;
				break;
			default:
				
			break;
		}
	}

	void Update () {
		
		HandleCreakingAudio ();
		
		if(resourceSoundTimer > 0)
		{
			resourceSoundTimer -= Time.deltaTime;
		}
	}
	void HandleValue()
	{
		// The format pads to three digits, so 42 becomes "042" and fills the counters with 0, 4
		// and 2; 1234 yields four characters and only 1, 2 and 3 are shown.
		string value = resourceContainer.totalValue.ToString ("000");
		char[] tempMoney = value.ToCharArray ();

		LCounter.text = tempMoney [0].ToString ();
		MCounter.text = tempMoney [1].ToString ();
		RCounter.text = tempMoney [2].ToString ();
	}

	public void TriggerDoor()
	{
		if(isTriggering)
		{
			return;
		}
		Debug.Log ("Triggering door");
		isTriggering = true;
		// tryOpen holds the state being moved towards: after toggling, false means the motor
		// drives the door shut with positive velocity and true means it swings open with negative
		// velocity.
		tryOpen = !tryOpen;
		JointMotor tempMotor = new JointMotor ();
		if (!tryOpen) {
			tempMotor.force = closingPower;
			tempMotor.targetVelocity = closingPower;
			hinge.useMotor = true;
			// Starting to close clears wasLocked so the next LockDoor(true) plays the wheel spin
			// once.
			CancelInvoke("StopOpeningDoor");
			wasLocked = false;

		} else {
			hinge.useMotor = true;
			tempMotor.force = openingPower;
			tempMotor.targetVelocity = -openingPower;
		}
		hinge.motor = tempMotor;
		if (tryOpen) {
			safeFXSource.clip = openSound;
		} else {
			safeFXSource.clip = closeSound;
		}
		safeFXSource.Play ();
		isTriggering = false;
	}
	
	public void CloseSafeFinal()
	{
		safeClosedSign.SetActive(true);
		StartCoroutine(WaitForPlayerToLeaveSafe());
		finalClosed = true;
	}
	
	IEnumerator WaitForPlayerToLeaveSafe()
	{
		// Polls once a second until both players are at least 10 units away, using positions
		// SceneMaster caches each frame.
		while(SceneMaster.Instance.GetDistanceToPlayer1(this.transform) < 10
		|| SceneMaster.Instance.GetDistanceToPlayer2(this.transform) < 10)
		{	
		yield return new WaitForSeconds(1f);
		}
		
		SafeDoor sd = GetComponentInChildren<SafeDoor>();
		sd.highlightable.aktiv = false; //Player can no longer open.
		if(tryOpen) //If we're opened, we close.
		{
			TriggerDoor();
		}
		
	}

	void ClosingDoorAnimation()
	{
		
		spinWheelAnimator.SetTrigger("SpinWheel");
		wheelSound.Play ();
	}

	void HandleCreakingAudio()
	{
		
		// The hinge speed is scaled so 120 or more maps to 1; at speed 60 the value is 0.5, giving
		// volume 0.5 and pitch 0.55, and pitch stays between 0.5 and 0.6. The creak starts only
		// above 0.1, a speed of 12.
		if(Mathf.Clamp01(Mathf.Abs (hinge.velocity / 120f)) > .1f)
		{
			if (!creakSource.isPlaying) 
			{
				creakSource.Play ();
			}
			float t = Mathf.Clamp01(Mathf.Abs (hinge.velocity / 120f));
			creakSource.volume = t;
			creakSource.pitch = .5f + t * .5f * .2f;
		} 
		else 
		{
			if(creakSource.isPlaying)
			{
				// Below the threshold the creak is faded rather than stopped, losing a full volume
				// of 1 in about one second.
				creakSource.volume -= Time.deltaTime;
			}
		}
	}
	
	public void LockDoor(bool yesno)
	{
		// A kinematic body ignores forces, so locking also keeps the hinge motor from moving the
		// door.
		hinge.GetComponent<Rigidbody>().isKinematic = yesno;
		if(yesno)
		{
			closeInteriorSignAnimator.SetTrigger("ClosedDoor");
		}
		else
		{
			closeInteriorSignAnimator.SetTrigger("OpenedDoor");
		}
		
		// The wheel animation and sound run only on the first lock after a close began; repeated
		// locks skip it.
		if(yesno && !wasLocked)
		{
			wasLocked = true;
			ClosingDoorAnimation();
		}	
	}

	void OnEnable()
	{
		if(safesInGame == null)
		{
			safesInGame = new List<Safe>();
		}
		safesInGame.Add(this);
		SafeContainer.OnDeposit += SafeContainer_OnDeposit;
		SafeContainer.OnWithdraw += SafeContainer_OnWithdraw;
	}

	void SafeContainer_OnWithdraw (CharacterInput owner, int currentDollars)
	{
		// HandleValue reads the container's total rather than the passed currentDollars.
		if(owner == ownerPlayer)
		{
			HandleValue ();
		}
	}

	void SafeContainer_OnDeposit (CharacterInput owner, int currentDollars)
	{
		if(owner == ownerPlayer)
		{
			HandleValue ();
		}
	}

	void OnDisable()
	{
		if(safesInGame.Contains(this))
		safesInGame.Remove(this);
		SafeContainer.OnDeposit -= SafeContainer_OnDeposit;
		SafeContainer.OnWithdraw -= SafeContainer_OnWithdraw;
	}
}
