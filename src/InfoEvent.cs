/// <summary>
/// An enum to represent events that call for the display of an Info-window in the game
/// </summary>
public enum InfoEvent
{
    /// <summary>
    /// FirstResource is 0 and SpeedUpgrade 1; appending keeps both stable.
    /// </summary>
    FirstResource, SpeedUpgrade
}
