namespace JALNERO.Core
{
    /// <summary>
    /// What a ship slot holds.
    /// </summary>
    public enum SubsystemTypes
    {
        Turret,
        Module,
        FighterHangar
    }
}
