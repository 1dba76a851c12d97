/*
 * Scales the CharacterMotor and CharacterResources on the same object by a difficulty level from 0
 * to 3. Sprint duration, jump power and speed are multiplied in place, so each further
 * SetDifficulty call compounds on the last. Any level outside 0 to 3 leaves every value unchanged.
 */
using UnityEngine;

public class CharacterDifficulty : MonoBehaviour {
    int difficulty;
    CharacterMotor c;
    CharacterResources cR;

	void Start () {
        c = GetComponent<CharacterMotor>();
        cR = GetComponent<CharacterResources>();
    }
    
	/// <summary>
	/// Uses c and cR, which Start sets, so this must be called after Start.
	/// </summary>
	public void SetDifficulty(int d)
    {
        difficulty = d;
        HandleSpeed(d);
        HandleJumps(d);
        HandleMaxResources(d);
    }

    void HandleMaxResources(int d)
    {
        switch (d)
        {
            // Levels 0 and 1 keep the existing maxCarried.
            case 2:
                cR.maxCarried = 2;
                break;
            case 3:
                cR.maxCarried = 2;
                break;
        }
    }

    void HandleJumps(int d)
    {
        switch (d)
        {
            case 1:
                c.jumpPower *= .9f;
                break;
            case 2:
                c.jumpPower *= .8f;
                break;
            case 3:
                c.jumpPower *= .7f;
                break;
            default:
                break;
        }
    }

    void HandleSpeed(int d)
    {
        switch (d)
        {
            // Level 0 makes sprint last 999 units and fills the current sprint timer to match.
            case 0:
                c.maxSprintDuration = 999;
                c.sprintTimer = c.maxSprintDuration;
                break;
            case 1:
                // Multiplying by 1 leaves level 1 sprint as it was.
                c.maxSprintDuration *= 1;
                break;
            case 2:
                c.maxSprintDuration *= .7f;
                break;
            case 3:
                // Example: a duration of 10 becomes 3 at level 3, and forward speed drops by 10%.
                c.maxSprintDuration *= .3f;
                c.speedForward *= .9f;
                break;
            default:
                break;
        }
    }
}
