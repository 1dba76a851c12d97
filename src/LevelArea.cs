using UnityEngine;

/// <summary>
/// One round of the level. The first area (the one no other area leads to) starts with the level.
/// When its time runs out, the player whose safe holds more wins it, a tie going to player 2; the
/// safes close for good, the newspapers show, and the arrows point to the next area, which starts.
/// </summary>
public class LevelArea : MonoBehaviour
{
	public delegate void LevelAreaAction(int player, LevelAreaName areaName);
	public static event LevelAreaAction OnWinLevel;

	public LevelAreaName areaName;
	public float roundSeconds = 180f;
	public Safe[] safes;
	public LevelArea nextArea;
	public bool isLastArea;

	void Start()
	{
		foreach (LevelArea area in FindObjectsOfType<LevelArea>())
		{
			if (area.nextArea == this)
				return;
		}
		StartArea();
	}

	public void StartArea()
	{
		Debug.Log("Area " + areaName + " starts: " + roundSeconds + " seconds");
		Invoke("EndArea", roundSeconds);
	}

	void EndArea()
	{
		int[] dollars = new int[2];
		foreach (Safe safe in safes)
		{
			dollars[safe.ownerPlayer.PlayerInput.id] += safe.resourceContainer.totalValue;
			safe.CloseSafeFinal();
			safe.resourceContainer.EmptySafe();
		}
		int winner = dollars[0] > dollars[1] ? 0 : 1;
		Debug.Log("Player " + (winner + 1) + " wins " + areaName + " with $" + dollars[winner] + " against $" + dollars[1 - winner]);

		SceneMaster.Instance.newspaperPC.SetNewsPaper(winner == 0, 0, areaName);
		SceneMaster.Instance.newspaperController.SetNewsPaper(winner == 1, 1, areaName);

		if (winner == 0)
			SceneMaster.Instance.Player1WinArea(isLastArea);
		else
			SceneMaster.Instance.Player2WinArea(isLastArea);

		if (OnWinLevel != null)
			OnWinLevel(winner, areaName);

		foreach (CharacterArrow arrow in FindObjectsOfType<CharacterArrow>())
		{
			if (isLastArea)
				arrow.DisableAllArrows();
			else
				arrow.SetArrowTarget(nextArea.transform);
		}
		if (!isLastArea)
			nextArea.StartArea();
	}
}
