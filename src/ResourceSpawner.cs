/*
 * Spawns one resource at a time above itself on a repeating timer and waits for it to be collected
 * before spawning again. Resource.OnCollect is static, so every enabled spawner hears every
 * collection and drops only instances from its own list. Enable and disable keep the static
 * spawnersInScene list free of duplicates.
 */
using UnityEngine;
using System.Collections.Generic;

public class ResourceSpawner : MonoBehaviour {

	public int maxSpawns = 3;
	public float maxSpawnInterval = 45f;
	public bool aktiv = true;

	private const float uncommonChance = .5f;
	private const float rareChance = .8f;

	public static List<ResourceSpawner> spawnersInScene;
	public GameObject resourceCommon;
	public GameObject resourceUncommon;
	public GameObject resourceRare;
	[Header("Readonly")]
	public int currentSpawns = 0;
	public List<Resource> resourceInstances;

	// Use this for initialization
	void Start () {
	
		// The first attempt comes after 0.1 to 0.4 seconds; the repeat interval is rolled once,
		// between 30 and 45 seconds for the default of 45.
		InvokeRepeating ("TrySpawn", Random.Range (0.1f, 0.4f), Random.Range (maxSpawnInterval / 1.5f, maxSpawnInterval));
	}

	void OnResourceCollected(CharacterResources collector, GameObject resourceInstance){

		if(resourceInstances.Contains(resourceInstance.GetComponent<Resource>()))
		{
			resourceInstances.Remove(resourceInstance.GetComponent<Resource>());
		}
	}

	void TrySpawn () {
		if(resourceInstances.Count > 0)
		{
			return;
		}
		// With maxSpawns 3 this is true on the third spawn; Destroy only takes effect after the
		// current frame, so that spawn still happens below.
		if (currentSpawns + 1 >= maxSpawns) {
			Destroy (this.gameObject);
		}
		float r = Random.value;
	
		currentSpawns += 1;
		// A roll above 0.8 gives rare (about 20%), above 0.5 uncommon (about 30%), otherwise
		// common (about 50%).
		if (r > rareChance) {
			GameObject rare = (GameObject)Instantiate (resourceRare, transform.position + Vector3.up , transform.rotation);
			resourceInstances.Add (rare.GetComponent<Resource>());
		} else if (r > uncommonChance) {
			GameObject unco = (GameObject)Instantiate (resourceUncommon, transform.position + Vector3.up , transform.rotation);
			resourceInstances.Add (unco.GetComponent<Resource>());
		} else {
			GameObject com = (GameObject)Instantiate (resourceCommon, transform.position + Vector3.up, transform.rotation);
			resourceInstances.Add (com.GetComponent<Resource>());
		}
	}
	void OnEnable()
	{
		AddYourselfToList ();
		Resource.OnCollect += OnResourceCollected;
	}

	void OnDisable()
	{
		RemoveYourselfFromList ();
		Resource.OnCollect -= OnResourceCollected;
	}

	void RemoveYourselfFromList()
	{
		if (spawnersInScene != null) {
			if (spawnersInScene.Contains (this)) {
				spawnersInScene.Remove (this);
			}
		}
	}

	void AddYourselfToList()
	{
		if(spawnersInScene == null)
		{
			spawnersInScene = new List<ResourceSpawner>();
		}
		if (!spawnersInScene.Contains (this)) {
			spawnersInScene.Add (this);
		}
	}
}
