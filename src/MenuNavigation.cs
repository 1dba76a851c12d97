/*
 * Keeps a confirmation toggle for each of two players and swaps which object groups are active
 * once both are confirmed. Each confirm call flips that player's flag and passes the new value to
 * the matching ButtonAnimation, which grays or resumes it.
 */
using UnityEngine;
using System.Collections.Generic;

public class MenuNavigation : MonoBehaviour {

    public List<GameObject> DeactivateObjects;
    public List<GameObject> ActivateObjects;
    public ButtonAnimation P1Button;
    public ButtonAnimation P2Button;

    private bool P1Confirmed = false;
    private bool P2Confirmed = false;

    public void TogglePanel(bool activateOn)
    {
        for (int i = 0; i < ActivateObjects.Count; i++)
        {
            ActivateObjects[i].SetActive(activateOn);
        }

        for (int i = 0; i < DeactivateObjects.Count; i++)
        {
            DeactivateObjects[i].SetActive(!activateOn);
        }
    }

    public void playerConfirmed(int player)
    {
        Debug.Log("button pressed");
        if (player == 1)
        {
            P1Confirmed = !P1Confirmed;
            P1Button.ButtonPressed(P1Confirmed);
        }
        else if (player == 2)
        {
            P2Confirmed = !P2Confirmed;
            P2Button.ButtonPressed(P2Confirmed);
        }
        else
        {
            Debug.LogWarning("player out of bounds");
        }

        // Only the both-confirmed case switches panels; un-confirming afterwards never calls
        // TogglePanel(false), so the swap stays.
        if (P1Confirmed && P2Confirmed)
        {
            TogglePanel(true);
        }
    }
}
