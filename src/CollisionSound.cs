/*
 * Plays a randomised impact sound when this object collides or is reported hit by a player. The
 * clip set comes from the shared material of the last non-character renderer it touched.
 * OnCollisionEnter refreshes the clip set only when the collider changes. Every path ends in
 * PlayCollisionSound, which stays silent for three seconds after enabling, during the cooldown, or
 * while the source is still playing.
 */
using UnityEngine;
using System;

public class CollisionSound : MonoBehaviour
{
    public AudioClip[] defaultCollisionAudioClips;
    public AudioSource collisionAudioSource;

    [Header("Sound/material declaration here")]
    public MaterialCollisionSound[] materialSoundAndParticleData;

    [Header("Readonly")]
    public AudioClip[] currentCollisionAudioClips;
    public Collider previousCollider;
    public bool aktiv;

    public float collisionCooldown = 0.1f;
    public float collisionCooldownTimer = -1;

    void OnEnable()
    {
        // Sounds are suppressed for 3 seconds after enabling, so contacts while the object settles
        // make no noise.
        Invoke("SetAktiv", 3);
    }
    void SetAktiv()
    {
        aktiv=true;
    }

    public void OnCollisionEnter(Collision collision)
    {
        // The material lookup runs only for a new collider. Colliders without a Renderer, or with
        // a CharacterCollision, keep the current clip set.
        if (collision.collider != previousCollider)
        {
            if (collision.collider.GetComponent<Renderer>() != null)
            {
                if (collision.collider.GetComponent<CharacterCollision>() == null)
                {
                    previousCollider = collision.collider;
                    OnColliderChanged(collision.collider.GetComponent<Renderer>().sharedMaterial);
                }
            }
        }

        PlayCollisionSound(collision.impulse.magnitude);
    }

    public void AddPlayerCollision(float power)
    {
        PlayCollisionSound(power);
    }


    /// <summary>
    /// Volume is a random 0.3 to 0.5 scaled by the impulse or power; for example, an impulse of 2
    /// gives 0.6 to 1.0.
    /// </summary>
    void PlayCollisionSound(float loudnessMultiplier)
    {
        if(aktiv==false)
        {
            return;
        }
        if (collisionAudioSource == null)
        {
            Debug.LogWarning("No audio declared.");
            return;
        }

        if (collisionCooldownTimer < 0 && !collisionAudioSource.isPlaying)
        {
            collisionCooldownTimer = collisionCooldown;
            // Moves the source to this object so the sound comes from where the impact happened.
            collisionAudioSource.transform.position = transform.position;
            if (currentCollisionAudioClips.Length > 0)
            {
                collisionAudioSource.clip = currentCollisionAudioClips[UnityEngine.Random.Range(0, currentCollisionAudioClips.Length)];
                collisionAudioSource.volume = UnityEngine.Random.Range(0.3f,0.5f);
                collisionAudioSource.volume *=loudnessMultiplier;
                collisionAudioSource.pitch = UnityEngine.Random.Range(0.8f,1);
                collisionAudioSource.Play();
            }
            else
            {
                Debug.LogWarning("Please assign collision clips..");
            }
        }
    }

    void Update()
    {
        if (collisionCooldownTimer > 0)
        { 
            collisionCooldownTimer -= Time.deltaTime;
        }
    }

               

    void OnColliderChanged(Material m)
    {
        bool foundMaterialDeclaration = false;

        // There is no break after a match, so when a material appears in several entries the last
        // entry wins.
        for (int i = 0; i < materialSoundAndParticleData.Length; i++)
        {
            for (int z = 0; z < materialSoundAndParticleData[i].materials.Length; z++)
            {
                if (materialSoundAndParticleData[i].materials[z] == m)
                {
                    foundMaterialDeclaration = true;
                    AssignNewAudioClip(ref currentCollisionAudioClips, materialSoundAndParticleData[i].collisionAudioClips, defaultCollisionAudioClips);
                }
            }
        }

        if (foundMaterialDeclaration == false)
        {
            SetAllToDefaultAudioClips();
        }
    }

    /// <summary>
    /// A non-empty set is used as is. Otherwise the defaults are copied into a new array rather
    /// than shared.
    /// </summary>
    void AssignNewAudioClip(ref AudioClip[] currentClips, AudioClip[] newClips, AudioClip[] fallbackDefaultClips)
    {
        if (newClips != null && newClips.Length > 0)
        {
            currentClips = newClips;
        }
        else
        {
            currentClips = new AudioClip[fallbackDefaultClips.Length];
            for (int i = 0; i < fallbackDefaultClips.Length; i++)
            {
                currentClips[i] = fallbackDefaultClips[i];
            }
        }
    }

    void SetAllToDefaultAudioClips()
    {
        AssignNewAudioClip(ref currentCollisionAudioClips, null, defaultCollisionAudioClips);
    }
}

[System.Serializable]
public class MaterialCollisionSound
{
    public Material[] materials;
    public AudioClip[] collisionAudioClips;
}
