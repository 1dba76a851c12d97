/*
 * Lets a character pick up, carry, cycle and throw resources through Rewired input actions. Each
 * FixedUpdate an overlap sphere ahead of the character finds highlightable objects in line of
 * sight, keeps the nearest one in closest, and records a collectible Resource in resourcesNearby.
 * Picking up asks the Resource to collect itself, and the resulting static Resource.OnCollect
 * event inserts the instance at the front of carriedResourceInstances. While the throw button is
 * held, Update computes a launch velocity and draws an arc preview; on release the front item is
 * placed, re-enabled and launched. Damage and heavy-landing events make the character drop one or
 * all carried items.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Rewired;
using System;

public class CharacterResources : MonoBehaviour
{
    /// <summary>
    /// Shared signature for the static events below; this class passes null as the instance for
    /// throw, shuffle and overencumbered events.
    /// </summary>
    public delegate void ResourceAction(CharacterResources thrower, GameObject instance);
    public static event ResourceAction OnThrow;
    public static event ResourceAction OnCharacterAddedCarriedResource;
    public static event ResourceAction OnShuffledResources;
    public static event ResourceAction OnCantPickUpOverencumbered;
    public static event ResourceAction OnHighlightResource;
    public float radius = 1f;
    /// <summary>
    /// Expressed in the character's local axes: x is right, y is up, z is forward.
    /// </summary>
    public Vector3 resourceHighlightZoneOffset = Vector3.forward * 3f;
    public AudioSource collectAudioSource;
    public AudioSource throwAudioSource;
    public AudioSource shuffleAudioSource;
    public AudioSource overEncumberedAudioSource;

    [HeaderAttribute("Readonly")]
    public List<GameObject> carriedResourceInstances;

    public List<Resource> resourcesNearby;
    public List<Resource> resourcesNearbyNew;
    public bool nearResourceAndUnobstructed;
    bool previouslyNearResourceAndUnobstructed;
    public bool isDynamiteNear;
    public bool isSafeNear;
    public bool carryingResource;
    /// <summary>
    /// CharacterDifficulty may lower this on harder levels.
    /// </summary>
    public int maxCarried = 4;
    
    private LineRenderer lineR;
    private Collider[] overlappingColliders;
    private Collider[] oldOverlappingColliders;
    private Highlightable closest;

    private CharacterAudio charAudio;

    private CharacterInput characterInput;
    private CharacterUI characterUI;

    private bool throwReady;
    private Vector3 throwStartPos;
    private Quaternion throwStartRot;
    private Vector3 throwVel;
    private Vector3[] linePositions;

    private CharacterController charController;
    private CharacterToCharacterInteractions charInteractions;

    public bool breakableUpgraded;
    public bool defenseUpgraded;

    void Start ()
    {
        InitializeVars();
        // These subscriptions rely on InitializeVars having found CharacterInput first, and
        // OnDestroy removes them.
        characterInput.PlayerInput.AddInputEventDelegate(PickupTrigger, UpdateLoopType.Update, RewiredConsts.Action.PrimaryInteract);
        characterInput.PlayerInput.AddInputEventDelegate(Throw, UpdateLoopType.Update, RewiredConsts.Action.SecondaryInteract);
        characterInput.PlayerInput.AddInputEventDelegate(ShuffleResources, UpdateLoopType.Update, RewiredConsts.Action.ShuffleResources);
    }

    void OnDestroy()
    {
        characterInput.PlayerInput.RemoveInputEventDelegate(PickupTrigger);
        characterInput.PlayerInput.RemoveInputEventDelegate(Throw);
        characterInput.PlayerInput.RemoveInputEventDelegate(ShuffleResources);
    }

    void InitializeVars()
    {
        characterInput = GetComponent<CharacterInput>();
        characterUI = GetComponent<CharacterUI>();
        charInteractions = GetComponent<CharacterToCharacterInteractions>();
        charAudio = GetComponent<CharacterAudio>();
        lineR = GetComponentInChildren<LineRenderer>();
        lineR.enabled = false;
        // Fixed number of sample points for the throw-arc preview.
        linePositions = new Vector3[33];
        charController = GetComponent<CharacterController> ();
    }

    void FixedUpdate()
    {
        RegisterNearbyResources();
    }

    void PickupTrigger(InputActionEventData data)
    {
        if (data.GetButtonDown())
        {
            TryCollectResource();
        }
    }

    /// <summary>
    /// Holding the button arms the throw so that Update keeps recomputing the arc, and releasing it
    /// throws the front item.
    /// </summary>
    void Throw(InputActionEventData data)
    {
        if (data.GetButton() && carryingResource)
        {
            throwReady = true;
        }

        if (data.GetButtonUp() && carryingResource)
        {
            throwReady = false;
            TryThrowResource();
        }
    }

    /// <summary>
    /// Rotates the list left by one, so [A, B, C] becomes [B, C, A] and the next item moves to the
    /// front. Shuffling is blocked while aiming and when fewer than two items are carried.
    /// </summary>
    void ShuffleResources(InputActionEventData data)
    {
        if (data.GetButtonDown() && !throwReady && carryingResource && carriedResourceInstances.Count > 1)
        {
            shuffleAudioSource.pitch = UnityEngine.Random.Range(0.9f, 1.1f);
            shuffleAudioSource.Play();
            List<GameObject> newList = new List<GameObject>();
            for (int i = 1; i < carriedResourceInstances.Count; i++)
            {
                newList.Add(carriedResourceInstances[i]);
            }
            newList.Add(carriedResourceInstances[0]);
            carriedResourceInstances = newList;
            if (OnShuffledResources != null)
                OnShuffledResources(this, null);
        }
    }

    void Update ()
    {
        // carryingResource is rebuilt from the list count every frame, and Throw, ShuffleResources
        // and DropResource read it.
        if (carriedResourceInstances.Count>0)
        {
            carryingResource = true;
        }
        else
        {
            carryingResource = false;
        }
        
        if (throwReady)
        {
            CalculateProjectile();
        }
        ShowThrowProjectile(throwReady);

        // OnHighlightResource fires only on the frame nearResourceAndUnobstructed turns true with
        // a resource nearby, and not on every frame the state holds.
        if (previouslyNearResourceAndUnobstructed != nearResourceAndUnobstructed)
        {
            previouslyNearResourceAndUnobstructed = nearResourceAndUnobstructed;
            if (nearResourceAndUnobstructed && resourcesNearby.Count > 0)
            {
                if (resourcesNearby.Count > 0 && resourcesNearby[0] != null)
                    OnHighlightResource.Invoke(this, resourcesNearby[0].gameObject);
            }
        }
    }

    void CalculateProjectile()
    {
        // The throw starts 0.1 forward, 1 up and 0.5 right of the pivot, roughly at hand height.
        throwStartPos = transform.position + transform.forward * .1f + transform.up * 1f + transform.right * .5f;
        throwStartRot = transform.rotation;

        if(carriedResourceInstances == null || carriedResourceInstances.Count <= 0 || carriedResourceInstances[0].GetComponent<Resource>() == null)
        {
            return;
        }

        float throwSpeed = carriedResourceInstances[0].GetComponent<Resource>().throwSpeed;

        if (!charInteractions.lockedToOtherPlayer)
        {
            // A free throw goes forward at throwSpeed, adds 4 up, and adds the character's local
            // forward speed. Example: throwSpeed 10 while running forward at 3 gives 13 along
            // forward and 4 up.
            throwVel = transform.forward * throwSpeed + Vector3.up * 4f + transform.forward * transform.InverseTransformVector(charController.velocity).z;
        }
        else
        {
            // When locked to another player, the throw aims straight at that player at five times
            // throwSpeed, with no extra lift.
            Vector3 dir = charInteractions.otherPlayer.transform.position - throwStartPos;
            dir.Normalize();
            throwVel = dir * throwSpeed * 5;
        }
    }

    /// <summary>
    /// Runs every frame, even with the line hidden. Point i steps by deltaTime*i*5, so offsets grow
    /// with the square of i and depend on frame time. Example: with deltaTime 0.02, point 2 gets a
    /// step of 0.2 and an x offset of 0.4*throwVel.x.
    /// </summary>
    void ShowThrowProjectile(bool yesno)
    {
        lineR.enabled = yesno;
        float counter = 0f;
        for (int i = 0; i < linePositions.Length; i++)
        {
            linePositions[i] = throwStartPos;
            float timee = Time.deltaTime * i * 5f;
            counter += timee;
            linePositions[i].z += throwVel.z * i * timee;
            linePositions[i].x += throwVel.x * i * timee;
            if (!charInteractions.lockedToOtherPlayer)
            {
                // A free throw bends downward with the accumulated step time, while a locked throw
                // is drawn as a straight line.
                linePositions[i].y -= (counter) * (counter) * 9.8f * timee;
            }
            else
            {
                linePositions[i].y += throwVel.y * i * timee;
            }
        }
        lineR.SetVertexCount(linePositions.Length);
        lineR.SetPositions(linePositions);
    }

    /// <summary>
    /// A pickup needs a scanned resource and room to carry it, and it collects closest rather than
    /// resourcesNearby[0]. When exactly full, it fires OnCantPickUpOverencumbered and plays a sound
    /// instead.
    /// </summary>
    void TryCollectResource()
    {
        if (carriedResourceInstances == null || carriedResourceInstances.Count < 0)
        {
            return;
        }

        if(resourcesNearby.Count>0 && carriedResourceInstances.Count < maxCarried)
        {
            if (closest != null && closest.GetComponent<Resource>() != null)
            {
                Resource r = closest.GetComponent<Resource>();
                if (r.canBePickedUp)
                {
                    r.CollectResource(this);
                    // Emptying the list keeps the collected item from being offered again before
                    // the next scan.
                    resourcesNearby = new List<Resource>();
                }
            }            
        }
        else if(resourcesNearby.Count > 0 && carriedResourceInstances.Count == maxCarried)
        {
            if (OnCantPickUpOverencumbered != null)
                OnCantPickUpOverencumbered.Invoke(this, null);
            overEncumberedAudioSource.Play();
        }
    }

    /// <summary>
    /// Relies on throwStartPos and throwVel being set beforehand, by CalculateProjectile or
    /// DropResource. It plays the item's sound, enables its trail, runs its OnThrow callback,
    /// places and launches it, and then removes it from the carried list.
    /// </summary>
    void TryThrowResource()
    {
        if (carriedResourceInstances == null || carriedResourceInstances.Count <= 0 || carriedResourceInstances[0] == null)
        {
            return;
        }

        Resource carriedResource = carriedResourceInstances[0].GetComponent<Resource>();
        if(carriedResource.throwSound != null)
        {
            throwAudioSource.clip = carriedResource.throwSound;
            throwAudioSource.pitch = UnityEngine.Random.Range(0.8f, 1);
            throwAudioSource.Play();
        }

        if (carriedResource.trailRenderer != null)
        {
            carriedResource.trailRenderer.SetActive(true);
        }

        if (carriedResource.enabled)
        {
            carriedResource.OnThrow.Invoke();
        }
        
        carriedResourceInstances[0].transform.position = throwStartPos;
        carriedResourceInstances[0].transform.rotation = throwStartRot;
        // Records this character's CharacterInput on the thrown item as its previous owner.
        carriedResourceInstances[0].GetComponent<Resource>().previousOwner = GetComponent<CharacterInput>();
        carriedResourceInstances[0].SetActive(true);
        if (carriedResourceInstances[0].GetComponent<Rigidbody>() != null)
            carriedResourceInstances[0].GetComponent<Rigidbody>().velocity = throwVel;
        // Started before the removal below, while index 0 still refers to the thrown object.
        StartCoroutine(HandlePlayerResourceCollision(carriedResourceInstances[0]));
        carriedResourceInstances.Remove(carriedResourceInstances[0]);
        if (OnThrow != null)
            OnThrow(this, null);
    }

    /// <summary>
    /// Turns off collision between the thrower and the item for 0.3 s so the item does not hit the
    /// thrower at launch. Collision comes back only if the item still exists.
    /// </summary>
    IEnumerator HandlePlayerResourceCollision(GameObject target)
    {
        Physics.IgnoreCollision(GetComponent<Collider>(), target.GetComponent<Collider>(), true);
        yield return new WaitForSeconds (0.3f);
        if (target != null)
        {
            Physics.IgnoreCollision(GetComponent<Collider>(), target.GetComponent<Collider>(), false);
        }
    }

    /// <summary>
    /// A drop is a small throw that pops the item mostly upward: it starts 0.5 forward, 0.5 up and
    /// 0.6 right, with velocity one unit forward plus 8 up. Clearing throwReady stops Update from
    /// recomputing these values.
    /// </summary>
    void DropResource()
    {
        if (carryingResource)
        {
            if (carriedResourceInstances.Count > 0)
            {
                throwReady = false;
                throwStartPos = transform.position + transform.forward * .5f + Vector3.up * .5f + transform.right * .6f;
                throwVel = transform.forward + Vector3.up * 8f;
                TryThrowResource();
                charAudio.PlayHitAudio();
            }
        }
    }

    void RegisterNearbyResources()
    {
        // Create one overlapping sphere in front of hero. Luego busca la mas cercana y guarda solo esa.
        Vector3 playerHighlightPoint = transform.position + transform.forward * resourceHighlightZoneOffset.z;
        playerHighlightPoint += transform.up * resourceHighlightZoneOffset.y + transform.right * resourceHighlightZoneOffset.x;
        // The sphere centre is the local offset turned into world space, the same point the gizmo
        // draws.
        overlappingColliders = Physics.OverlapSphere(playerHighlightPoint, radius);
        
        oldOverlappingColliders = new Collider[0];
        resourcesNearbyNew = new List<Resource>();

        for (int i = 0; i < overlappingColliders.Length; i++)
        {
            if (overlappingColliders[i] != null && overlappingColliders[i].GetComponent<Highlightable>() != null)
            {
                if (overlappingColliders[i].GetComponent<Highlightable>().aktiv)
                {
                    RaycastHit hit;
                    // The ray runs from the pivot toward the collider's centre, and the object
                    // counts only if the first thing hit has a Highlightable. That thing need not
                    // be the same object.
                    Vector3 dirToHighlightable = overlappingColliders[i].transform.position - transform.position;
                    Debug.DrawRay(transform.position, dirToHighlightable);
                    if (Physics.Raycast(transform.position, dirToHighlightable, out hit))
                    {
                        if (hit.collider.GetComponent<Highlightable>() != null)
                        {
                            if (closest == null)
                            {
                                closest = overlappingColliders[i].GetComponent<Highlightable>();
                            }
                            else
                            {
                                // Distances are measured from one unit below the pivot, and a
                                // candidate replaces closest only when it is strictly nearer.
                                float closestDistance = Vector3.Distance(transform.position - Vector3.up, closest.transform.position);
                                float i_distance = Vector3.Distance(transform.position - Vector3.up, overlappingColliders[i].transform.position);
                                if (closestDistance > i_distance)
                                {
                                    closest = overlappingColliders[i].GetComponent<Highlightable>();
                                }
                            }
                        }
                    }
                }
                else
                {
                    continue;
                }
            }
            // This sits inside the loop, so the current closest is highlighted once per
            // overlapping collider, using the player id. It is dropped when its object has been
            // deactivated.
            if (closest != null)
            {
                closest.Highlight(characterInput.PlayerInput.id);
                
                if (!closest.gameObject.activeInHierarchy)
                {
                    closest = null;
                }
            }            
        }

        // The break keeps only the first collectible Resource found, so resourcesNearbyNew holds
        // at most one item.
        for (int i = 0; i < overlappingColliders.Length; i++)
        {
            Resource res = overlappingColliders[i].GetComponent<Resource>();
            if (res != null && res.canBePickedUp)
            {
                // Esto es para evitar problemas cuando recoges destruyes el recurso. Y el input master lo sigue viendo en resourcesnearby y se produce un nullreference.
                resourcesNearbyNew.Add(res);
                if (!resourcesNearby.Contains(res))
                {
                    resourcesNearby.Add(res);
                }
                break;
            }
        }
        // An empty sphere replaces the list too, so a resource that left it is no longer
        // collectible.
        if (oldOverlappingColliders.Length != overlappingColliders.Length || overlappingColliders.Length == 0)
        {
            resourcesNearby = resourcesNearbyNew;
        }

        // With no resource nearby, closest is cleared, so a highlightable that is not a resource
        // never counts as near.
        if (resourcesNearby.Count < 1)
            closest = null;

        oldOverlappingColliders = overlappingColliders;

        HandleNearbyBools();
    }

    /// <summary>
    /// nearResourceAndUnobstructed follows closest. isDynamiteNear is true if any nearby resource
    /// has an Explodable, and is built in a local variable before being stored in the field.
    /// </summary>
    void HandleNearbyBools()
    {
        // Near bools
        if (closest != null)
        {
            nearResourceAndUnobstructed = true;
        }
        else
        {
            nearResourceAndUnobstructed = false;
        }
        bool isDynamiteNear = false;
        // For dynamite
        for (int i = 0; i < resourcesNearby.Count; i++)
        {
            if (resourcesNearby[i].GetComponent<Explodable>())
            {
                isDynamiteNear = true;
            }
        }
        this.isDynamiteNear = isDynamiteNear;
    }

    /// <summary>
    /// Resource.OnCollect is static, so every character receives each pickup and keeps only its
    /// own. The instance goes to the front as the next throw, and duplicates are ignored.
    /// </summary>
    void OnResourceCollected(CharacterResources collector, GameObject resourceInstance)
    {
        if (collector == this)
        {
            if (!carriedResourceInstances.Contains(resourceInstance))
            {
                carriedResourceInstances.Insert(0, resourceInstance);
                if (OnCharacterAddedCarriedResource != null)
                    OnCharacterAddedCarriedResource(this, resourceInstance);
                if(resourceInstance.GetComponent<Resource>().collectSound != null)
                {
                    collectAudioSource.clip = resourceInstance.GetComponent<Resource>().collectSound;
                    collectAudioSource.Play();
                }
                else
                {
                    Debug.LogWarning("Consider adding a collectsound to the resource.");
                }
            }
        }
    }

    /// <summary>
    /// A resource hit startles the character and drops one item, unless defenseUpgraded is set.
    /// </summary>
    void OnTakeDamage(CharacterInput victim, float power)
    {
        if(victim.gameObject == this.gameObject && !defenseUpgraded)
        {
            Debug.Log(victim.gameObject.name + " takes damage");
            GetComponent<CharacterMotor>().Startle();            
            GetComponent<CharacterFX>().StartledParticles();
            if (carryingResource)
            {
                DropResource();
            }
        }
    }

    /// <summary>
    /// An explosive hit drops every carried item, unless defenseUpgraded is set.
    /// </summary>
    void OnTakeDamageExplodable(CharacterInput victim, float power)
    {
        if (victim.gameObject == this.gameObject && !defenseUpgraded)
        {
            Debug.Log(victim.gameObject.name + " takes damage");
            GetComponent<CharacterMotor>().Startle();
            GetComponent<CharacterFX>().StartledParticles();
            StartCoroutine(DropAllResources());            
        }
    }

    IEnumerator DropAllResources()
    {
        // The count is taken at the start, and the items drop one every 0.2 s. DropResource's own
        // checks cover items that leave the list earlier.
        int count = carriedResourceInstances.Count;
        for (int i = 0; i < count; i++)
        {
            DropResource();
            yield return new WaitForSeconds(.2f);
        }        
    }

    /// <summary>
    /// A heavy landing drops one item and does not check defenseUpgraded.
    /// </summary>
    void OnTakeDamageLanding(GameObject caller)
    {
        if (caller== this.gameObject)
        {
            DropResource();
        }
    }

    /// <summary>
    /// These events are static, so the handlers are removed in OnDisable to stop a disabled or
    /// destroyed character from still receiving them.
    /// </summary>
    void OnEnable()
    {
        Resource.OnCollect += OnResourceCollected;
        CharacterToCharacterInteractions.OnHitByResource += OnTakeDamage;
        CharacterToCharacterInteractions.OnHitByExplodable += OnTakeDamageExplodable; 
        CharacterMotor.OnLandHeavy += OnTakeDamageLanding;
    }

    void OnDisable()
    {
        Resource.OnCollect -= OnResourceCollected;
        CharacterToCharacterInteractions.OnHitByResource -= OnTakeDamage;
        CharacterToCharacterInteractions.OnHitByExplodable -= OnTakeDamageExplodable;
        CharacterMotor.OnLandHeavy -= OnTakeDamageLanding;
    }

    /// <summary>
    /// Shows the pickup sphere in the editor using the same centre and radius as
    /// RegisterNearbyResources.
    /// </summary>
    void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.yellow;
        Vector3 playerHighlightPoint = transform.position + transform.forward * resourceHighlightZoneOffset.z;
        playerHighlightPoint += transform.up * resourceHighlightZoneOffset.y + transform.right * resourceHighlightZoneOffset.x;
        Gizmos.DrawWireSphere(playerHighlightPoint, radius);
    }
}
