using UnityEngine;
using Rewired;

/// <summary>
/// Tracks the safe door's angle to lock or unlock the safe, lets the owner toggle it, pushes
/// players who walk into it, and reports highlight changes.
/// </summary>
public class SafeDoor : MonoBehaviour {

    public delegate void SafeAction( int player, bool yesno );
    public static event SafeAction OnHighlighted;
    
	public Safe safe;
	
	[Header("Readonly")]
	public float doorAngle;
	public bool isInClosedPosition;
	public Highlightable highlightable;
	
	bool previouslyHighlighted;

	CharacterMotor currentPlayerHit;
	Vector3 collisionForceOnPlayer = Vector3.zero;
    float cooldownTimer = -1;
	
	// Use this for initialization
	void Start () {
		highlightable = GetComponent<Highlightable>();
	    
	    // Registered for every player. InteractPrimary accepts only the safe owner's id.
	    foreach( Player p in ReInput.players.AllPlayers )
	        p.AddInputEventDelegate( InteractPrimary, UpdateLoopType.Update, "PrimaryInteract" );
	}

	void OnDestroy()
	{
	    foreach( Player p in ReInput.players.AllPlayers )
	        p.RemoveInputEventDelegate( InteractPrimary );
	}

	public void OnCollisionEnter(Collision collision){
		if(collision.gameObject.GetComponent<CharacterMotor>() != null){
			//this script does not play a part in the actual spring block if it is in its closed position
			//so I added this part that moves the player away when he/she walks into it. It can look pretty funny...
            
			//make sure the impact is not too big
			Vector3 clampedImpulse = new Vector3( Mathf.Clamp( collision.impulse.x, -15, 15 ), Mathf.Clamp( collision.impulse.y, -3, 3 ), Mathf.Clamp( collision.impulse.z, -15, 15 ) );
			currentPlayerHit = collision.gameObject.GetComponent<CharacterMotor>();
			collisionForceOnPlayer = clampedImpulse;
		}
	}

	void FixedUpdate () {
		doorAngle = transform.localEulerAngles.y;
		
		// Closed means a local y angle strictly between 0 and 5 degrees. Exactly 0 counts as open,
		// and Euler angles are 0 to 360, so a small negative turn reads near 360 and also counts
		// as open.
		if( doorAngle > 0 && doorAngle < 5 )
		    isInClosedPosition = true;
		else
		    isInClosedPosition = false; 
		
		//if we are trying to open but still in closed position -> unlock
		if (safe.tryOpen){
			safe.LockDoor (false);
		}
		//if we are in closed position but not trying to open -> lock
		else if( isInClosedPosition && !safe.tryOpen )
		    safe.LockDoor(true);
		
		if( currentPlayerHit != null && collisionForceOnPlayer != Vector3.zero )
		{
			// The push shrinks toward zero by 20 per second, so a full 15 fades out in 0.75
			// seconds.
			collisionForceOnPlayer = Vector3.MoveTowards( collisionForceOnPlayer, Vector3.zero, Time.deltaTime*20f );
			currentPlayerHit.charController.SimpleMove( collisionForceOnPlayer );
		}
	    
	}

    void InteractPrimary( InputActionEventData data )
    {
		if( data.playerId == safe.ownerPlayer.PlayerInput.id && data.GetButtonDown() && highlightable.isHighlighted && cooldownTimer < 0 )
        {
            // Update counts this down. It starts at -1, so the first press works at once, and the
            // next one works about 0.8 seconds later.
            cooldownTimer = 0.8f;
			Debug.Log( " trying to interact with safe." );
			safe.TriggerDoor();
        }
    }
    void Update()
    {
        if( cooldownTimer > 0 )
            cooldownTimer -= Time.deltaTime;
            
		// OnHighlighted fires only on changes, once on gaining and once on losing the highlight,
		// with the highlighting player.
		if( highlightable.isHighlighted && !previouslyHighlighted )
		{
		    previouslyHighlighted = true;
		    
  			if(OnHighlighted != null)
 				OnHighlighted(highlightable.playerHighlighting, true);
		}

		if( !highlightable.isHighlighted && previouslyHighlighted )
		{
		    previouslyHighlighted = false;
		    
  			if(OnHighlighted != null)
 				OnHighlighted(highlightable.playerHighlighting, false);
		}
    }
}
