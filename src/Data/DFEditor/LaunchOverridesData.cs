using System.Collections.Generic;
using JALNERO.Data.GameState.StateData;

namespace JALNERO.Data.DFEditor
{
    /// <summary>
    /// How a mission's test run starts: where, arriving from where, with which fleet, money and
    /// tech, and which ships the neighbouring systems hold.
    /// </summary>
    public class LaunchOverridesData
    {
        public string startLocationSystem = "";
        /// <summary>refName of a system linked to the start; "" is none.</summary>
        public string startingFleetArrivedFrom = "";
        public int playerResources = 0;
        public ItemGroupData playerStartingFleet = new ItemGroupData();
        public List<TechFactionData> startingTech = new List<TechFactionData>();
        public List<StarSystemOverrideData> starSystemOverrides = new List<StarSystemOverrideData>();

        /// <summary>
        /// The start system exists on the starmap, the arrival is none or a system linked to it,
        /// and the fleet has ships.
        /// </summary>
        public bool isValid(StarmapData starmapData)
        {
            StarmapData.StarSystemData start = starmapData.findStarSystem(startLocationSystem);
            return start != null
                && (startingFleetArrivedFrom == "" || start.links.Contains(startingFleetArrivedFrom))
                && playerStartingFleet.getFullList().Count > 0;
        }

        /// <summary>The ships a neighbouring system holds during the test run.</summary>
        public class StarSystemOverrideData
        {
            public string starSystem = "";
            public List<ShipPresetData> populateItems = new List<ShipPresetData>();
            public int populateItemsOwnerId = 0;
        }
    }
}
