/*
 * Gathers play statistics for two players and writes them out as a text report each time a new
 * level area is won. Discrete events such as jumps, throws, pickups, lock-ons, hits, experienced
 * moments and secret discoveries are counted by static-event handlers while the component is
 * enabled. Movement totals are pulled from both CharacterMotor components only at report time.
 * Player id 0 is filed as "keyboard" and the other player as "controller". Start needs
 * SceneMaster.Instance and its two players to exist, and both moment lists must be assigned before
 * any moment event arrives.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.IO;

public class Metrics : MonoBehaviour
{
	/// <summary>
	/// Holds the most recent report text after SaveData.
	/// </summary>
	private string createText = string.Empty;

	/// <summary>
	/// A bare file name, so it resolves against the process's working directory.
	/// </summary>
	string filePath;

	//the data to collect
	public LevelAreaName currentArea = LevelAreaName.None;
	public float secondsPlayed;
	public int keyboardDistanceTraversed;
	public int keyboardJumpCount;
	public int keyboardTimeInAir;
	public int keyboardTimeSprinting;
	public int keyboardRanOutOfSprint;
	public int controllerDistanceTraversed;
	public int controllerJumpCount;
	public int controllerTimeInAir;
	public int controllerTimeSprinting;
	public int controllerRanOutOfSprint;
	public int secondsInVehicles;
	public int secretAreasDiscovered;
	public int secretAreasExisting;
	public int keyboardResourcesCollected;
	public int keyboardResourcesThrown;
	public int keyboardHitByEnemyResourceCount;
	public int keyboardStartledDuration;
	public int controllerResourcesThrown;
	public int controllerResourcesCollected;
	public int controllerHitByEnemyResourceCount;
	public int controllerStartledDuration;
	public int keyboardLockedOnCount;
	public int controllerLockedOnCount;
	public List<PlayerMoment> momentsKeyboard;
	public List<PlayerMoment> momentsController;

	public CharacterMotor p1Motor;
	public CharacterMotor p2Motor;

	void Start()
	{
		string suffix = GetSuffix(SuffixType.Date);
		
		// For example, 3 July at 14:05 gives "Goldrush_Metrics_07_03-14_05.txt"; runs started
		// within the same minute append to the same file.
		filePath = "Goldrush_Metrics_" + suffix + ".txt";

		SceneMaster sm = SceneMaster.Instance;
		p1Motor = sm.player1.GetComponent<CharacterMotor>();
		p2Motor = sm.player2.GetComponent<CharacterMotor> ();

		// Counts the static trigger list once, at Start, so triggers registered afterwards are not
		// included in secretAreasExisting.
		CountSecretAreas ();
	}

	private void FetchMetricsData ()
	{
		// GenerateMetricsString leaves secondsPlayed at minus the level time of the last report,
		// so this sum yields the seconds since that report: a report at 100 s sets -100, and a
		// fetch at 250 s gives 150.
		secondsPlayed += Time.timeSinceLevelLoad;
			
		// Casts truncate, so fractional distance and seconds are dropped before summing.
		keyboardDistanceTraversed += (int)p1Motor.distanceTraversed;
		keyboardTimeInAir += (int)p1Motor.timeInAir;
		keyboardTimeSprinting += (int)p1Motor.timeSprinting;
		keyboardRanOutOfSprint += p1Motor.runOutOfSprintCounter;

		controllerDistanceTraversed += (int)p2Motor.distanceTraversed;
		controllerTimeInAir += (int)p2Motor.timeInAir;
		controllerTimeSprinting += (int)p2Motor.timeSprinting;
		controllerRanOutOfSprint += p2Motor.runOutOfSprintCounter;

		secondsInVehicles += (int)(p1Motor.timeInVehicles + p2Motor.timeInVehicles);

		keyboardStartledDuration += (int)p1Motor.timeStartled;
		controllerStartledDuration += (int)p2Motor.timeStartled;
	}

	public string GenerateMetricsString ()
	{
		string nl = System.Environment.NewLine;
		string result = string.Empty;
			
		// Each report opens with the area name between ampersands, after two blank lines.
		result += nl + nl + "&  " + currentArea.ToString() + "  &" + nl + nl;
		result += "Seconds played: " + secondsPlayed.ToString("0") + nl;
		result += "Seconds in vehicles " + secondsInVehicles + nl;
		result += "Secret Areas discovered " + secretAreasDiscovered + "/" + secretAreasExisting + nl;
		result += nl + nl + "**Player Keyboard**" + nl;
		result += "Distance traversed: " + keyboardDistanceTraversed + nl;
		result += "Jump Count: " + keyboardJumpCount + nl;
		result += "Time in Air: " + keyboardTimeInAir + nl;
		result += "Time in Sprint: " + keyboardTimeSprinting + nl;
		result += "Ran out of sprint count: " + keyboardRanOutOfSprint + nl;
		result += "Resources Collected: " + keyboardResourcesCollected + nl;
		result += "Resources Thrown: " + keyboardResourcesThrown + nl;
		result += "Locked onto enemy: " + keyboardLockedOnCount + nl;
		result += "Hit by other player resource: " + keyboardHitByEnemyResourceCount + nl;
		result += "Startled Seconds: " + keyboardStartledDuration;
		result += nl + nl + "//    Moments experienced    //" + nl;

		// Names are joined with ", " and a newline follows the last one; an empty list adds
		// nothing, so the next heading follows directly.
		for (int i = 0; i < momentsKeyboard.Count; i++)
		{
			if (i != momentsKeyboard.Count - 1) result += momentsKeyboard[i].name + ", ";
			else result += momentsKeyboard[i].name + nl;
		}
			
		result += nl + nl + "**Player Controller**" + nl;
		result += "Distance traversed: " + controllerDistanceTraversed + nl;
		result += "Jump Count: " + controllerJumpCount + nl;
		result += "Time in Air: " + controllerTimeInAir + nl;
		result += "Time in Sprint: " + controllerTimeSprinting + nl;
		result += "Ran out of sprint count: " + controllerRanOutOfSprint + nl;
		result += "Resources Collected: " + controllerResourcesCollected + nl;
		result += "Resources Thrown: " + controllerResourcesThrown + nl;
		result += "Locked onto enemy: " + controllerLockedOnCount + nl;
		result += "Hit by other player resource: " + controllerHitByEnemyResourceCount + nl;
		result += "Startled Seconds: " + controllerStartledDuration;
		result += nl + nl + "//    Moments experienced    //" + nl;

		for (int i = 0; i < momentsController.Count; i++)
		{
			if (i != momentsController.Count - 1) result += momentsController[i].name + ", ";
			else result += momentsController[i].name + nl;
		}

		// Side effect: primes secondsPlayed for the next fetch, so calling this method on its own
		// also shifts the next report's time.
		secondsPlayed = -Time.timeSinceLevelLoad;
		return result;
	}

	void SaveData()
	{
		// In the editor nothing is fetched, written or reset.
		if (Application.isEditor) return;

		FetchMetricsData();
		createText = GenerateMetricsString();
		if (GameMaster.Instance != null) GameMaster.Instance.metricsData = createText;
		// Only development builds write the file, though the log line below runs in every build
		// outside the editor.
		if (Debug.isDebugBuild) File.AppendAllText(filePath, createText);
		Debug.Log("Appending Metrics Data to path " + filePath);
		// Once the report is written and handed on, the cumulative motor totals are negated so that
		// the next area's fetch leaves only its own part, and the moments start anew; None and
		// Goldrush keep the full totals.
		if (this.currentArea != LevelAreaName.None && this.currentArea != LevelAreaName.Goldrush) ResetMetricsData();

	}

	void ResetMetricsData()
	{
		// Worked numbers: a motor distance of 300 is reported as 300, then negated to -300; if the
		// motor reads 500 at the next win, the report shows 200. Event counters such as
		// keyboardJumpCount are not touched here and keep accumulating.
		keyboardDistanceTraversed *= -1;
		keyboardTimeInAir *= -1;
		keyboardTimeSprinting *= -1;
		keyboardRanOutOfSprint *= -1;
		controllerDistanceTraversed *= -1;
		controllerTimeInAir *= -1;
		controllerTimeSprinting *= -1;
		controllerRanOutOfSprint *= -1;
		secondsInVehicles *= -1;
		keyboardStartledDuration *= -1;
		controllerStartledDuration *= -1;

		momentsKeyboard = new List<PlayerMoment>();
		momentsController = new List<PlayerMoment>();
	}

	string GetSuffix(SuffixType t)
	{
		// Each field is zero-padded to two digits, e.g. month 7 becomes "07".
		string thisMonth = DateTime.Now.Month.ToString("00");
		string thisDay = DateTime.Now.Day.ToString("00");
		string thisHour = DateTime.Now.Hour.ToString("00");
		string thisMinutes = DateTime.Now.Minute.ToString("00");
		string thisSeconds = DateTime.Now.Second.ToString("00");

		// The Time form carries colons and a trailing newline; Start uses only the Date form for
		// the file name.
		if (t == SuffixType.Time) return thisHour + ":" + thisMinutes + ":" + thisSeconds + System.Environment.NewLine;
		if (t == SuffixType.Date) return thisMonth + "_" + thisDay + "-" + thisHour + "_" + thisMinutes;
		return string.Empty;
	}

	void CountSecretAreas()
	{
		for (int i = 0; i < GoldrushTrigger.goldrushTriggers.Count; i++)
		{
			// A trigger counts as a secret area when its secretAreaTriggered type is anything
			// other than None.
			if (GoldrushTrigger.goldrushTriggers[i].secretAreaTriggered != SecretAreaType.None) secretAreasExisting++;
		}
	}

	private enum SuffixType
	{
		Time,
		Date
	}

	void OnEnable()
	{
		GoldrushTrigger.OnSecretAreaDiscover += GoldrushTrigger_OnSecretAreaDiscover;
		CharacterMotor.OnJump += CharacterMotor_OnJump;
		CharacterResources.OnCharacterAddedCarriedResource += CharacterResources_OnCharacterAddedCarriedResource;
		CharacterResources.OnThrow += CharacterResources_OnThrow;
		CharacterToCharacterInteractions.OnLock += CharacterToCharacterInteractions_OnLock;
		CharacterToCharacterInteractions.OnHitByResource += CharacterToCharacterInteractions_OnHitByResource;
		CharacterExperiences.OnExperience += CharacterExperiences_OnExperience;
		LevelArea.OnWinLevel += LevelArea_OnWinLevel;
	}

	void LevelArea_OnWinLevel(int player, LevelAreaName areaName)
	{
		// A repeat win for the area already recorded, such as the second player finishing it too,
		// does not produce a second report; since currentArea starts at None, the first real area
		// always reports.
		if (areaName != currentArea)
		{
			currentArea = areaName;
			SaveData();
		}
	}

	void OnDisable()
	{
		GoldrushTrigger.OnSecretAreaDiscover -= GoldrushTrigger_OnSecretAreaDiscover;
		CharacterMotor.OnJump -= CharacterMotor_OnJump;
		CharacterResources.OnCharacterAddedCarriedResource -= CharacterResources_OnCharacterAddedCarriedResource;
		CharacterResources.OnThrow -= CharacterResources_OnThrow;
		CharacterToCharacterInteractions.OnLock -= CharacterToCharacterInteractions_OnLock;
		CharacterToCharacterInteractions.OnHitByResource -= CharacterToCharacterInteractions_OnHitByResource;
		CharacterExperiences.OnExperience -= CharacterExperiences_OnExperience;
		LevelArea.OnWinLevel -= LevelArea_OnWinLevel;
	}

	void CharacterExperiences_OnExperience (int playerExperiencing, PlayerMoment moment)
	{
		// Id 0 goes to keyboard and every other id to controller.
		if (playerExperiencing == 0) momentsKeyboard.Add(moment);
		else momentsController.Add(moment);
	}

	void CharacterToCharacterInteractions_OnHitByResource (CharacterInput victim, float power)
	{
		// Only ids 0 and 1 are counted here, whereas the throw, pickup and lock handlers file any
		// non-zero id as controller.
		if (victim.PlayerInput.id == 0) keyboardHitByEnemyResourceCount++;
		if (victim.PlayerInput.id == 1) controllerHitByEnemyResourceCount++;
	}

	void CharacterResources_OnThrow (CharacterResources thrower, GameObject instance)
	{
		if (thrower.GetComponent<CharacterInput>().PlayerInput.id == 0) keyboardResourcesThrown++;
		else controllerResourcesThrown++;
	}

	void CharacterResources_OnCharacterAddedCarriedResource (CharacterResources thrower, GameObject instance)
	{
		if (thrower.GetComponent<CharacterInput>().PlayerInput.id == 0) keyboardResourcesCollected++;
		else controllerResourcesCollected++;
	}

	void CharacterToCharacterInteractions_OnLock (CharacterInput locker)
	{
		if (locker.PlayerInput.id == 0) keyboardLockedOnCount++;
		else controllerLockedOnCount++;
	}

	void GoldrushTrigger_OnSecretAreaDiscover (GameObject instance, int discoverer, SecretAreaType secretDifficulty)
	{
		secretAreasDiscovered++;
	}

	void CharacterMotor_OnJump(GameObject caller)
	{
		// Ids other than 0 and 1 fall to default and are not counted.
		switch (caller.GetComponent<CharacterInput>().PlayerInput.id)
		{
			case 0:
				keyboardJumpCount++;
				break;
			case 1:
				controllerJumpCount++;
				break;
			default:
				break;
		}
	}
}
