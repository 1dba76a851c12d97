using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The end-of-match panel: how many areas each player won.
/// </summary>
public class SummaryPanel : MonoBehaviour
{
	public Text summaryText;

	public void ShowSummaryPanel()
	{
		summaryText.text = "Areas won\nBlack: " + SceneMaster.Instance.player1Wins + "\nRed: " + SceneMaster.Instance.player2Wins;
	}
}
