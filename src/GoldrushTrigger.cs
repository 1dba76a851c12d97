/*
 * Reacts when a collider carrying CharacterInput enters: it may switch the music state, may raise
 * a static secret-area event, and, if once is set, disables itself and is destroyed five seconds
 * later. Each instance joins a shared static list in Awake and leaves it in OnDestroy.
 */
using System.Collections.Generic;
using UnityEngine;

public class GoldrushTrigger : MonoBehaviour
{
    public static event GoldRushTriggerAction OnSecretAreaDiscover;
    /// <summary>
    /// Created by the first Awake to run, so every later instance adds to the same list.
    /// </summary>
    public static List<GoldrushTrigger> goldrushTriggers;

    public GameMusicState musicStateTriggered;
    public SecretAreaType secretAreaTriggered;
    public AudioClip discoverSound;
    public bool triggersNewMetricsChapter;
    public bool once = true;

    public delegate void GoldRushTriggerAction(GameObject instance, int discoverer, SecretAreaType secretDifficulty);

    private void Awake()
    {
        if (goldrushTriggers == null)
        {
            goldrushTriggers = new List<GoldrushTrigger>();
        }
        goldrushTriggers.Add(this);
    }

    private void OnDestroy()
    {
        goldrushTriggers.Remove(this);
    }

    public void OnTriggerEnter(Collider other)
    {
        CharacterInput ci = other.GetComponent<CharacterInput>();
        if (ci != null)
        {
            TriggerMusic();
            TriggerDiscovery(other);
            HandleDestruction();
        }
    }

    private void TriggerMusic()
    {
        if (musicStateTriggered != GameMusicState.None)
        {
            AudioMaster.Instance.SwitchToMusicState(musicStateTriggered);
        }
    }

    private void TriggerDiscovery(Collider discoverer)
    {
        if (secretAreaTriggered != SecretAreaType.None)
        {
            if (discoverSound != null)
            {
                AudioSource.PlayClipAtPoint(discoverSound, transform.position);
            }
            if (OnSecretAreaDiscover != null)
            {
                // The discoverer id is read from the entering object's CharacterInput, which
                // OnTriggerEnter has already checked is present.
                OnSecretAreaDiscover(this.gameObject, discoverer.GetComponent<CharacterInput>().PlayerInput.id, secretAreaTriggered);
            }
        }
    }

    private void HandleDestruction()
    {
        if (once)
        {
            // Disabling the collider stops repeat triggers during the five-second delay before
            // destruction.
            GetComponent<Collider>().enabled = false;
            Destroy(this.gameObject, 5);
        }
    }
}
