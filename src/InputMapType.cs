//what device is in question when a controller message is called and needs to reply
public enum InputMapType
{
    /// <summary>
    /// KeyboardAndLogitechF310 is 0, the value an unassigned field holds.
    /// </summary>
    KeyboardAndLogitechF310,
    Arcade
}
