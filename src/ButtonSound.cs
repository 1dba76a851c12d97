/*
 * Plays the buttonSelect clip through the shared ButtonAudioMaster when a UI element is hovered by
 * pointer or selected by navigation.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class ButtonSound : MonoBehaviour, IPointerEnterHandler, ISelectHandler
{
	private ButtonAudioMaster buttonAudioMaster;
	public AudioClip buttonClick;
	public AudioClip buttonSelect;

	void Start()
	{
		if (ButtonAudioMaster.Instance != null) 
		{
			buttonAudioMaster = ButtonAudioMaster.Instance;
		} else 
		{
			// Without the master the component removes itself, so no sound plays.
			Destroy (this);
		}
	}

	public void OnPointerEnter (PointerEventData eventData)
	{
		if(buttonAudioMaster!=null)
			buttonAudioMaster.Play (buttonSelect);
	}

	public void OnSelect (BaseEventData eventData)
	{
		if(buttonAudioMaster!=null)
			buttonAudioMaster.Play (buttonSelect);
	}
}
