/// <summary>
/// This enum is subject to change, so rather use this type 
/// when passing the level of detail. But if you need the index as an int, 
/// cast the enum to an int. 
/// </summary>
public enum HeatmapDetail
{
    /// <summary>
    /// Casting gives 0 for VeryLow up to 3 for High.
    /// </summary>
    VeryLow, Low, Medium, High
}
