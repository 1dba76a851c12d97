using UnityEngine;

/// <summary>
/// Marks a gambling machine; SceneMaster switches them on or off with the match's gambling mode.
/// </summary>
public class GamblingMachine : MonoBehaviour
{
}
