//controller connect message types
public enum ControllerMessageType
{
    /// <summary>
    /// Values are implicit, 0 to 2, so reordering changes stored integers.
    /// </summary>
    ControllerConnect,
    ControllerDisconnect,
    NotEnoughControllers
}
