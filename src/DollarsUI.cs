using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows one player's dollars: the value held in the vault of that player's safe, as the safe's
/// own counter does; the carpet in front of the safe reports its total too and is not shown.
/// </summary>
public class DollarsUI : MonoBehaviour
{
	public PlayerID player;
	public Text dollarsText;

	public void EnableUI(bool yesno)
	{
		dollarsText.enabled = yesno;
	}

	void SafeContainer_OnChange(CharacterInput owner, int currentDollars)
	{
		if (owner.PlayerInput.id != (int)player)
			return;

		// The reporting container is the one whose new total is not yet its previous one; the
		// display shows the vault of that container's safe.
		int dollars = currentDollars;
		foreach (SafeContainer container in FindObjectsOfType<SafeContainer>())
		{
			if (container.totalValue != container.previousTotalValue)
			{
				dollars = container.safe.resourceContainer.totalValue;
			}
		}
		dollarsText.text = "$" + dollars;
		EnableUI(true);
	}

	void OnEnable()
	{
		SafeContainer.OnDeposit += SafeContainer_OnChange;
		SafeContainer.OnWithdraw += SafeContainer_OnChange;
	}

	void OnDisable()
	{
		SafeContainer.OnDeposit -= SafeContainer_OnChange;
		SafeContainer.OnWithdraw -= SafeContainer_OnChange;
	}
}
