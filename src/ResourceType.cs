using UnityEngine;

/// <summary>
/// Denotes a resource's category
/// </summary>
public enum ResourceType
{
    /// <summary>
    /// Valueable is 0, the value an unassigned ResourceType field holds.
    /// </summary>
    Valueable, Explosive
};
