/*
 * Turns gameplay events into one-time tutorial moments for the character this component sits on.
 * Each handler first drops events that belong to the other player, either by player id or by
 * comparing CharacterResources components. It then builds a PlayerMoment with a name and two help
 * texts and passes it to AddMoment. AddMoment records each name once per character, raises the
 * static OnExperience event and asks CharacterUI to show the text for this player. Handlers are
 * attached to the static events in OnEnable and detached in OnDisable.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharacterExperiences : MonoBehaviour
{

    /// <summary>
    /// Listeners receive the id of the player who had the moment, together with the moment itself.
    /// </summary>
    public delegate void PlayerExperienceAction(int playerExperiencing, PlayerMoment moment);
    /// <summary>
    /// Because the event is static, one subscription hears moments from every character, not just
    /// one instance.
    /// </summary>
    public static event PlayerExperienceAction OnExperience;

    CharacterUI ui;
    CharacterInput charInput;

    /// <summary>
    /// Moments this character has already seen; only their names are used by the duplicate check in
    /// AddMoment.
    /// </summary>
    List<PlayerMoment> momentsExperienced = new List<PlayerMoment>();

    void Start()
    {
        // Both components are looked up on the same GameObject; the handlers and AddMoment read
        // them to get the player id and to show text.
        ui = GetComponent<CharacterUI>();
        charInput = GetComponent<CharacterInput>();
    }

    /// <summary>
    /// Matching is by name, not by reference, so two separate PlayerMoment objects both named
    /// "BreakableHighlight" count as the same moment, and only the first one is shown.
    /// </summary>
    public void AddMoment(PlayerMoment g)
    {
        bool contains = false;
        // The loop scans the whole list without stopping early; any match sets the flag.
        for (int i = 0; i < momentsExperienced.Count; i++)
        {
            if (g.name == momentsExperienced[i].name)
                contains = true;
        }

        if (!contains)
        {
            Debug.Log("Player experienced " + g.name);
            momentsExperienced.Add(g);

            //invoking the static event too!
            if (OnExperience != null)
                OnExperience(charInput.PlayerInput.id, g);

            // Player 0 gets the PC wording and player 1 the controller wording; any other id still
            // records the moment and raises the event but shows no text.
            if (charInput.PlayerInput.id==0)
                ui.ShowHelpText(g.helpTextPC);
            if (charInput.PlayerInput.id == 1)
                ui.ShowHelpText(g.helpTextController);
        }

    }

    /// <summary>
    /// Upgrade events are static and reach both characters, so the id check keeps only upgrades
    /// meant for this one. Each upgrade type has a fixed name, so each kind of upgrade shows its
    /// hint once.
    /// </summary>
    void OnReceiveUpgrade(CharacterUpgradeType t, int i)
    {
        if (i != charInput.PlayerInput.id)
            return;

        int pid = charInput.PlayerInput.id;
        Rewired.Player player = Rewired.ReInput.players.GetPlayer(pid);
        
        PlayerMoment pm = new PlayerMoment();


        // A type not listed here falls to default and leaves the name and texts unset, so the
        // first such upgrade is recorded under a null name and later ones match it and are
        // skipped.
        switch (t)
        {
            case CharacterUpgradeType.Endurance:
                pm.name = "SpeedUpgrade";

                // The key label is read from MultiInputMaster when the upgrade arrives, so the
                // text shows the binding in force at that moment.
                pm.helpTextPC = "That's some tasty moonshine!\nNow you can sprint longer! "+MultiInputMaster.Instance.sprintP1+" = sprint";
                pm.helpTextController = "That's some tasty moonshine!\nNow you can sprint longer! " + MultiInputMaster.Instance.sprintP2 + " = sprint";



                break;
            case CharacterUpgradeType.Defense:
                pm.name = "DefenseUpgrade";

                pm.helpTextPC = "What a solid barrel!\nBeing hit by resources won't hurt anymore!";
                pm.helpTextController = "What a solid barrel!\nBeing hit by resources won't hurt anymore!";
                break;
            case CharacterUpgradeType.Carry:
                pm.name = "CarryUpgrade";

                pm.helpTextPC = "This pouch will be great for carrying more gold!\nYou can carry up to 6 resources now!";
                pm.helpTextController = "This pouch will be great for carrying more gold!\nYou can carry up to 6 resources now!";

                break;
            case CharacterUpgradeType.Break:
                pm.name = "BreakUpgrade";

                pm.helpTextPC = "Breaking rocks will be a piece of cake with this!";
                pm.helpTextController = "Breaking rocks will be a piece of cake with this!";
                break;
            default:
                break;
        }

        
        AddMoment(pm);
    }

    /// <summary>
    /// Comparing the sender with this object's own CharacterResources filters out the other
    /// player's pickups.
    /// </summary>
    void OnCollectedResource(CharacterResources thrower, GameObject instance)
    {
        if (thrower!=GetComponent<CharacterResources>())
            return;

        PlayerMoment pm = new PlayerMoment();
        pm.name = "ResourceCollected";
        pm.helpTextPC = "You collected your first resource ! Throw resources (at the other player) with " + MultiInputMaster.Instance.secondaryInteract_P1 + ".";
        pm.helpTextController = "You collected your first resource ! Throw resources (at the other player) with " + MultiInputMaster.Instance.secondaryInteract_P2 + ".";
        // An explodable replaces the plain resource moment. Because the two names differ, the
        // first ordinary resource and the first explodable each show their own hint once.
        if (instance.GetComponent<Explodable>() != null)
        {
            pm.name = "ExplodableCollected";
            pm.helpTextPC = "You collected something explosive ! It can be thrown to bust open safes or to destroy objects.";
            pm.helpTextController = "You collected something explosive ! It can be thrown to bust open safes or to destroy objects.";
        }
        AddMoment(pm);
    }

    void SafeDoor_OnHighlighted(int player, bool yesno)
    {
        if (player != charInput.PlayerInput.id)
            return;

        // Only the start of a highlight counts; the event with false, sent when the highlight
        // ends, is ignored.
        if (yesno==false)
            return;

        PlayerMoment pm = new PlayerMoment();
        pm.name = "SafeHighlighted";
        pm.helpTextPC = "This is your safe. Throw resources you find in here and see the value in cash! Open/Close it with "+MultiInputMaster.Instance.primaryInteract_P1;
        pm.helpTextController = "This is your safe. Throw resources you find in here and see the value in cash! Open/Close it with " + MultiInputMaster.Instance.primaryInteract_P2;

        AddMoment(pm);
    }

    void Breakable_OnHighlight(int player, bool yesno)
    {

        if (player != charInput.PlayerInput.id)
            return;

        // As with the safe, only the start of a highlight produces the moment.
        if (yesno==false)
            return;

        PlayerMoment pm = new PlayerMoment();
        pm.name = "BreakableHighlight";
        pm.helpTextPC = "This item can be destroyed. Some items contain valueable resources within them! Break it by pressing "+MultiInputMaster.Instance.primaryInteract_P1;
        pm.helpTextController = "This item can be destroyed. Some items contain valueable resources within them! Break it by pressing " + MultiInputMaster.Instance.primaryInteract_P2;

        AddMoment(pm);
    }

    /// <summary>
    /// Neither the area instance nor its type affects the text, so every secret area maps to the
    /// single "DiscoveredSecret" moment and only the first discovery shows a hint.
    /// </summary>
    void SecretArea_OnDiscover(GameObject instance, int discoverer, SecretAreaType type)
    {
        if (discoverer != charInput.PlayerInput.id)
            return;

        PlayerMoment pm = new PlayerMoment();
        pm.name = "DiscoveredSecret";
        pm.helpTextPC = "You discovered a hidden area! This world is full of mystery, so keep a look out for other secret areas.";
        pm.helpTextController = "You discovered a hidden area! This world is full of mystery, so keep a look out for other secret areas.";

        AddMoment(pm);
    }
    void CharacterResources_OnCantPickUpOverencumbered(CharacterResources thrower, GameObject instance)
    {

        if (thrower != GetComponent<CharacterResources>())
            return;

        PlayerMoment pm = new PlayerMoment();
        pm.name = "CantPickupOverencumbered";
        pm.helpTextPC = "You can only carry a certain amount of resources. Try throwing them in your safe instead.";
        pm.helpTextController = "You can only carry a certain amount of resources. Try throwing them in your safe instead.";
        AddMoment(pm);
    }

    void CharacterResources_OnHighlightResource(CharacterResources thrower, GameObject instance)
    {
        if (thrower != GetComponent<CharacterResources>())
            return;

        PlayerMoment pm = new PlayerMoment();
        pm.name = "HighlightedFirstResource";
        pm.helpTextPC = "This is a resource. Pick it up with "+MultiInputMaster.Instance.primaryInteract_P1+". You can carry up to 4 resources.";
        pm.helpTextController = "This is a resource. Pick it up with " + MultiInputMaster.Instance.primaryInteract_P2 + ". You can carry up to 4 resources.";
        AddMoment(pm);
    }

    /// <summary>
    /// Shows the next-area hint after this player closes the newspaper, once per character.
    /// </summary>
    void Newspaper_OnClose(int p)
    {
        if (p != charInput.PlayerInput.id)
            return;

        PlayerMoment pm = new PlayerMoment();
        pm.name = "ClosedNewspaper";
        pm.helpTextPC = "Move on to the next area. Follow the red arrow above the character to find it!";
        pm.helpTextController = "Move on to the next area. Follow the red arrow above the character to find it!";
        AddMoment(pm);
    }

    /// <summary>
    /// The events are static, so handlers added here stay attached to this instance until OnDisable
    /// removes the same set.
    /// </summary>
    void OnEnable()
    {
        CharacterUpgrades.OnReceiveUpgrade += OnReceiveUpgrade;
        CharacterResources.OnCharacterAddedCarriedResource += OnCollectedResource;
        Breakable.OnHighlight += Breakable_OnHighlight;
        SafeDoor.OnHighlighted += SafeDoor_OnHighlighted;
        GoldrushTrigger.OnSecretAreaDiscover += SecretArea_OnDiscover;

        CharacterResources.OnCantPickUpOverencumbered += CharacterResources_OnCantPickUpOverencumbered;
        CharacterResources.OnHighlightResource += CharacterResources_OnHighlightResource;
        Newspaper.OnClose += Newspaper_OnClose;
    }

    void OnDisable()
    {
        CharacterUpgrades.OnReceiveUpgrade -= OnReceiveUpgrade;
        CharacterResources.OnCharacterAddedCarriedResource -= OnCollectedResource;
        Breakable.OnHighlight -= Breakable_OnHighlight;
        SafeDoor.OnHighlighted -= SafeDoor_OnHighlighted;
        GoldrushTrigger.OnSecretAreaDiscover -= SecretArea_OnDiscover;

        CharacterResources.OnCantPickUpOverencumbered -= CharacterResources_OnCantPickUpOverencumbered;
        CharacterResources.OnHighlightResource -= CharacterResources_OnHighlightResource;
        Newspaper.OnClose -= Newspaper_OnClose;
    }

}

/// <summary>
/// Marked Serializable so Unity can store it and show it in the inspector. The name is the identity
/// key used by AddMoment; helpTextPC is shown to player 0 and helpTextController to player 1.
/// </summary>
[System.Serializable]
public class PlayerMoment
{
    public string name;
    public string helpTextPC;
    public string helpTextController;

    public PlayerMoment()
    {

    }

}
