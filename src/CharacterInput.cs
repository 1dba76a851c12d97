/*
 * Wraps the Rewired player for one character. PlayerInput fetches it lazily by playerId,
 * AssignPlayerIds picks it from the object's name when no MultiInputMaster exists, and the Vibrate
 * methods pulse that player's joysticks.
 */
using System;
using Rewired;
using UnityEngine;
public class CharacterInput : MonoBehaviour
{
	private Player playerInput;

	public int playerId;

	public Player PlayerInput
	{
		get
		{
			if (playerInput == null)
			{
				playerInput = ReInput.players.GetPlayer(playerId);
			}
			return this.playerInput;
		}
		set
		{
			Debug.Log("Somebody is setting ID");
			this.playerInput = value;
		}
	}
	public Camera camAttached;

	void Awake()
	{
		camAttached = GetComponentInChildren<Camera>();
	}

	void Start()
	{

		if (MultiInputMaster.Instance == null)
		{
			AssignPlayerIds();
		}

	}

	/// <summary>
	/// This method assigns the correct rewirerd player number based on the name of the player
	/// </summary>
	public void AssignPlayerIds()
	{
		// The "1" test runs first, so a name containing both digits maps to player 0.
		if (name.Contains("1"))
		{
			playerInput = ReInput.players.GetPlayer(0);
		}
		else if(name.Contains("2"))
		{
			playerInput = ReInput.players.GetPlayer(1);
		}
		else
		{
			Debug.LogWarning("Error assigning by name..");
		}
	}

	public void SoftVibrate()
	{
		Vibrate(0.05f, .05f);
	}

	public void JuicyVibrate()
	{
		Vibrate(.3f, .1f);
	}

	public void HeftyVibrate()
	{
		Vibrate(1f, .5f);
	}

	public void WinVibrate()
	{
		Vibrate(.6f, 2f);
	}

	public void Vibrate(float value, float duration)
	{
		Vibrate(value,value,duration);
	}

	public void Vibrate(float leftValue, float rightValue, float duration)
	{
		foreach (Joystick controllers in playerInput.controllers.Joysticks) {
			// Skips joysticks already vibrating harder on motor 0 than requested, so a weak pulse
			// never cuts a stronger one short.
			if (!(controllers.supportsVibration) || controllers.GetVibration(0) > leftValue) continue;

			controllers.StopVibration();
			
			// Motor 0 gets leftValue and motor 1 gets rightValue, each only if that motor exists.
			if (controllers.vibrationMotorCount > 0) {
				controllers.SetVibration(0, leftValue, duration);
			}

			if (controllers.vibrationMotorCount > 1) {
				controllers.SetVibration(1, rightValue, duration);
			}
		}	
	}

}
