/*
 * Pulses a UI Button's normal color from its starting color to white and back in a coroutine that
 * restarts itself, and holds the button gray while it is marked active. Start caches the Button
 * and its idle color and launches the first pulse. ButtonPressed(true) stops the pulse held in
 * colorRoutine and paints gray, and ButtonPressed(false) starts a fresh pulse.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class ButtonAnimation : MonoBehaviour {

    [Range(1,2)]
    public int PlayerNumber;
    private Color playerIdleColor;
    private Button thisButton;
    private Coroutine colorRoutine;
    // Use this for initialization
	void Start () {
        thisButton = GetComponent<Button>();
        // Captured once, so every pulse lerps from the same base even though normalColor is
        // overwritten each frame.
        playerIdleColor = thisButton.colors.normalColor;

        colorRoutine = StartCoroutine(buttonColorChange());
	}
	
    IEnumerator buttonColorChange() {

        bool transitioning = true;
        float accumulatedTime = 0.0f;
        float transitionTime = 0.0f;

        // The loop ends once the sine has risen and come back down to 0.05, after about 3.1 s,
        // and the pulse starts again 1.5 s later.
        while (transitioning) {
            accumulatedTime += Time.deltaTime;
            transitionTime = Mathf.Sin(accumulatedTime);
            // ColorBlock is a struct: it has to be copied, edited and assigned back as a whole for
            // the button to pick up the change.
            ColorBlock thisBlock = thisButton.colors;
            thisBlock.normalColor = Color.Lerp(playerIdleColor, Color.white, transitionTime);
            thisButton.colors = thisBlock;

            // The 0.1 s guard stops the loop ending on its first frames, where the sine is still
            // tiny (about 0.02 at 0.02 s).
            if (accumulatedTime > 0.1f && transitionTime <= 0.05f) {
                transitioning = false;
            }
            yield return null;
        }
        yield return new WaitForSeconds(1.5f);
        // Storing the chained coroutine keeps colorRoutine pointing at the live pulse, so
        // ButtonPressed can stop it.
        colorRoutine = StartCoroutine(buttonColorChange());
    }

    public void ButtonPressed(bool active) {
        Debug.LogFormat("buttonActivestate is {0}",active);
        if (active)
        {
            if (colorRoutine != null) StopCoroutine(colorRoutine);
            ColorBlock thisBlock = thisButton.colors;
            thisBlock.normalColor = Color.gray;
            thisButton.colors = thisBlock;
        }
        else
        {
            colorRoutine = StartCoroutine(buttonColorChange());
        }
    }
}
