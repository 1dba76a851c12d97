/*
 * Applies one picked-up upgrade to the character's motor or resources, raises the static
 * OnReceiveUpgrade event with the owning player's input id, then shows the matching UI child.
 */
using UnityEngine;

/// <summary>
/// Applies the upgrades a character picks up and shows the matching object under
/// "UI/UI_Upgrade/Upgrades" in PersistentScene.
/// </summary>
public class CharacterUpgrades : MonoBehaviour
{
	public delegate void UpgradeAction(CharacterUpgradeType type, int playerId);
	public static event UpgradeAction OnReceiveUpgrade;

	public void UpgradeCharacter(CharacterUpgradeType type)
	{
		CharacterResources charResources = GetComponent<CharacterResources>();
		switch (type)
		{
			case CharacterUpgradeType.Endurance:
				CharacterMotor motor = GetComponent<CharacterMotor>();
				// The sprint limit doubles and the timer refills to the new limit, so a limit of 3
				// becomes 6 and the timer starts at 6.
				motor.maxSprintDuration *= 2;
				motor.sprintTimer = motor.maxSprintDuration;
				break;
			case CharacterUpgradeType.Defense:
				charResources.defenseUpgraded = true;
				break;
			case CharacterUpgradeType.Carry:
				charResources.maxCarried = 6;
				break;
			case CharacterUpgradeType.Break:
				charResources.breakableUpgraded = true;
				break;
		}
		Debug.Log(gameObject.name + " received the " + type + " upgrade");

		// When nothing is subscribed, the player id is never looked up.
		if (OnReceiveUpgrade != null)
			OnReceiveUpgrade(type, GetComponent<CharacterInput>().PlayerInput.id);

		ShowUpgradeUI(type);
	}

	void ShowUpgradeUI(CharacterUpgradeType type)
	{
		// Only children named exactly like the enum value, such as "Carry", are shown; if the UI
		// object is absent, the method returns without showing anything.
		GameObject upgrades = GameObject.Find("UI/UI_Upgrade/Upgrades");
		if (upgrades == null)
			return;

		for (int i = 0; i < upgrades.transform.childCount; i++)
		{
			Transform child = upgrades.transform.GetChild(i);
			if (child.name == type.ToString())
				child.gameObject.SetActive(true);
		}
	}
}
