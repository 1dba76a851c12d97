/*
 * Makes an object breakable over several hits. Interact accepts a primary-interact press only from
 * the player who is highlighting the object, and only after the cooldown has run out. It then
 * calls TryBreak, which plays hit feedback and spends a life point. The first hit swaps the intact
 * mesh for frozen child fragments. At zero life points, Break frees the fragments with an
 * explosion and may spawn resources. Update turns changes in the highlight into static OnHighlight
 * events.
 */
using UnityEngine;
using System;
using Rewired;

public class Breakable : MonoBehaviour
{
    #region Events

    /// <summary>
    /// Arguments are the highlighting player's id and whether the highlight turned on (true) or off
    /// (false).
    /// </summary>
    public delegate void BreakableAction(int p, bool yesno);
    public static event BreakableAction OnHighlight;

    #endregion
    public AudioClip[] breakhitSounds;
    public AudioClip[] destroySounds;

    public ParticleSystem breakParticle;

    public GameObject resourceSpawnerPrefab;

    bool broken;

    AudioSource breakSource, destroySource;

    public int lifePoints = 3;
    public float cooldown = 0.2f;
    public float explosionForce = 100;
    public float explosionRadius = 10;
    bool firstHit = true;

    Rigidbody[] childRigidbodies;
    Highlightable highlightable;

    void Start()
    {
        InitializeVars();
        InitializeHighlightable();

        // This runs after both initializers because GetComponentsInChildren skips inactive
        // objects. The rigidbody list and the highlight renderers must gather the fragments before
        // they are hidden.
        ActivateChildRigidbodies(false);
 
        if (breakhitSounds.Length < 1)
        {
            Debug.LogError("No breaksounds assigned!");
        }

        // Register events
        for (int i = 0; i < ReInput.players.AllPlayers.Count; i++)
        {
            // Each breakable registers one delegate per player; OnDestroy unregisters them.
            ReInput.players.AllPlayers[i].AddInputEventDelegate(Interact, UpdateLoopType.Update, "PrimaryInteract");
        }
    }

    void OnDestroy()
    {
        for (int i = 0; i < ReInput.players.AllPlayers.Count; i++)
        {
            ReInput.players.AllPlayers[i].RemoveInputEventDelegate(Interact);
        }
    }

    /// <summary>
    /// A value of -1 means ready. Interact sets the timer to cooldown and Update counts it down, so
    /// with cooldown 0.2 the next press is accepted about 0.2 s later.
    /// </summary>
    float timer = -1;
    void Interact(InputActionEventData data)
    {
        // Does the player click?
        if (data.GetButtonDown() && highlightable!=null && highlightable.isHighlighted && highlightable.playerHighlighting==data.playerId && timer<0)
        {
            timer = cooldown;
            TryBreak(data.player);
        }
    }

    /// <summary>
    /// This does not check cooldown or highlight. Each call costs one life point. A hitter with
    /// breakableUpgraded set drops the points straight to zero, so a 3-point object breaks on the
    /// first hit instead of the third.
    /// </summary>
    public void TryBreak(Player p)
    {
        PlayBreakSound();
        PlayBreakParticles();
        // Fragments are shown but stay kinematic with their colliders off, and the intact renderer
        // is hidden, so the object looks cracked while still standing.
        if (firstHit == true)
        {
            firstHit = false;
            for (int i = 0; i < childRigidbodies.Length; i++)
            {
                childRigidbodies[i].GetComponent<Collider>().enabled = false;
                childRigidbodies[i].isKinematic=true;
                childRigidbodies[i].gameObject.SetActive(true);
            }
            highlightable.GetComponent<Renderer>().enabled = false;
        }

        lifePoints--;
        // Only player ids 0 and 1 get the upgrade check and vibration; any other id just costs the
        // point.
        if(p.id==0)
        {
            if(SceneMaster.Instance.player1.GetComponent<CharacterResources>().breakableUpgraded == true)
            {
                lifePoints=0;
            }

            SceneMaster.Instance.player1.GetComponent<CharacterInput>().JuicyVibrate();
        }
        else if(p.id==1)
        {
            if(SceneMaster.Instance.player2.GetComponent<CharacterResources>().breakableUpgraded == true)
            {
                lifePoints=0;
            }
            SceneMaster.Instance.player2.GetComponent<CharacterInput>().JuicyVibrate();
        }

        if(lifePoints<=0 && broken==false)
        {
            Break();
        }
    }

    bool previouslyHighlighted;
    public void Break()
    {
        broken = true;
        
        destroySource.clip=destroySounds[UnityEngine.Random.Range(0,destroySounds.Length)];
        destroySource.pitch=UnityEngine.Random.Range(0.8f,1.1f);
        destroySource.volume=1;
        destroySource.Play();

        // Listeners are told the highlight is off before the Highlightable goes away. Nulling the
        // reference makes Interact and Update ignore the object from then on.
        highlightable.GetComponent<Collider>().enabled=false;
        OnHighlight(highlightable.playerHighlighting, false);
        previouslyHighlighted=false;
        highlightable.aktiv=false;

        Destroy(highlightable,4);
        highlightable=null;

        // Making the fragments non-kinematic lets the explosion force move them. Each fragment is
        // removed after a random 2 to 5 seconds.
        ActivateChildRigidbodies(true);

        for (int i = 0; i < childRigidbodies.Length; i++)
        {
            childRigidbodies[i].GetComponent<Collider>().enabled=true;
            childRigidbodies[i].AddExplosionForce(explosionForce, transform.position, explosionRadius);
            Destroy(childRigidbodies[i].gameObject, UnityEngine.Random.Range(2f,5f));
        }

        MakeResourceSpawner();
    }


    void MakeResourceSpawner()
    {
        if (resourceSpawnerPrefab == null)
        {
            return;
        }

        // The spawner is placed one unit above the object, parented to it, and limited to one
        // spawn.
        GameObject spawner = Instantiate(resourceSpawnerPrefab, transform.position + Vector3.up, transform.rotation, transform);
        ResourceSpawner sp = spawner.GetComponent<ResourceSpawner>();
        if(sp!=null)
        {
            sp.maxSpawns = 1;
        }
    }

    int lastPlayedIndex = -1;
    /// <summary>
    /// The clip index is re-rolled up to twice to avoid the previous clip, so a repeat is still
    /// possible. The int Random.Range excludes its upper bound.
    /// </summary>
    void PlayBreakSound()
    {
        int index = UnityEngine.Random.Range(0, breakhitSounds.Length);
        if(index == lastPlayedIndex)
        {
            index=UnityEngine.Random.Range(0, breakhitSounds.Length);
        }
        if(index == lastPlayedIndex)
        {
            index=UnityEngine.Random.Range(0, breakhitSounds.Length);
        }
        breakSource.clip = breakhitSounds[index];
        breakSource.pitch = UnityEngine.Random.Range(0.8f,1.1f);
        breakSource.volume = UnityEngine.Random.Range(0.3f,1);
        breakSource.Play();
        lastPlayedIndex=index;
    }

    void PlayBreakParticles()
    {
        breakParticle.Emit(UnityEngine.Random.Range(5,30));
    }

    void Update()
    {
        if(timer>0)
        {
            timer-=Time.deltaTime;
        }

        // Events fire only on changes: one when the highlight turns on and one when it turns off.
        if(highlightable!=null)
        {
            if(previouslyHighlighted==true && highlightable.isHighlighted==false)
            {
                previouslyHighlighted=false;
                OnHighlight(highlightable.playerHighlighting, false);
            }
            if(previouslyHighlighted==false && highlightable.isHighlighted==true)
            {
                previouslyHighlighted=true;
                OnHighlight(highlightable.playerHighlighting, true);
            }
        }
    }


    /// <summary>
    /// Adds the Highlightable to the first object in the hierarchy, this one included, that has a
    /// Collider but no Rigidbody. That test skips the fragments.
    /// </summary>
    void InitializeHighlightable()
    {
        Transform[] nonrigidbodyChildren= GetComponentsInChildren<Transform>();
        for (int i = 0; i < nonrigidbodyChildren.Length; i++)
        {
            if(nonrigidbodyChildren[i].GetComponent<Rigidbody>()==null)
            {
                if(nonrigidbodyChildren[i].GetComponent<Collider>())
                {
                    highlightable = nonrigidbodyChildren[i].gameObject.AddComponent<Highlightable>();
                    break;
                }
            }
        }

        Renderer[] renderers =GetComponentsInChildren<Renderer>();
        highlightable.highlightRenderers= new Renderer[renderers.Length];
        for (int i = 0; i < renderers.Length; i++)
        {
            if(renderers[i].gameObject.GetComponent<Renderer>()!=null)
            {
                highlightable.highlightRenderers[i]=renderers[i].gameObject.GetComponent<Renderer>();
            }
        }
    }

    void InitializeVars()
    {
        childRigidbodies = GetComponentsInChildren<Rigidbody>();
        highlightable = GetComponent<Highlightable>();

        // Two sources let the hit sound and the destroy sound overlap. Both use the FX mixer group
        // when a GameMaster exists.
        GameObject audio = new GameObject("BreakAudio", typeof(AudioSource));
        audio.transform.SetParent(transform, false);
        breakSource = audio.GetComponent<AudioSource>();
        destroySource = audio.AddComponent<AudioSource>();
        if(GameMaster.Instance!=null)
        {
            breakSource.outputAudioMixerGroup       = GameMaster.Instance.FXMixer.outputAudioMixerGroup;
            destroySource.outputAudioMixerGroup     = GameMaster.Instance.FXMixer.outputAudioMixerGroup;
        }
    }

    void ActivateChildRigidbodies(bool yesno)
    {
        for (int i = 0; i < childRigidbodies.Length; i++)
        {
            childRigidbodies[i].isKinematic = !yesno;
            childRigidbodies[i].gameObject.SetActive(yesno);
        }
    }

}
