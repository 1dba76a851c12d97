//names of all level areas that are parsed by GameMaster
public enum LevelAreaName
{
    /// <summary>
    /// None is value 3; an unassigned field holds SierraMadre.
    /// </summary>
    SierraMadre,
    GoldenGulch,
    Fortuna,
    None,
    Goldrush
}
