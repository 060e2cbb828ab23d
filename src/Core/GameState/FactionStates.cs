using JALNERO.Data;

namespace JALNERO.Core.GameState
{
    /// <summary>
    /// The factions of a game and which one the local player plays.
    /// </summary>
    public class FactionStates
    {
        public FactionData factionDataCollection;
        public Faction localPlayerFaction;

        /// <summary>
        /// The local player is the active Player faction.
        /// </summary>
        public FactionStates(FactionData factionData)
        {
            factionDataCollection = factionData;
            localPlayerFaction = factionData.getActiveFactions().Find(f => f.uniqueType == FactionUniqueType.Player);
        }
    }
}
