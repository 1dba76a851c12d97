/// <summary>
/// The Rewired action ids of the UI buttons.
/// </summary>
public static class ButtonID
{
	public const int CONFIRM = RewiredConsts.Action.UISubmit;
	public const int CANCEL = RewiredConsts.Action.UICancel;
}
