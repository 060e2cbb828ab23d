namespace JALNERO.Core.DFScript.Missions
{
    /// <summary>
    /// How a spawned item group arrives: in place, or through a wormhole from a linked system.
    /// </summary>
    public enum CommandSpawnMethod
    {
        Instant,
        Wormhole
    }
}
