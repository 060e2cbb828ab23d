namespace JALNERO.Data
{
    /// <summary>
    /// The roles a campaign needs exactly one active faction for; Unknown is any other faction.
    /// </summary>
    public enum FactionUniqueType
    {
        Unknown = 0,
        Player = 1,
        Enemy = 2
    }
}
