//communicating screenwith the proper screen layout state 
public enum DisplayType
{
    /// <summary>
    /// TwoScreens is 0, the value an unassigned DisplayType field holds.
    /// </summary>
    TwoScreens,
    Splitscreen
}
