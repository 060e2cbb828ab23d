using JALNERO.Core.Starmap;
using JALNERO.Data;

namespace JALNERO.Core.GameState
{
    /// <summary>
    /// The game state the editors work against: the star map and the factions of a campaign package.
    /// </summary>
    public class State
    {
        public GameStarmap starMap;
        public FactionStates factionStates;

        public static State fromCampaignPackage(CampaignPackage campaignPackage)
        {
            State state = new State();
            state.starMap = new GameStarmap(campaignPackage.starmapData);
            state.factionStates = new FactionStates(campaignPackage.factionData);
            return state;
        }
    }
}
