using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// An event of the level that happens happensAt seconds after SceneMaster primes it.
/// </summary>
public class TimedEvent : MonoBehaviour
{
	public static List<TimedEvent> timedEvents;

	public string eventName;
	[Header("Readonly")]
	public float happensAt;

	public virtual void Awake()
	{
		if (timedEvents == null)
			timedEvents = new List<TimedEvent>();
		timedEvents.Add(this);
	}

	public void Prime()
	{
		Invoke("Happen", happensAt);
	}

	public virtual void Happen()
	{
		Debug.Log("Timed event " + eventName + " happens");
	}

	void OnDestroy()
	{
		timedEvents.Remove(this);
	}
}
