/*
 * Turns the Highlightable's per-frame highlight state into edge events: the static OnHighlight
 * event fires once when highlighting starts and once when it stops, reported as Black for player 0
 * and Red for any other player. Each player has its own remembered flag, so frames with unchanged
 * state fire nothing.
 */
using UnityEngine;

public class BezierFollowerInteractions : MonoBehaviour 
{
	private Highlightable h;
	public BezierFollower b;

	private bool previouslyHighlightedP1;
	private bool previouslyHighlightedP2;

	void Start () 
	{
		h = GetComponent<Highlightable> ();
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (h.isHighlighted) 
		{
			if (h.playerHighlighting == 0) 
			{
				if (previouslyHighlightedP1 == false) 
				{
					previouslyHighlightedP1 = true;
					if (OnHighlight != null) 
					{
						OnHighlight (PlayerID.Black, true);
					}
				}
			} 
			else 
			{
				if (previouslyHighlightedP2 == false) 
				{
					previouslyHighlightedP2 = true;
					if (OnHighlight != null) 
					{
						OnHighlight (PlayerID.Red, true);
					}
				}
			}
		} 
		else 
		{
			if (h.playerHighlighting == 0) 
			{
				if (previouslyHighlightedP1 == true) 
				{
					previouslyHighlightedP1 = false;
					if (OnHighlight != null) 
					{
						OnHighlight (PlayerID.Black, false);
					}
				}
			} 
			else 
			{
				if (previouslyHighlightedP2 == true) 
				{
					previouslyHighlightedP2 = false;
					if (OnHighlight != null) 
					{
						OnHighlight (PlayerID.Red, false);
					}
				}
			}
		}
	}
		
	void InteractPrimary(PlayerID type)
	{

	}


	public delegate void BezierFollowerAction(PlayerID p, bool yesno);
	/// <summary>
	/// Static, so subscribers hear from every instance and cannot tell which follower raised it.
	/// </summary>
	public static event BezierFollowerAction OnHighlight;
}
