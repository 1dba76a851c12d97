/*
 * Only holds the Text and Image references one UI entry fills in.
 */
using UnityEngine;
using UnityEngine.UI;

public class ResourceUIObject : MonoBehaviour {

	public Text nameText;
	public Image thumbnailImage;
	public Image backgroundImage;
	public Text interactionText;
}
