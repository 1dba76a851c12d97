/*
 * Drives one character's on-screen interface. It finds that player's panels through SceneMaster by
 * player id, then every frame shows or hides the interaction prompt and the carried-resources
 * panel according to proximity flags. Static highlight events, filtered by player id, set those
 * flags, and resource events rebuild the slot panel. Help texts are queued so that only one shows
 * at a time, and a shuffle prompt appears when more than three resources are carried. Setting
 * aktiv to false hides all of this and stops running coroutines.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class CharacterUI : MonoBehaviour
{

    [Header("Readonly")]
    public bool isSafeNear;
    public bool isBezierFollowerNear;
    public bool isBreakableNear;
    public bool isHighlightingResource;

    public GameObject currentSprintBar;
    public GameObject rightInfoTextContainer;
    public Text rightInfoText;

    public GameObject currentResourcesPanel;
    /// <summary>
    /// Slot objects created by UpdateResourcePanelContent; each rebuild destroys the old ones and
    /// replaces the array.
    /// </summary>
    public GameObject[] resourceUISlotInstances;

    CharacterInput characterInput;
    CharacterResources characterResources;


    public GameObject helpText;
    public AudioSource helpAudio;

    /// <summary>
    /// False until InitializeVariables has picked this player's panels; SprintBar and Update do
    /// nothing before then.
    /// </summary>
    bool initialized;

    public bool aktiv = true;

    void Start()
    {

        InitializeVariables();

    }

    /// <summary>
    /// After a load the panels are looked up again from SceneMaster, so the references match
    /// whatever it holds at that point.
    /// </summary>
    void GameMaster_OnFinishedLoad(string levelName)
    {
        InitializeVariables();
    }

    /// <summary>
    /// Each call starts its own queue coroutine, so several texts can wait at the same time.
    /// </summary>
    public void ShowHelpText(string h)
    {
        StartCoroutine(QueueHelpTextCoroutine(h));
    }

    Coroutine ShowText;

    /// <summary>
    /// ShowText marks the text currently on screen. A waiting text checks again every second, so
    /// when several are waiting, whichever check comes first after the slot frees gets it, not the
    /// oldest.
    /// </summary>
    IEnumerator QueueHelpTextCoroutine(string h)
    {

        // The field is cleared only after the shown text finishes, so a waiting text takes the
        // slot up to a second after that.
        if (ShowText == null)
        {
            ShowText = StartCoroutine(ShowHelpTextCoroutine(h));

            yield return ShowText;

            ShowText = null;
        }
        else
        {
            yield return new WaitForSeconds(1f);
            StartCoroutine(QueueHelpTextCoroutine(h));
        }
    }

    
    /// <summary>
    /// Shows the text and plays the help sound, then clears and hides the panel after five seconds.
    /// </summary>
    IEnumerator ShowHelpTextCoroutine(string h)
    {
        helpText.SetActive(true);
        helpText.GetComponentInChildren<Text>().text = h;

        helpAudio.Play();

        yield return new WaitForSeconds(5f);
        helpText.GetComponentInChildren<Text>().text = string.Empty;
        helpText.SetActive(false);
    }

    /// <summary>
    /// A value above 0.98 counts as a full bar and hides its parent; any lower value shows the bar
    /// with that fill, so 0.5 draws half a bar.
    /// </summary>
    public void SprintBar(float val)
    {

        if (!initialized)
            return;

        //8-17-14 on/off sprint bar
        if (val > 0.98f)
        {
            if (currentSprintBar.transform.parent.gameObject.activeInHierarchy)
                currentSprintBar.transform.parent.gameObject.SetActive(false);
        }
        else
        {
            if (!currentSprintBar.transform.parent.gameObject.activeInHierarchy)
                currentSprintBar.transform.parent.gameObject.SetActive(true);

            currentSprintBar.GetComponent<Image>().fillAmount = val;
        }

    }

    Coroutine showShuffleTextCoroutine;

    void Update()
    {
        if (!initialized)
            return;

        // While inactive, every panel is hidden again on each frame, so anything that turns them
        // on is undone by the next frame.
        if (!aktiv)
        {
            rightInfoText.transform.parent.gameObject.SetActive(false);
            currentSprintBar.transform.parent.gameObject.SetActive(false);
            currentResourcesPanel.gameObject.SetActive(false);
            StopAllCoroutines();

            // StopAllCoroutines leaves this field set; without clearing it, later calls to
            // ShowHelpText would wait for a slot that never frees.
            ShowText = null;
            // The same holds for the shuffle prompt, which would otherwise never show again.
            showShuffleTextCoroutine = null;
            helpText.SetActive(false);
            return;
        }

        ShowHideUI();
        InfoContent();
    }




    int showedShuffleTextCounter = 0;
    IEnumerator ShowShuffleTextCoroutine()
    {
        showedShuffleTextCounter++;
        

        SceneMaster s = SceneMaster.Instance;

        Image shuffleImg = null;
        Text shuffleText = null;

        // Player 0 uses the PC image and text, and player 1 uses the controller ones.
        if (characterInput.playerId == 0)
        {
            shuffleImg = s.shuffleImagePC;
            shuffleText = s.shuffleTextPC;
        }
        else if (characterInput.playerId == 1)
        {
            shuffleImg = s.shuffleImageController;
            shuffleText = s.shuffleTextController;
        }


        // On the eighth start the coroutine ends before showing anything. Because
        // showShuffleTextCoroutine is not cleared on this path, OnResourceChanged starts no more,
        // so the prompt appears at most seven times.
        if (showedShuffleTextCounter > 7)
        {
            yield break;
        }


        shuffleImg.enabled = true;
        shuffleText.enabled = true;
        shuffleText.color = Color.white;
        shuffleImg.color = Color.black;
        // The fade below lowers the canvas alpha, which setting the colours leaves alone.
        shuffleText.CrossFadeAlpha(1f, 0f, true);
        shuffleImg.CrossFadeAlpha(1f, 0f, true);

        yield return new WaitForSeconds(5f);

        // Both fade out over one second; the next showing snaps alpha back to 1.
        shuffleText.CrossFadeAlpha(0f, 1f, true);
        shuffleImg.CrossFadeAlpha(0f, 1f, true);

        showShuffleTextCoroutine = null;
    }





    /// <summary>
    /// Any one of the five conditions shows the prompt container; InfoContent decides which text it
    /// holds.
    /// </summary>
    void ShowHideUI()
    {
        //8-17-14 collect text
        if (characterResources.nearResourceAndUnobstructed)
        {
            rightInfoTextContainer.SetActive(true);
        }
        else if (isBezierFollowerNear)
        {
            rightInfoTextContainer.SetActive(true);

        }
        else if (isSafeNear)
        {
            rightInfoTextContainer.SetActive(true);
        }
        else if (characterResources.isDynamiteNear)
        {
            rightInfoTextContainer.SetActive(true);
        }
        else if (isBreakableNear)
        {
            rightInfoTextContainer.SetActive(true);
        }
        else
            rightInfoTextContainer.SetActive(false);

        if (characterResources.carriedResourceInstances.Count > 0)
            currentResourcesPanel.SetActive(true);
        else
            currentResourcesPanel.SetActive(false);

    }


    /// <summary>
    /// Player 0 gets the P1 bindings and player 1 the P2 bindings; other ids leave the text
    /// unchanged.
    /// </summary>
    private void InfoContent()
    {
        switch (characterInput.PlayerInput.id)
        {
            case 0:
                InfoContentBlack();
                break;
            case 1:
                InfoContentRed();
                break;
            default:
                break;
        }
    }




    /// <summary>
    /// Priority is safe, then dynamite, then breakable, then resource. A nearby bezier follower
    /// shows the container in ShowHideUI but sets no text here, so the previous text stays.
    /// </summary>
    void InfoContentRed()
    {
        if (MultiInputMaster.Instance == null)
            return;

        if (isSafeNear)
        {
            rightInfoText.text = MultiInputMaster.Instance.primaryInteract_P2 + " = Interact";
        }
        else if (characterResources.isDynamiteNear)
        {
            rightInfoText.text = MultiInputMaster.Instance.primaryInteract_P2 + " = pick up";
        }
        else if (isBreakableNear)
        {
            rightInfoText.text = MultiInputMaster.Instance.primaryInteract_P2 + " = Break";
        }
        else if (characterResources.nearResourceAndUnobstructed)
        {
            rightInfoText.text = MultiInputMaster.Instance.primaryInteract_P2 + " = pick up";
        }
    }

    /// <summary>
    /// Same priority as InfoContentRed, using the P1 binding.
    /// </summary>
    void InfoContentBlack()
    {
        if (MultiInputMaster.Instance == null)
            return;

        if (isSafeNear)
        {
            rightInfoText.text = MultiInputMaster.Instance.primaryInteract_P1 + " = Interact";
        }
        else if (characterResources.isDynamiteNear)
        {
            rightInfoText.text = MultiInputMaster.Instance.primaryInteract_P1 + " = pick up";
        }
        else if (isBreakableNear)
        {
            rightInfoText.text = MultiInputMaster.Instance.primaryInteract_P1 + " = Break";
        }
        else if (characterResources.nearResourceAndUnobstructed)
        {
            rightInfoText.text = MultiInputMaster.Instance.primaryInteract_P1 + " = pick up";
        }

    }



    void SafeDoor_OnHighlighted(int player, bool yesno)
    {
        if (player == characterInput.PlayerInput.id)
            isSafeNear = yesno;
    }

    void Breakable_OnHighlight(int player, bool yesno)
    {
        if (player == characterInput.PlayerInput.id)
            isBreakableNear = yesno;
    }

    void BezierFollowerInteractions_OnHighlight(PlayerID p, bool yesno)
    {
        if ((int)p == characterInput.PlayerInput.id)
            isBezierFollowerNear = yesno;
    }

    void OnThrow(CharacterResources thrower, GameObject instance)
    {
        if (thrower == GetComponent<CharacterResources>())
            UpdateResourcePanelContent();
    }

    /// <summary>
    /// Both pickups and shuffles rebuild the slots. The shuffle prompt starts only when none is
    /// running and more than three resources are carried.
    /// </summary>
    void OnResourceChanged(CharacterResources collector, GameObject instance)
    {
        if (collector == GetComponent<CharacterResources>())
        {
            UpdateResourcePanelContent();

            if (showShuffleTextCoroutine == null)
            {
                if (collector.carriedResourceInstances.Count > 3)
                {
                    showShuffleTextCoroutine = StartCoroutine(ShowShuffleTextCoroutine());
                }
            }
        }
    }



    /// <summary>
    /// Rebuilds the panel from scratch instead of editing slots, so it always matches the current
    /// carried list and maxCarried.
    /// </summary>
    public void UpdateResourcePanelContent()
    {
        //destroy all existing ui containers
        foreach (GameObject g in resourceUISlotInstances)
        {
            Destroy(g);
        }

        //init to null
        resourceUISlotInstances = new GameObject[characterResources.maxCarried];

        // One empty slot is created per carrying capacity, whether or not it is filled.
        for (int i = 0; i < resourceUISlotInstances.Length; i++)
        {
            //create
            resourceUISlotInstances[i] = (GameObject)Instantiate(SceneMaster.Instance.resourceUIPrefab);
            GameObject g = resourceUISlotInstances[i];
            // Passing false keeps the prefab's local layout instead of its world position under
            // the new parent.
            g.transform.SetParent(currentResourcesPanel.transform.GetChild(0), false);

            //get object
            ResourceUIObject u = g.GetComponent<ResourceUIObject>();
            // Empty slots look faint: a see-through background and no name, thumbnail or prompt.
            u.backgroundImage.color = new Color(1, 1, 1, .3f);
            u.nameText.text = string.Empty;
            u.thumbnailImage.sprite=null;
            u.thumbnailImage.color = Color.clear;
            u.interactionText.transform.parent.gameObject.SetActive(false);

        }

        //init color
        for (int i = 0; i < characterResources.carriedResourceInstances.Count; i++)
        {

            // Carried index 2 goes to slot 3 and index 3 to slot 2; with A, B, C, D carried, the
            // slots read A, B, D, C. All other indices map straight across.
            int ii = i;
            //rearrange order to suit controller layout
            if (i == 3)
                ii = 2;
            else if (i == 2)
                ii = 3;

            Resource res = characterResources.carriedResourceInstances[i].GetComponent<Resource>();

            //update each container
            resourceUISlotInstances[ii].GetComponent<ResourceUIObject>().nameText.text = res.resourceName;
            resourceUISlotInstances[ii].GetComponent<ResourceUIObject>().backgroundImage.color = new Color(.8f, .8f, .8f);
            resourceUISlotInstances[ii].GetComponent<ResourceUIObject>().thumbnailImage.color = Color.white;

            if (res.thumbnailSprite != null)
            {
                resourceUISlotInstances[ii].GetComponent<ResourceUIObject>().thumbnailImage.sprite = res.thumbnailSprite;
            }
        }


        // Only ids 0 and 1 get the throw prompt on the first slot.
        switch (characterInput.PlayerInput.id)
        {
            case 0:
                ResourcePanelContentBlack();
                break;
            case 1:
                ResourcePanelContentRed();
                break;
        }

    }

    /// <summary>
    /// Slot 0 holds carried index 0, which the swap never moves. It gets a white background and the
    /// P1 throw binding; an empty binding leaves the prompt blank instead of showing " = throw".
    /// </summary>
    private void ResourcePanelContentBlack()
    {
        //update top visuals
        if (characterResources.carriedResourceInstances.Count > 0)
        {
            ResourceUIObject ro = resourceUISlotInstances[0].GetComponent<ResourceUIObject>();
            ro.interactionText.transform.parent.gameObject.SetActive(true);

            if (MultiInputMaster.Instance != null)
            {
                if (MultiInputMaster.Instance.secondaryInteract_P1 != string.Empty)
                    ro.interactionText.text = MultiInputMaster.Instance.secondaryInteract_P1 + " = throw";
                else
                    ro.interactionText.text = string.Empty;
            }
            ro.backgroundImage.color = Color.white;

        }
    }

    /// <summary>
    /// Same as ResourcePanelContentBlack, with the P2 throw binding.
    /// </summary>
    private void ResourcePanelContentRed()
    {
        //update top visuals
        if (characterResources.carriedResourceInstances.Count > 0)
        {
            ResourceUIObject ro = resourceUISlotInstances[0].GetComponent<ResourceUIObject>();
            ro.interactionText.transform.parent.gameObject.SetActive(true);

            if (MultiInputMaster.Instance != null)
            {
                if (MultiInputMaster.Instance.secondaryInteract_P2 != string.Empty)
                    ro.interactionText.text = MultiInputMaster.Instance.secondaryInteract_P2 + " = throw";
                else
                    ro.interactionText.text = string.Empty;
            }
            ro.backgroundImage.color = Color.white;
        }
    }

    /// <summary>
    /// Player 0 takes the PC panels and player 1 the controller panels. Every other method uses
    /// these references, so they are set before initialized becomes true.
    /// </summary>
    private void InitializeVariables()
    {

        characterResources = GetComponent<CharacterResources>();
        characterInput = GetComponent<CharacterInput>();

        switch (characterInput.PlayerInput.id)
        {
            case 0:
                rightInfoTextContainer = SceneMaster.Instance.rightInfoTextPC;
                currentResourcesPanel = SceneMaster.Instance.resourcesPanelPC;
                helpText = SceneMaster.Instance.helpPanelPC;
                currentSprintBar = SceneMaster.Instance.sprintBarPC;
                break;
            case 1:
                rightInfoTextContainer = SceneMaster.Instance.rightInfoTextController;
                currentResourcesPanel = SceneMaster.Instance.resourcesPanelController;
                helpText = SceneMaster.Instance.helpPanelController;
                currentSprintBar = SceneMaster.Instance.sprintBarController;
                break;
            default:
                break;
        }
        helpText.SetActive(false);
        rightInfoText = rightInfoTextContainer.GetComponentInChildren<Text>();
        initialized = true;
    }

    /// <summary>
    /// Any controller connecting or disconnecting rebuilds the resource panel half a second later,
    /// which reads the throw binding again from MultiInputMaster.
    /// </summary>
    void ControllerChanged(Rewired.ControllerStatusChangedEventArgs obj)
    {

        Debug.Log("Controller changed, updating resource panel content...");
        Invoke("UpdateResourcePanelContent", .5f);
    }

    /// <summary>
    /// Subscribes to static events from CharacterResources, the highlight sources, Rewired and
    /// GameMaster; OnDisable removes exactly the same set.
    /// </summary>
    void OnEnable()
    {
        CharacterResources.OnThrow += OnThrow;
        CharacterResources.OnCharacterAddedCarriedResource += OnResourceChanged;
        CharacterResources.OnShuffledResources += OnResourceChanged;

        SafeDoor.OnHighlighted += SafeDoor_OnHighlighted;
        Breakable.OnHighlight += Breakable_OnHighlight;
        BezierFollowerInteractions.OnHighlight += BezierFollowerInteractions_OnHighlight;

        Rewired.ReInput.ControllerConnectedEvent += ControllerChanged;
        Rewired.ReInput.ControllerDisconnectedEvent += ControllerChanged;

        GameMaster.OnFinishedLoad += GameMaster_OnFinishedLoad;
    }

    void OnDisable()
    {
        CharacterResources.OnThrow -= OnThrow;
        CharacterResources.OnCharacterAddedCarriedResource -= OnResourceChanged;
        CharacterResources.OnShuffledResources -= OnResourceChanged;

        SafeDoor.OnHighlighted -= SafeDoor_OnHighlighted;
        Breakable.OnHighlight -= Breakable_OnHighlight;
        BezierFollowerInteractions.OnHighlight -= BezierFollowerInteractions_OnHighlight;

        Rewired.ReInput.ControllerConnectedEvent -= ControllerChanged;
        Rewired.ReInput.ControllerDisconnectedEvent -= ControllerChanged;

        GameMaster.OnFinishedLoad -= GameMaster_OnFinishedLoad;
    }
}
