using UnityEngine;

/// <summary>
/// Marks a switch on a safe that every player may highlight, not only the safe's owner.
/// </summary>
public class Switcher : MonoBehaviour
{
}
