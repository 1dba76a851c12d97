// PersistentScene: the masters that stay loaded while the other scenes come and go.
using System;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static partial class Scenes
{
	static void PersistentScene()
	{
		GameMaster gm = Obj("GameMaster", null, typeof(GameMaster)).GetComponent<GameMaster>();
		gm.startScene = startScene;
		gm.emailAdress = "tester@example.com";
		gm.FXMixer = Sound("FXMixer", gm.transform);
		// Effect sounds from this source go to a mixer group named FX.
		gm.FXMixer.outputAudioMixerGroup = new AudioMixerGroup { name = "FX" };

		Obj("MultiInputMaster", null, typeof(MultiInputMaster));

		MultiScreenMaster msm = Obj("MultiScreenMaster", null, typeof(MultiScreenMaster)).GetComponent<MultiScreenMaster>();
		msm.player1InputCanvas = InputCanvas("Player1InputCanvas", msm.transform);
		msm.player2InputCanvas = InputCanvas("Player2InputCanvas", msm.transform);

		SettingsMaster sm = Obj("SettingsMaster", null, typeof(SettingsMaster)).GetComponent<SettingsMaster>();
		sm.eventS = Obj("EventSystem", null, typeof(EventSystem)).GetComponent<EventSystem>();
		// The settings panel is a Picture on a canvas under SettingsMaster.
		sm.settingsPanel = Picture("SettingsPanel", Canvas("SettingsCanvas", sm.transform).transform).gameObject;
		Label("Title", sm.settingsPanel.transform, "Settings");

		AudioMaster am = Obj("AudioMaster", null, typeof(AudioMaster)).GetComponent<AudioMaster>();
		am.introMusic = Clip("IntroMusic", 60f);
		am.explorationMusic = Clip("ExplorationMusic", 120f);
		am.competitionMusic = Clip("CompetitionMusic", 120f);

		Obj("ButtonAudioMaster", null, typeof(ButtonAudioMaster));

		Transform upgrades = Ui("Upgrades", Ui("UI_Upgrade", Canvas("UI").transform).transform).transform;
		// One inactive icon per CharacterUpgradeType name, named and drawn after it, so a new enum
		// value gets an icon with no change here.
		foreach (string type in Enum.GetNames(typeof(CharacterUpgradeType)))
		{
			Image icon = Picture(type, upgrades);
			icon.sprite = Sprite(type);
			icon.gameObject.SetActive(false);
		}
	}

	static Canvas InputCanvas(string name, Transform parent)
	{
		// Each input canvas hangs under MultiScreenMaster with one Message label.
		Canvas c = Canvas(name, parent);
		Label("Message", c.transform);
		return c;
	}
}
