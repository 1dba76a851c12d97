/*
 * Runs an intro screen whose continue prompts appear only after seven seconds; a jump press on
 * keyboard or joystick starts one transition that fades audio and camera to black and then
 * switches to newGameScene.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Audio;
using UnityEngine.UI;

public class NarrativeIntroMaster : MonoBehaviour
{
	bool loadingNewGame = false;
    public string newGameScene = "";
    public AudioMixerSnapshot silence;
    public Text[] continueTexts;

    IEnumerator Start()
    {
        for( int i = 0; i < continueTexts.Length; i++ )
		    continueTexts[i].enabled = false;
        // Prompts come back after 7 seconds, but Update accepts the jump press before then as
        // well.
        yield return new WaitForSeconds( 7 );
        for( int i = 0; i < continueTexts.Length; i++ )
		    continueTexts[i].enabled = true;
    }

	public void StartNewGame()
	{
		if( !loadingNewGame )
		{
			loadingNewGame = true;
			StartCoroutine( StartNewGameCoroutine() );
		}
	}

    //audiomixer snapshots fade to silence+camFadein, load new scenen
	IEnumerator StartNewGameCoroutine()
	{
		if (GameMaster.Instance == null)
		{
			// Without a GameMaster the transition ends here, and because loadingNewGame stays
			// true, later presses do not retry it.
			yield break;
		}

        silence.TransitionTo(1.5f);
        CameraFadein c = FindObjectOfType<CameraFadein>();
        c.fadeDuration = 1;
        c.FadeToBlack();
        yield return new WaitForSeconds(c.fadeDuration);

        GameMaster.SwitchScene(newGameScene);
	}

	void Update()
	{
		if (Input.GetButtonDown("JumpKeyboard") || Input.GetButtonDown("JumpJoystick") )
		{
			StartNewGame();
		}
	}
}
