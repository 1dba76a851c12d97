/*
 * A pickup that spins and pulses its child light until a character with CharacterUpgrades enters
 * its trigger. On collection it applies the upgrade type, plays its effects, hides itself and is
 * destroyed five seconds later.
 */
using UnityEngine;

public class Upgrade : MonoBehaviour
{
    public CharacterUpgradeType type;

    public ParticleSystem collectParticle;
    public ParticleSystem decorationParticle;

    public AudioSource collectAudio;

    public float rotateSpeed = 3;

    private Light l;
    /// <summary>
    /// This flag is cleared on collection, so a second trigger entry cannot apply the upgrade
    /// again.
    /// </summary>
    private bool aktiv = true;

    void Start()
    {
        l = GetComponentInChildren<Light>();
    }

    public void OnTriggerEnter(Collider other)
    {
        if(other.GetComponent<CharacterUpgrades>() != null && aktiv)
        {
            if(collectAudio != null)
            {
                collectAudio.Play();
            }
            other.GetComponent<CharacterUpgrades>().UpgradeCharacter(type);
            DisableUpgrade();
        }
    }

    void Update()
    {
       if(aktiv)
        {
            transform.Rotate(Vector3.up * Time.deltaTime * 5 * rotateSpeed);

            // The intensity ping-pongs between 0.5 and 1.0.
            l.intensity = Mathf.PingPong(Time.time, 0.5f) + 0.5f;
        }
    }

    void DisableUpgrade()
    {
        aktiv = false;
        collectParticle.Play();
        decorationParticle.Stop();
        GetComponent<Collider>().enabled = false;
        foreach (Renderer r in GetComponentsInChildren<Renderer>())
        {
            r.enabled = false;
        }
        l.intensity = 0;
        // The object stays hidden for five seconds, so its collect effects can finish before it is
        // removed.
        Destroy(gameObject, 5);
    }
}
