using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows one player's dollars: the value of that player's safe, as its container reports it.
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

		dollarsText.text = "$" + currentDollars;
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
