/*
 * Scrolls a credits panel upward, lets either of two players hold confirm to speed it up, and
 * returns to the menu on cancel. Start caches the RectTransform and base speed, restores normal
 * audio, fades cameras in and builds each player's hint text from MultiInputMaster strings. Update
 * moves the panel by speed and eases speed toward five times the base while confirm is held, or
 * back to the base otherwise. ExitCoroutine silences audio, fades cameras to black, hides the
 * hints and switches scene.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;
using Rewired;

public class CreditsMovement : MonoBehaviour
{

    public float speed = 5;
    private RectTransform t;
    private float initialSpeed;

    public AudioMixerSnapshot silence;
    public AudioMixerSnapshot normal;
    public Text controlsText;

    Player p1;
    Player p2;
    public Text p1InfoText;
    public Text p2InfoText;

    // Use this for initialization
    void Start()
    {
        t = GetComponent<RectTransform>();
        // Update eases back to this base, and with the default 5 holding confirm targets 25.
        initialSpeed = speed;
        normal.TransitionTo(0.1f);
        foreach(CameraFadein f in FindObjectsOfType<CameraFadein>())
        {
            f.FadeToClear();
        }

        p1 = ReInput.players.GetPlayer(0);
        p2 = ReInput.players.GetPlayer(1);

        // The continue hint is reused with its " = continue" suffix removed, so only the button
        // label stays in front of " = Speed Up".
        p1InfoText.text = MultiInputMaster.Instance.continue_P1.Replace(" = continue", string.Empty) + " = Speed Up\n" + MultiInputMaster.Instance.cancel_P1 + " = return to menu";
        p2InfoText.text = MultiInputMaster.Instance.continue_P2.Replace(" = continue", string.Empty) + " = Speed Up\n" + MultiInputMaster.Instance.cancel_P2 + " = return to menu";
    }

    // Update is called once per frame
    void Update()
    {
        t.anchoredPosition = new Vector2(t.anchoredPosition.x, t.anchoredPosition.y + Time.deltaTime * speed);
        if (p1.GetButton (ButtonID.CONFIRM) || p2.GetButton (ButtonID.CONFIRM)) {
            speed = Mathf.MoveTowards (speed, initialSpeed * 5, Time.deltaTime * 200);
        } else if (!p1.GetButton (ButtonID.CONFIRM) && !p2.GetButton (ButtonID.CONFIRM)) {
            // Slowing runs at 400 per second against 200 for speeding up, so speed returns to the
            // base faster than it rose.
            speed = Mathf.MoveTowards (speed, initialSpeed, Time.deltaTime * 400);
        }
        if (p1.GetButtonDown (ButtonID.CANCEL) || p2.GetButtonDown (ButtonID.CANCEL)) {
            // Cancel is read on the frame it is pressed, so holding it does not restart the exit;
            // stopping first keeps only one exit coroutine running.
            StopAllCoroutines ();
            StartCoroutine (ExitCoroutine ());
        }
    }

    IEnumerator ExitCoroutine()
    {
        silence.TransitionTo (0.8f);
        foreach (CameraFadein f in FindObjectsOfType<CameraFadein>()) {
            f.FadeToBlack ();
        }
        p1InfoText.gameObject.SetActive (false);
        p2InfoText.gameObject.SetActive (false);
        // The wait matches the 0.8 second silence transition before the scene changes.
        yield return new WaitForSeconds (0.8f);
        GameMaster.SwitchScene ("MenuScene");
    }
}
