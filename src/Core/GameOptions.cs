namespace JALNERO.Core
{
    /// <summary>
    /// Options a campaign starts with.
    /// </summary>
    public class GameOptions
    {
        /// <summary>
        /// Where the player starts: the map's start system, a named system, or a mission test run.
        /// </summary>
        public enum StartLocation
        {
            StartLocation_Map,
            StartLocation_Remote,
            MissionTestRun
        }
    }
}
