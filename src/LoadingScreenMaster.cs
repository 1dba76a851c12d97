/*
 * Runs a loading screen with a fill bar, a loading sound, a camera fader and four instrument
 * sounds the player can play by holding buttons. When no bar is assigned, Start shows and confines
 * the cursor and Update does nothing. With a bar, the cursor is hidden and locked. Each frame,
 * held buttons drive the instruments. The bar follows GameMaster's scene load progress while it is
 * between 0.5 and 1. Otherwise the bar creeps toward full while the sound fades and the screen
 * fades to black.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadingScreenMaster : MonoBehaviour
{
    public Image loadingBar;
    public CameraFadein fader;
    public AudioSource loadingSound;
    public AudioSource[] instruments;

    // Use this for initialization
    void Start()
    {
        loadingSound.Play();
        if (loadingBar != null)
        {
            loadingBar.fillAmount = 0;
            Cursor.visible = false;
            Cursor.lockState = CursorLockMode.Locked;
        } else
        {
            Cursor.visible = true;
            Cursor.lockState = CursorLockMode.Confined;
        }
    }

    /// <summary>
    /// Each instrument plays while its joystick button or letter key is held and stops on release.
    /// The isPlaying check avoids restarting the clip every frame. The array needs at least four
    /// entries.
    /// </summary>
    void HandleInstruments()
    {
        if (Input.GetKey (KeyCode.Joystick1Button0) || Input.GetKey (KeyCode.A))
        {
            if(!instruments[0].isPlaying)
            {
                instruments[0].Play();
            }
        }
        else
        {
            instruments[0].Stop();
        }
        if (Input.GetKey (KeyCode.Joystick1Button1) || Input.GetKey (KeyCode.S))
        {
            if(!instruments[1].isPlaying)
            {
                instruments[1].Play();
            }
        }
        else
        {
            instruments[1].Stop();
        }
        if (Input.GetKey (KeyCode.Joystick1Button2) || Input.GetKey (KeyCode.D))
        {
            if(!instruments[2].isPlaying)
            {
                instruments[2].Play();
            }
        }
        else
        {
            instruments[2].Stop();
        }
        if (Input.GetKey (KeyCode.Joystick1Button3) || Input.GetKey (KeyCode.W))
        {
            if(!instruments[3].isPlaying)
            {
                instruments[3].Play();
            }
        }
        else
        {
            instruments[3].Stop();
        }
    }

    void Update()
    {
        if (loadingBar == null)
            return;

        HandleInstruments();
        if(GameMaster.Instance != null && GameMaster.Instance.sceneLoadTask != null && GameMaster.Instance.sceneLoadTask.progress < 1 && GameMaster.Instance.sceneLoadTask.progress > 0.5f)
        {
            loadingBar.fillAmount = GameMaster.Instance.sceneLoadTask.progress;
        } else
        {
            // Filling at deltaTime/3 takes three seconds from 0 to 1, or 1.5 seconds from 0.5.
            loadingBar.fillAmount = Mathf.MoveTowards(loadingBar.fillAmount, 1, Time.deltaTime / 3);
            if (loadingBar.fillAmount > 0.8f)
            {
                // Above 0.8 the sound fades out at 3 per second, and below it the sound climbs
                // back toward 1.
                loadingSound.volume -= Time.deltaTime * 3;
            } else if(loadingSound.volume < 1)
            {
                loadingSound.volume += Time.deltaTime * 3;
            }
            // The narrow window catches the first frame past 0.8, and jumping to 0.812 leaves it,
            // so the next frame does not call FadeToBlack again.
            if (loadingBar.fillAmount > 0.8f && loadingBar.fillAmount < 0.81f)
            {
                loadingBar.fillAmount = 0.812f;
                fader.FadeToBlack();
            }
        }
    }
}
