/*
 * Moves a CharacterController from Rewired input: walking, sprinting on a limited stamina timer, a
 * ground jump plus one air jump, gravity, landings and a speed-based field of view. Update runs
 * input, movement, landing, air time, field of view and sprint timers in that order, then records
 * local velocity and rotation change. LateUpdate casts the ground rays, so grounded and
 * controllerVelocity read during Update come from the previous frame. Static events report jumps,
 * landings and long sprints, passing the character. Public fields expose state that
 * CharacterAudio, CharacterFX and CharacterCollision read.
 */
using UnityEngine;
using Rewired;

[RequireComponent(typeof(CharacterController))]
[RequireComponent(typeof(CharacterInput))]
public class CharacterMotor : MonoBehaviour {

	#region Delegates

	public delegate void MoveAction(GameObject caller);

	#endregion

	#region Declarations

	//Att dashboards
	[Range(10f, 18f)]
	public float speedForward = 8;
	[Range(.5f, 3f)]
	public float speedRotation = 2;
	[Range(5f, 12f)]
	public float speedHorizontal = 4;

	[Range(5f, 18f)]
	public float jumpPower = 11;
	[Range(.5f, 1.2f)]
	public float maxGroundDistance = 1.0f;
	[Range(1f, 6f)]
	public float gravityMultiplier = 2.2f;
	[Range(.03f, .15f)]
	public float jumpCooldown = .1f;

	[Range(.3f, .6f)]
	public float heavyLandingtimeOut = .4f;

	[Range(8f, 10f)]
	public float lightLanding = 9;

	[Range(13f, 17f)]
	public float heavyLanding = 15;

	[Range(13f, 17f)]
	public float highSpeedVelocity = 14;

	public Camera playerCamera;

	float startFov;
	#endregion

	//Rewired action ids
	const int moveHorizontalActionId = 0;
	const int moveVerticalActionId = 1;
	const int rotateActionId = 7;

	[Space(20)]
	[Header("Read Only")]
	public bool grounded;
	public Vector3 input;
	public Vector3 rotation;

	//Stats
	public Vector3 controllerVelocity;
	public float angularVelocity;
	public float inAirTimer;
	//Switchy
	public bool goingFast;
	//PersonalSpecifix
	public float distanceTraversed;
	public float timeInAir, timeInVehicles, timeStartled, timeSprinting;
	public int runOutOfSprintCounter;
	[HideInInspector]
	public CharacterController charController;

	/// <summary>
	/// Set by CheckGrounded's downward rays; CharacterCollision reads its collider to detect
	/// surface changes.
	/// </summary>
	public RaycastHit lastGroundHit;

	public float maxSprintDuration = 4f;

	public float sprint;

	float longSprintTimer = 0f;

	bool exhausted = false;

	public float currentGravity;

	public float velMagnitude;

	public bool onPlatform;

	//Private
	float jump;
	//Easter egg
	public bool disabledDoubleJumpPermantently = false;

	Vector3 movement, targetVelocity;

	Quaternion previousRotation;

	Vector3 lastGroundedPos;

	Rigidbody rigidB;

	float jumpVelocity;

	bool previouslyGrounded, justLanded;

	CharacterInput characterInput;

	CharacterUI charUI;

	public Vector3 platformVelocity;

	public Vector3 Movement{
		get { return movement; }
	}

	public bool startled = false;

	Player pInput;

	CharacterCamera charCamera;

	Vector2 mouseDelta;

	Vector2 mousePos;

	Vector2 previousMousePos = Vector2.zero;
	#region DELEGATES (CLICK HERE FOR EVENT)

	/// <summary>
	/// GameObject is same as owner
	/// </summary>
	public static event MoveAction OnJump;
	public static event MoveAction OnDoubleJump;
	public static event MoveAction OnLandLight;
	public static event MoveAction OnLandHeavy;
	public static event MoveAction OnSprintedForLong;

	#endregion

	void Start () 
	{
		FindComponents();
		pInput = characterInput.PlayerInput;
		startFov = playerCamera.fieldOfView;
		sprintTimer = maxSprintDuration;
	}
	
	void Update()
	{

		if (!aktiv) return;

		//Ordering..
		HandleInput();
		HandleMovement();
		HandleLanding();
		HandleInAir();
		HandleCameraFov();
		HandleSprintTimers();

		//Info
		controllerVelocity =  transform.InverseTransformDirection(charController.velocity);
		angularVelocity = Quaternion.Angle(previousRotation, transform.rotation);
		previousRotation = transform.rotation;
	}

	void FixedUpdate()
	{
		// Adds one unit per second when moving at speedForward, so distance is counted in
		// multiples of the forward speed.
		distanceTraversed += (charController.velocity.magnitude / speedForward) * Time.fixedDeltaTime;
	}

	public bool aktiv = true;

	public float sprintTimer = 4f;

	bool canSprint = true;

	bool canDoubleJump = true;

	float jumpTimer = .1f;

	void HandleSprintTimers()
	{
		// Stamina refills only while Sprint is not held: by 1.2 seconds per second when pushing
		// forward, by 2 per second otherwise.
		if(sprintTimer < maxSprintDuration && sprint < .01f && forwardMovementFloat > .1f)
		{
			sprintTimer += Time.deltaTime * 1.2f;
		}

		if(sprintTimer < maxSprintDuration && sprint < .01f && forwardMovementFloat < .1f)
		{
			sprintTimer += Time.deltaTime * 2f;
		}

		// Once below zero, sprinting stays locked until Sprint is released, which clears exhausted
		// in HandleInput, and the timer has refilled to zero or more. outOfSprint makes
		// runOutOfSprintCounter count each depletion once.
		if(sprintTimer < 0)
		{
			canSprint = false;
			if (!outOfSprint)
			{
				outOfSprint = true;
				longSprintTimer = 0;
				runOutOfSprintCounter++;
			}
			exhausted = true;

		}
		else if(!exhausted)
		{
			canSprint = true;
			outOfSprint = false;
		}

		charUI.SprintBar(sprintTimer / maxSprintDuration);
	}

	bool outOfSprint = false;

	void LateUpdate()
	{
		CheckGrounded();
	}

	float forwardMovementFloat;

	void HandleInput()
	{
		rotation = new Vector3(0, pInput.GetAxis(rotateActionId) * 5, 0);

		jump = 0;
		HandleJumpInput();

		sprint = pInput.GetButton("Sprint") ? 1 : 0;

		// Walking uses half the vertical axis, and sprinting adds the other half. A full stick
		// gives .5 walking and 1 sprinting, which CalculateMovement multiplies by speedForward.
		forwardMovementFloat = pInput.GetAxis(moveVerticalActionId) / 2 ;

		if (exhausted && pInput.GetButtonUp("Sprint"))
		{
			exhausted = false;
		}

		if (canSprint && forwardMovementFloat > 0)
		{
			forwardMovementFloat += (pInput.GetAxis(moveVerticalActionId) /2) * sprint;

			if (sprint > 0f)
			{
				// The timer drains only while moving forward with Sprint held. OnSprintedForLong
				// fires after each 5 seconds of unbroken sprinting.
				sprintTimer -= Time.deltaTime;
				timeSprinting += Time.deltaTime;

				longSprintTimer += Time.deltaTime;

				if(longSprintTimer > 5f)
				{
					longSprintTimer = 0f;
					if(OnSprintedForLong != null)
					{
						OnSprintedForLong(gameObject);
					}
				}

			}
			else
			{
				longSprintTimer = 0f;
			}

		}

		input = new Vector3(pInput.GetAxis(moveHorizontalActionId), jump, forwardMovementFloat);
	}

	public float startledDuration = 5;
	/// <summary>
	/// Repeated calls while already startled don't extend the duration.
	/// </summary>
	public void Startle()
	{
		if(!startled)
		{
			startled = true;
			Invoke("ResetStartled", startledDuration);
		}
	}

	void ResetStartled()
	{
		Debug.Log("Reset startled.");
		startled = false;
	}

	void HandleJumpInput()
	{
		// An air press uses the single double jump, which HandleLanding restores on landing unless
		// disabledDoubleJumpPermantently is set; a grounded press needs no flag.
		if(pInput.GetButtonDown("Jump") && !grounded && canDoubleJump)
		{
			canDoubleJump = false;
			jump = 1;

			jumpTimer = jumpCooldown;
			if (OnDoubleJump != null)
			{
				OnDoubleJump(gameObject);
			}
		}
		else if(pInput.GetButtonDown("Jump") && grounded)
		{
			jump = 1;
			jumpTimer = jumpCooldown;

			if(OnJump != null)
			{
				OnJump(gameObject);
			}
		}

		if(jumpTimer > 0)
		{
			jumpTimer -= Time.deltaTime;
		}
	}

    void HandleMovement()
    {
		if (!onPlatform)
		{
			movement = CalculateMovement();
			charController.Move(movement * Time.deltaTime);
		}
		else
		{
			movement = CalculatePlatformMovement();
			charController.Move((movement + platformVelocity) * Time.deltaTime);
			timeInVehicles += Time.deltaTime;
		}
		if(allowRotation)
			transform.Rotate(rotation * speedRotation * Time.deltaTime * 30);

		velMagnitude = controllerVelocity.magnitude;

		// velMagnitude comes from controllerVelocity as left by the previous Update, since it is
		// recomputed after this method.
		if(velMagnitude > highSpeedVelocity)
		{
			goingFast = true;
		}
		else
		{
			goingFast = false;
		}
	}

	public bool allowRotation = true;

	Vector3 CalculateMovement()
    {
		currentGravity = Physics.gravity.y * gravityMultiplier;

		// Gravity accumulates into jumpVelocity until it reaches currentGravity, which acts as a
		// terminal fall speed: about -21.6 with gravity -9.81 and multiplier 2.2. It is not reset
		// on the ground, so a standing character keeps being moved downward.
		if (jumpVelocity > currentGravity)
        {
            jumpVelocity += Time.deltaTime * currentGravity;
        }
        
        // A jump replaces the fall speed with jumpPower, 11 by default, and consumes the jump.
        if(jump > 0)
        {
            jumpVelocity = jump * jumpPower;
			 jump = 0;
        }

        movement = new Vector3(input.x * speedHorizontal, 0, input.z * speedForward);
		movement.y = jumpVelocity;

		// After a heavy landing, horizontal movement is frozen until ResetJustLanded runs
		// heavyLandingtimeOut seconds later.
		if(justLanded)
		{
			movement.z = 0;
			movement.x = 0;
		}

		// While startled, any vertical input reverses both horizontal directions.
		if (startled && Mathf.Abs(pInput.GetAxis("MoveVertical")) > 0)
		{
			movement.z *= -1;
			movement.x *= -1;
			timeStartled += Time.deltaTime;
		}
        
        movement = transform.TransformDirection(movement);
		return movement;
    }

	Vector3 CalculatePlatformMovement()
	{
		if (jump > 0)
		{
			jumpVelocity = jump * jumpPower;
			jump = 0;
		}

		// Movement here has no vertical component; HandleMovement adds platformVelocity to it.
		movement = new Vector3(input.x * speedHorizontal, 0, input.z * speedForward);
		movement = transform.TransformDirection(movement);
		return movement;
	}

    void HandleLanding()
    {
		if (grounded != previouslyGrounded)
		{
			previouslyGrounded = grounded;
			if (grounded)
			{
				if (!disabledDoubleJumpPermantently)
				{
					canDoubleJump = true;
				}
				else
				{
					canDoubleJump = false;
				}

				inAirTimer = 0f;
				// controllerVelocity still holds the pre-landing value here. A fall faster than
				// heavyLanding (15) counts as heavy and one faster than lightLanding (9) as light,
				// so at -12 only OnLandLight fires.
				if (controllerVelocity.y < -heavyLanding)
				{
					if(OnLandHeavy != null)
					{
						OnLandHeavy(gameObject);
					}

					justLanded = true;
					Invoke("ResetJustLanded", heavyLandingtimeOut);
				}
				else if (controllerVelocity.y < -lightLanding)
				{
					if(OnLandLight != null)
					{
						OnLandLight(gameObject);
					}
				}
			}
		}
	}

	void ResetJustLanded()
	{
		justLanded = false;
	}

    void HandleInAir()
    {
        if(!grounded)
        {
            inAirTimer += Time.deltaTime;
			timeInAir += Time.deltaTime;
		}
    }

	void CheckGrounded()
	{
		bool didFindGround = false;
		// Up to 20 rays start .15 above the pivot and fan out right, left, forward and back.
		// spreadArea % i is .1 for every i from 1 to 5, so the offsets run from .1 to .5 units.
		// The first hit stops further casts and leaves its result in lastGroundHit.
		Vector3 rayStartPos = transform.position + Vector3.up*.15f;

		float spreadArea = .1f;
		int numberOfRays = 5;
		Vector3 positiveDirection = Vector3.zero;

		for (int j = 0; j < 4; j++)
		{
			switch (j)
			{
				case 0:
					positiveDirection = transform.right;
					break;
				case 1:
					positiveDirection = -transform.right;
					break;
				case 2:
					positiveDirection = transform.forward;
					break;
				case 3:
					positiveDirection = -transform.forward;
					break;
			}

			for (int i = 1; i < numberOfRays + 1; i++)
			{
				if (didFindGround) continue;

				Debug.DrawRay(rayStartPos + positiveDirection * i * (spreadArea % i), -Vector3.up * maxGroundDistance);
				if (Physics.Raycast(rayStartPos + positiveDirection * i * (spreadArea % i), -Vector3.up, out lastGroundHit, maxGroundDistance) /*Casting ray directed DOWNWARD */)
				{
					didFindGround = true;
				}
			}
		
		}

		grounded = didFindGround;
	}

	void HandleCameraFov()
	{
		// Field of view moves toward startFov plus half the speed, at most 8 degrees per second:
		// at speed 14 the target is 7 degrees wider.
		playerCamera.fieldOfView = Mathf.MoveTowards(playerCamera.fieldOfView, startFov + ( velMagnitude / 2 ), Time.deltaTime * 8);
	}

	void FindComponents()
	{
		charController = GetComponent<CharacterController>();
		characterInput = GetComponent<CharacterInput>();
		charUI = GetComponent<CharacterUI>();
		charCamera = GetComponent<CharacterCamera>();
	}
}
