using UnityEngine;
using UnityEngine.EventSystems;
using Rewired;

/// <summary>
/// Persistent singleton holding the UI EventSystem and the settings panel, which either player's
/// Open Menu action shows and hides.
/// </summary>
public class SettingsMaster : MonoBehaviour {

	public static SettingsMaster Instance;
	public delegate void SettingsAction();
	public static event SettingsAction OnChanged;

	public EventSystem eventS;
	public GameObject settingsPanel;
	[HideInInspector] public bool settingsOpen;

	private Player p1;
	private Player p2;

	void Awake()
	{
		CreateSingleton();
		p1 = ReInput.players.GetPlayer(0);
		p2 = ReInput.players.GetPlayer(1);
	}

	void Start()
	{
		settingsPanel.SetActive(false);
	}

	void Update()
	{
		if (p1.GetButtonDown(RewiredConsts.Action.MenuToggle) || p2.GetButtonDown(RewiredConsts.Action.MenuToggle))
		{
			settingsOpen = !settingsOpen;
			settingsPanel.SetActive(settingsOpen);
			Debug.Log(settingsOpen ? "Settings opened." : "Settings closed.");
			// Listeners take the new settings once the panel is closed.
			if (!settingsOpen && OnChanged != null)
				OnChanged();
		}
	}

	void CreateSingleton()
	{
		if (Instance != null && Instance != this)
		{
			Destroy(this.gameObject);
		}
		else
		{
			Instance = this;
		}
	}
}
