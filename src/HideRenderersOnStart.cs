/*
 * Disables the listed renderers on start, and falls back to this object's own renderer when the
 * list is empty.
 */
using UnityEngine;

public class HideRenderersOnStart : MonoBehaviour {

	[Header("Assignment optional")]
	public Renderer[] renderersToHide;

	void Start () 
	{
		if (renderersToHide.Length < 1) 
		{
			renderersToHide = new Renderer[1];
			renderersToHide [0] = GetComponent<Renderer>();
		}
		for(int i = 0; i < renderersToHide.Length; i++)
		{
			renderersToHide [i].enabled = false;
		}
			
	}
}
