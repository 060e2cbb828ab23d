namespace JALNERO.Core
{
    /// <summary>
    /// Kinds of match the supervisor can start.
    /// </summary>
    public enum GameType
    {
        Solo,
        ScriptMission
    }
}
