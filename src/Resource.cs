using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// An item that can be picked up, carried, thrown into a safe or at the other player. A carried
/// resource stays inactive until CharacterResources throws it.
/// </summary>
public class Resource : MonoBehaviour
{
	public static event CharacterResources.ResourceAction OnCollect;

	public int value;
	public string resourceName;
	public Sprite thumbnailSprite;
	public float throwSpeed = 10f;
	public bool canBePickedUp = true;
	public AudioClip collectSound;
	public AudioClip throwSound;
	public GameObject trailRenderer;
	public UnityEvent OnThrow;

	[Header("Readonly")]
	public CharacterInput previousOwner;

	public void CollectResource(CharacterResources collector)
	{
		if (!canBePickedUp)
			return;

		if (OnCollect != null)
			OnCollect(collector, gameObject);
		if (trailRenderer != null)
			trailRenderer.SetActive(false);
		gameObject.SetActive(false);
	}

	/// <summary>
	/// Once thrown, hitting the other player knocks them back by the collision's impulse.
	/// </summary>
	void OnCollisionEnter(Collision collision)
	{
		if (previousOwner == null)
			return;

		CharacterToCharacterInteractions victim = collision.gameObject.GetComponent<CharacterToCharacterInteractions>();
		if (victim != null && victim.GetComponent<CharacterInput>() != previousOwner)
		{
			victim.HitByOtherPlayerResource(collision.impulse);
		}
	}
}
