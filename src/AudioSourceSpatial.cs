using UnityEngine;

[RequireComponent (typeof (AudioSource))]
public class AudioSourceSpatial : MonoBehaviour {

	[Header("Readonly")]
	public bool P1_IsClose;
	public bool P2_IsClose;

	public float maxDistance = 50;
	public float minDistance = 5;

	public float volume = 1;

	private AudioSource source;
	private SceneMaster sceneMaster;

	void Start () 
	{
		source = GetComponent<AudioSource>();
		sceneMaster = SceneMaster.Instance;
		// Hearing flags refresh every 0.3 seconds, so Update may use flags up to that old.
		InvokeRepeating ("CheckPlayerDistance", 0, 0.3f);
	}

	void Update () 
	{
		if (P1_IsClose && P2_IsClose) 		// if both players are in hearing range
		{
			// get volume values for each player
			float leftSide 	= (1 - Mathf.Clamp01 (sceneMaster.GetDistanceToPlayer1 (this.transform) 
													/ (maxDistance + minDistance))) 
													* volume;
			float rightSide = (1 - Mathf.Clamp01 (sceneMaster.GetDistanceToPlayer2 (this.transform) 
													/ (maxDistance + minDistance))) 
													* volume;
			// Each side fades linearly over maxDistance + minDistance. With 50 and 5, a player 30
			// away gives 1 - 30/55 ≈ 0.45 × volume. Because the flags cut off at maxDistance, the
			// last audible level is about 0.09, not zero. The louder side sets the volume.
			float _volume = leftSide > rightSide ? leftSide : rightSide;

			source.volume = _volume;
			// Pan is 2 × (right - left). With left 0.6 and right 0.3 it is -0.6, towards player
			// 1's side.
			source.panStereo = -leftSide * 2 + rightSide * 2;
		} 
		else if (P1_IsClose)		// if only player 1 is close
		{
			source.volume = (1 - Mathf.Clamp01 (sceneMaster.GetDistanceToPlayer1 (this.transform) 
												/ (maxDistance + minDistance))) 
												* volume;
			// Player 1 always maps to the left channel, player 2 to the right.
			source.panStereo = -1;
		} 
		else if (P2_IsClose)		// if only player 2 is close
		{
			source.volume = (1 - Mathf.Clamp01 (sceneMaster.GetDistanceToPlayer2 (this.transform) 
												/ (maxDistance + minDistance))) 
												* volume;
			source.panStereo = 1;
		} 
		else						// else disable audio
		{
			source.volume = 0;
			source.panStereo = 0;
		}
	}

	void CheckPlayerDistance () 			// divided update function, executed every 0.3 seconds
	{
		// Without a SceneMaster the flags keep their last values.
		if (SceneMaster.Instance != null) 
		{
			// get distance from sourcem object to player 1
			if (SceneMaster.Instance.GetDistanceToPlayer1 (this.transform) < maxDistance) 
			{
				P1_IsClose = true;
			} else 
			{
				P1_IsClose = false;
			}

			// get distance from source object to player 2
			if (SceneMaster.Instance.GetDistanceToPlayer2 (this.transform) < maxDistance) 
			{
				P2_IsClose = true;
			} else 
			{
				P2_IsClose = false;
			}
		}
	}

	// show audio range in editor
	void OnDrawGizmosSelected () 
	{
		Gizmos.color = Color.yellow;

		Gizmos.DrawWireSphere (this.transform.position, maxDistance);
		Gizmos.DrawWireSphere (this.transform.position, minDistance);
	}
}
