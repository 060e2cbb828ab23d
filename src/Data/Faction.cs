using System.Collections.Generic;

namespace JALNERO.Data
{
    /// <summary>
    /// A faction of the campaign; enemies lists the ids of the factions it fights.
    /// </summary>
    public class Faction
    {
        public int factionId = 0;
        public string name = "";
        public FactionUniqueType uniqueType = FactionUniqueType.Unknown;
        public bool active = true;
        public List<int> enemies = new List<int>();

        public bool hasEnemy(int factionId)
        {
            return enemies.Contains(factionId);
        }
    }
}
