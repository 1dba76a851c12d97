// Stand-in for Rewired (Rewired_Core): InputActionEventData, what an input-event delegate receives about its player's action, and UpdateLoopType.
namespace Rewired
{
	public enum UpdateLoopType
	{
		Update = 0
	}

	public struct InputActionEventData
	{
		readonly int actionId;

		internal InputActionEventData(Player player, int actionId)
		{
			this.player = player;
			this.actionId = actionId;
		}

		public Player player { get; }
		public int playerId => player.id;

		public bool GetButton()
		{
			return player.GetButton(actionId);
		}

		public bool GetButtonDown()
		{
			return player.GetButtonDown(actionId);
		}

		public bool GetButtonUp()
		{
			return player.GetButtonUp(actionId);
		}
	}
}
