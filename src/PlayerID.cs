//shedding logic away from string identifiers to properly associate characters.
public enum PlayerID
{
    /// <summary>
    /// Black is 0, so an unassigned PlayerID field holds Black.
    /// </summary>
    Black,
    Red,
    None
}
