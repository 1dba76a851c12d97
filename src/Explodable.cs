using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Goes beside a Resource (dynamite). Thrown and hitting something, it explodes: players other than
/// the thrower are knocked away, breakables break, closed safes burst open.
/// </summary>
[RequireComponent(typeof(Resource))]
public class Explodable : MonoBehaviour
{
	public float radius = 8f;
	public float force = 20f;

	bool exploded;

	void OnCollisionEnter(Collision collision)
	{
		CharacterInput thrower = GetComponent<Resource>().previousOwner;
		if (thrower == null || exploded)
			return;

		Explode(thrower);
	}

	void Explode(CharacterInput thrower)
	{
		exploded = true;
		Debug.Log("Dynamite thrown by " + thrower.name + " explodes");

		List<CharacterToCharacterInteractions> playersHit = new List<CharacterToCharacterInteractions>();
		foreach (Collider c in Physics.OverlapSphere(transform.position, radius))
		{
			CharacterToCharacterInteractions player = c.GetComponent<CharacterToCharacterInteractions>();
			if (player != null && player.GetComponent<CharacterInput>() != thrower && !playersHit.Contains(player))
			{
				playersHit.Add(player);
				Vector3 away = player.transform.position - transform.position;
				away.y = 0;
				player.HitByOtherPlayerExplodable(away.normalized * force);
			}

			// lifePoints at 0 marks a breakable as broken, so its debris does not break it again.
			Breakable breakable = c.GetComponentInParent<Breakable>();
			if (breakable != null && breakable.lifePoints > 0)
			{
				breakable.lifePoints = 0;
				breakable.Break();
			}

			Safe safe = c.GetComponentInParent<Safe>();
			if (safe != null && !safe.tryOpen && !safe.finalClosed)
			{
				safe.TriggerDoor();
			}
		}

		Destroy(gameObject);
	}
}
