/*
 * Runs the two-player intro. Start routes each continue text to a display and starts
 * ShowInfoBlocks. That coroutine reveals groups of scene objects step by step, opens the two
 * doors, and finally shows both continue prompts; either player's UISubmit ends the current timed
 * wait. While a prompt is visible, each player's Start button hides their own prompt. Once both
 * players have pressed Start, StartNewGame fades audio and camera and switches to newGameScene. A
 * static Instance keeps a single copy.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.Audio;

public class InformativeIntroMaster : MonoBehaviour
{

    bool p1Skipped, p2Skipped;
    public AudioMixerSnapshot silence;
    public GameObject[] continueObjects;

    public string newGameScene = string.Empty;

    public Text continueTextBlack, continueTextRed;

    bool loadingNewGame;

    void Awake()
    {
        CreateSingleton();
    }

    void Start()
    {
        p1Input = Rewired.ReInput.players.GetPlayer(0);
        p2Input = Rewired.ReInput.players.GetPlayer(1);

        MultiInputMaster multiMaster = MultiInputMaster.Instance;
        MultiScreenMaster screenMaster = MultiScreenMaster.instance;
        if (multiMaster != null)
        {
            // Texts come from MultiInputMaster when it exists; otherwise the Text components keep
            // their own text.
            continueTextBlack.text = MultiInputMaster.Instance.continue_P1;
            continueTextRed.text = MultiInputMaster.Instance.continue_P2;
        }
        if (screenMaster != null)
        {
            // With two screens, each player's canvas goes to its own display; with splitscreen,
            // both go to the first display.
            switch (screenMaster.DisplayType)
            {
                case DisplayType.TwoScreens:
                    continueTextBlack.GetComponentInParent<Canvas>().targetDisplay = 0;
                    continueTextRed.GetComponentInParent<Canvas>().targetDisplay   = 1;
                    break;
                case DisplayType.Splitscreen:
                    continueTextBlack.GetComponentInParent<Canvas>().targetDisplay = 0;
                    continueTextRed.GetComponentInParent<Canvas>().targetDisplay   = 0;
                    break;
            }
        }

        StartCoroutine(ShowInfoBlocks());
    }

    void Update()
    {
        // Index 0 is player 1's prompt and index 1 is player 2's, so at least two continue objects
        // are needed. Presses count only while a prompt is showing.
        if(continueObjects[0].activeInHierarchy==true || continueObjects[1].activeInHierarchy==true)
        {
            if(p1Input.GetButtonDown(RewiredConsts.Action.StartButton))
            {
                p1Skipped         = true;
                continueObjects[0].SetActive(false);
            }
            if(p2Input.GetButtonDown(RewiredConsts.Action.StartButton))
            {
                p2Skipped         = true;
                continueObjects[1].SetActive(false);
            }    
        }
        // This runs every frame once both players have skipped; loadingNewGame inside StartNewGame
        // limits it to one scene switch.
        if(p1Skipped && p2Skipped)
        {
            StartNewGame();
        }
    }


    public GameObject[] fireplace, narrative1, narrative2, arrow1, arrow2, arrow3, thrownGold;
    public Text continue_black, continue_red;
    /// <summary>
    /// Without skips the sequence takes about 18.5 seconds: timed waits of 2, 4, 3, 3, 2 and 2, a
    /// fixed 0.5 s door gap that input cannot shorten, and a final 2.
    /// </summary>
    IEnumerator ShowInfoBlocks()
    {
        DisableAllObjects();
        yield return WaitForPlayerInputOrSeconds(2);
        EnableObjects(fireplace, true);
        yield return WaitForPlayerInputOrSeconds(4);
        EnableObjects(narrative1, true);
        yield return WaitForPlayerInputOrSeconds(3);
        EnableObjects(narrative1, false);
        EnableObjects(narrative2, true);
        yield return WaitForPlayerInputOrSeconds(3);
        EnableObjects(arrow1, true);
        yield return WaitForPlayerInputOrSeconds(2);
        EnableObjects(arrow2, true);
        yield return WaitForPlayerInputOrSeconds(2);
        EnableObjects(arrow3, true);
        // The door sound child is switched on together with the red door and destroyed 3 seconds
        // later.
        GameObject.Find("DoorAudio").transform.GetChild(0).gameObject.SetActive(true);
        GameObject.Find("DoorRed").GetComponent<Animator>().enabled = true;
        yield return new WaitForSeconds(0.5f);
        GameObject.Find("DoorBlack").GetComponent<Animator>().enabled= true;
        Destroy(GameObject.Find("DoorAudio").transform.GetChild(0).gameObject, 3);
        yield return WaitForPlayerInputOrSeconds(2);
        EnableObjects(thrownGold, true);
        for (int i = 0; i < continueObjects.Length; i++)
        {
            continueObjects[i].SetActive(true);
        }
    }

    IEnumerator WaitForPlayerInputOrSeconds(float duration)
    {
        // Time is subtracted before the input check. A press sets the timer below zero, so the
        // wait ends on the following frame.
        float timer = duration;
        while (timer > 0)
        {
            timer -= Time.deltaTime;
            if (p1Input.GetButtonDown("UISubmit") || p2Input.GetButtonDown("UISubmit"))
                timer = -1;
            yield return 0;
        }
    }



    void DisableAllObjects()
    {
        EnableObjects(fireplace, false);
        EnableObjects(narrative1, false);
        EnableObjects(narrative2, false);
        EnableObjects(arrow1, false);
        EnableObjects(arrow2, false);
        EnableObjects(arrow3, false);
        EnableObjects(thrownGold, false);
        for (int i = 0; i < continueObjects.Length; i++)
        {
            continueObjects[i].SetActive(false);
        }
    }



    /// <summary>
    /// Null entries in the array are skipped.
    /// </summary>
    void EnableObjects(GameObject[] a, bool yesno)
    {
        for (int i = 0; i < a.Length; i++)
        {
            if(a[i]!=null)
            {
                a[i].SetActive(yesno);
            }
        }
    }


    public void StartNewGame()
    {
        if (loadingNewGame == false)
        {
            loadingNewGame = true;
            StartCoroutine(StartNewGameCoroutine());
        }
    }

    /// <summary>
    /// Launches the first gameplay level after button presses
    /// </summary>
    IEnumerator StartNewGameCoroutine()
    {
        // Without a GameMaster nothing loads, and loadingNewGame stays set, so later presses do
        // nothing either.
        if (GameMaster.Instance == null)
        {
            // If gamemaster does not exist (so we opened this scene accidentally or for debugging, just stop here)
            yield break;
        }
        else
        {
            // Mixers and fading
            silence.TransitionTo(1.5f);
            CameraFadein fader = FindObjectOfType<CameraFadein>();
            fader.fadeDuration = 1;
            // Audio fades over 1.5 s while the camera fades over 1 s, and the scene switches when
            // the camera fade ends.
            fader.FadeToBlack();

            yield return new WaitForSeconds(fader.fadeDuration);

            // Start level 1 (SwitchScene(), makes a check to setup the level etc)
            GameMaster.SwitchScene(newGameScene);
        }
    }

    /// <summary>
    /// A second instance destroys its whole GameObject, and the first one stays in Instance.
    /// </summary>
    void CreateSingleton()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(this.gameObject);
        }
        else
        {
            Instance = this;
        }
    }
    public static InformativeIntroMaster Instance;
    Rewired.Player p1Input, p2Input;

}
