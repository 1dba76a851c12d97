/// <summary>
/// The names of these enums correspond to names of GameObjects in the "UI/UI_Upgrade/Upgrades" heirarchy 
/// in PersistentScene
/// </summary>
public enum CharacterUpgradeType
{
    /// <summary>
    /// Renaming a member also requires renaming the matching GameObject described above.
    /// </summary>
    Endurance,
    Defense,
    Carry,
    Break
}
