using System.Collections.Generic;

namespace JALNERO.Data.GameState.StateData
{
    /// <summary>
    /// The techs one faction has, with their levels.
    /// </summary>
    public class TechFactionData
    {
        public int factionId;
        public List<TechLevelData> levelData = new List<TechLevelData>();
    }
}
