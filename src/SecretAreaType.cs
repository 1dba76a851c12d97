/// <summary>
/// Denotes how hard a secret area is
/// </summary>
public enum SecretAreaType
{
    /// <summary>
    /// None is 0, Easy 1, Hard 2, in rising order.
    /// </summary>
    None,
    Easy,
    Hard
}
