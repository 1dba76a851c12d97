/*
 * Removes resources with a previous owner that hit this object hard enough, raising the event for
 * that owner's player id and playing the accept sound.
 */
using UnityEngine;
using UnityEngine.Events;

public class ResourceEater : MonoBehaviour
{
	public Resource[] acceptedResources;
	public AudioClip[] acceptClips;
	public AudioSource acceptAudioSource;
	public UnityEvent OnAcceptPlayer1;
	public UnityEvent OnAcceptPlayer2;

	void Start()
	{
		if(acceptAudioSource == null)
		{
			Debug.LogWarning("No audiosource assigned to resourceater.");
		}
	}

	void OnCollisionEnter(Collision collision)
	{
		Resource r = collision.gameObject.GetComponent<Resource>();
		if(r != null)
		{
			if(r.previousOwner != null)
			{
				foreach(ContactPoint cp in collision.contacts)
				{
					Debug.DrawRay(cp.point, cp.normal, Color.white);
				}
				Debug.Log(collision.relativeVelocity.sqrMagnitude);
				// Squared speed avoids a square root: above 25 means a relative speed above 5, so
				// a hit at speed 4 (16) leaves the resource in play.
				if(   collision.relativeVelocity.sqrMagnitude > 25f )
				{
					if(r.previousOwner.PlayerInput.id == 0)
					{
						OnAcceptPlayer1.Invoke();
					}
					if(r.previousOwner.PlayerInput.id == 1)
					{
						OnAcceptPlayer2.Invoke();
					}
					if (acceptAudioSource != null)
						acceptAudioSource.Play();
					r.gameObject.SetActive(false);
				}
			}
		}
	}
}
