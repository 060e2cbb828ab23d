/*
 * Lists the campaign's factions; getActiveFactions returns a new list of only those marked active,
 * in stored order.
 */
using System.Collections.Generic;

namespace JALNERO.Data
{
    /// <summary>
    /// The campaign's factions.
    /// </summary>
    public class FactionData : GameData
    {
        public List<Faction> factions = new List<Faction>();

        public List<Faction> getActiveFactions()
        {
            return factions.FindAll(f => f.active);
        }
    }
}
