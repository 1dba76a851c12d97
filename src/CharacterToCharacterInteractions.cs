/*
 * On each physics step, decides whether this character, while carrying a resource, is aimed
 * closely enough at the other character to lock on, and shows the other character's halo while
 * locked. Entering the locked state raises OnLock and plays a sound once. The class also takes
 * hits from resources and explodables thrown by the other player. Each hit clamps the incoming
 * force into a knockback velocity, which HandleHitForces then shrinks and applies through the
 * CharacterController on every physics step.
 */
using UnityEngine;


public class CharacterToCharacterInteractions : MonoBehaviour
{

    public delegate void DamageAction(CharacterInput victim, float power);
    public delegate void LockAction(CharacterInput locker);
    public static event DamageAction OnHitByResource;
    public static event DamageAction OnHitByExplodable;
    public static event LockAction OnLock;
    public AudioSource lockedAudioSource;

    /// <summary>
    /// Lock thresholds: degrees away from this character's forward direction, and world units
    /// between the two characters.
    /// </summary>
    public float lockAngle = 15f;
    public float lockDistance = 15f;

    [Header("Readonly")]
    public CharacterToCharacterInteractions otherPlayer;
    public float angleToOtherPlayer;
    public float distanceToOtherPlayer;
    public bool lockedToOtherPlayer;
    bool previouslyLocked;

    public Behaviour highlightHalo;


    CharacterMotor currentPlayerHit;
    Vector3 collisionForceOnPlayer = Vector3.zero;

    private CharacterResources charResources;
    public float collisionMultiplier = 7f;

    /// <summary>
    /// Seconds left before another resource hit is accepted; it starts below zero so the first hit
    /// always counts.
    /// </summary>
    private float cooldown = -1f;



    void Start()
    {
        FindOtherPlayer();
        Highlight(false);


        int id = GetComponent<CharacterInput>().PlayerInput.id;
        LineRenderer lr = GetComponentInChildren<LineRenderer>();

        charResources = GetComponent<CharacterResources>();


        // The two players get opposite layers: player 0's halo goes on "Display 2" and its line on
        // "Display 1", and player 1 gets the reverse. Other ids keep their layers.
        switch (id)
        {
            case 0:
                highlightHalo.gameObject.layer = LayerMask.NameToLayer("Display 2");
                lr.gameObject.layer = LayerMask.NameToLayer("Display 1");
                break;
            case 1:
                highlightHalo.gameObject.layer = LayerMask.NameToLayer("Display 1");
                lr.gameObject.layer = LayerMask.NameToLayer("Display 2");
                break;

            default:
                break;
        }
    }

    void FixedUpdate()
    {

        // A lock needs all three checks to pass; failing any one clears the lock and hides the
        // other character's halo.
        if (charResources.carryingResource)
        {
            if (GetDistanceToOtherPlayer() < lockDistance)
            {
                if (GetAngleToOtherPlayer() < lockAngle)
                {
                    Debug.DrawLine(transform.position, otherPlayer.transform.position, Color.red);

                    otherPlayer.Highlight(true);
                    lockedToOtherPlayer = true;
                }
                else
                {
                    otherPlayer.Highlight(false);
                    lockedToOtherPlayer = false;
                }
            }
            else
            {
                otherPlayer.Highlight(false);
                lockedToOtherPlayer = false;
            }
        }
        else
        {
            otherPlayer.Highlight(false);
            lockedToOtherPlayer = false;
        }





        HandleLockingBool();
        HandleHitForces();
    }

    float GetDistanceToOtherPlayer()
    {
        distanceToOtherPlayer = Vector3.Distance(transform.position, otherPlayer.transform.position);
        return distanceToOtherPlayer;
    }

    void HandleLockingBool()
    {
        if (previouslyLocked != lockedToOtherPlayer)
        {
            previouslyLocked = lockedToOtherPlayer;

            // Only the change from unlocked to locked raises OnLock and plays the sound; staying
            // locked or unlocking does neither.
            if (lockedToOtherPlayer)
            {
                if (OnLock != null)
                    OnLock(GetComponent<CharacterInput>());

                PlayLockedSound();
            }
        }
    }

    void PlayLockedSound()
    {
        lockedAudioSource.Play();
    }

    float GetAngleToOtherPlayer()
    {

        // The target is moved to this character's height, so only the horizontal direction counts.
        // Vector3.Angle is unsigned, so it returns 0 to 180 whichever side the other player is on.
        Vector3 targetYLevel = new Vector3(otherPlayer.transform.position.x, transform.position.y, otherPlayer.transform.position.z);

        Vector3 vectorToTarget = targetYLevel - transform.position;

        angleToOtherPlayer = Vector3.Angle(vectorToTarget, transform.forward);
        return angleToOtherPlayer;
    }

    public void Highlight(bool yesno)
    {
        highlightHalo.gameObject.SetActive(yesno);
    }

    void FindOtherPlayer()
    {
        // If more than one other instance exists, the last one found is kept.
        CharacterToCharacterInteractions[] cti = FindObjectsOfType<CharacterToCharacterInteractions>();
        for (int i = 0; i < cti.Length; i++)
        {
            if (cti[i] != this)
                otherPlayer = cti[i];

        }
    }

    void Update()
    {

        if(cooldown>0)
            cooldown-=Time.deltaTime;

    }

    /// <summary>
    /// Resource hits that arrive within 0.2 seconds of an accepted one are dropped. For example, an
    /// impulse of (1, 0, 3) times 7 gives (7, 0, 21), which clamps to (7, -8, 15); the y part
    /// always ends between -9 and -8.
    /// </summary>
    public void HitByOtherPlayerResource(Vector3 impulse)
    {
        if (cooldown < 0)
        {
            cooldown = 0.2f;

            GetComponent<CharacterCamera>().ScreenShake();

            GetComponent<CharacterInput>().HeftyVibrate();

            Vector3 vel = impulse * collisionMultiplier;
            vel = new Vector3(Mathf.Clamp(vel.x, -15, 15), Mathf.Clamp(vel.y, -9, -8), Mathf.Clamp(vel.z, -15, 15));

            currentPlayerHit = GetComponent<CharacterMotor>();
            collisionForceOnPlayer = vel;

            if (OnHitByResource != null)
                OnHitByResource(GetComponent<CharacterInput>(), vel.magnitude);
        }
    }

    /// <summary>
    /// Explodable hits have no cooldown and a wider clamp: 20 on each horizontal axis and 9
    /// vertically. The event reports the magnitude of the unclamped force.
    /// </summary>
    public void HitByOtherPlayerExplodable(Vector3 force)
    {
        GetComponent<CharacterCamera>().ScreenShake();

        Vector3 vel = new Vector3(Mathf.Clamp(force.x, -20, 20), Mathf.Clamp(force.y, -9, 9), Mathf.Clamp(force.z, -20, 20));

        currentPlayerHit = GetComponent<CharacterMotor>();
        collisionForceOnPlayer = vel;

        GetComponent<CharacterInput>().HeftyVibrate();

        Debug.Log("CharacterInteractions of player handling hit impulse/");

        if (OnHitByExplodable != null)
            OnHitByExplodable(GetComponent<CharacterInput>(), force.magnitude);
    }

    /// <summary>
    /// The knockback shrinks by 20 units per second on each step; at a 0.02 second step, a push of
    /// 15 loses 0.4 per step and fades out in about 38 steps. SimpleMove ignores the vertical part
    /// and adds gravity.
    /// </summary>
    void HandleHitForces()
    {
        if (collisionForceOnPlayer != Vector3.zero)
        {
            collisionForceOnPlayer = Vector3.MoveTowards(collisionForceOnPlayer, Vector3.zero, Time.deltaTime * 20);
            currentPlayerHit.charController.SimpleMove(collisionForceOnPlayer);
        }
    }
}
