/*
 * Exposes a method that replaces the assigned TextMesh's displayed text.
 */
using UnityEngine;

public class TextSetter : MonoBehaviour {

	public TextMesh text;

	public void SetText (string txt)
	{
		text.text = txt;
	}
}
