using System.Collections.Generic;
using UnityEngine;

namespace JALNERO.Data
{
    /// <summary>
    /// The campaign's star systems as stored in the package; startingSystem is the refName of
    /// the map's start.
    /// </summary>
    public class StarmapData : GameData
    {
        public string startingSystem = "";
        public List<StarSystemData> starSystems = new List<StarSystemData>();

        /// <summary>The system with this refName, or null.</summary>
        public StarSystemData findStarSystem(string refName)
        {
            return starSystems.Find(s => s.refName == refName);
        }

        /// <summary>
        /// One star system: links are refNames of the linked systems, populateItems the ships
        /// there at start, owned by the faction populateItemsOwnerId.
        /// </summary>
        public class StarSystemData : GameData
        {
            public Vector2 coords;
            public float mapSize = 1f;
            public bool isVisibleOnStarmap = true;
            public bool isUsable = true;
            public bool shipsCanSpawnHere = true;
            public bool canBuildStationHere = true;
            public string spacePrefabName = "";
            public List<string> locationEffects = new List<string>();
            public List<string> links = new List<string>();
            public List<ShipPresetData> populateItems = new List<ShipPresetData>();
            public int populateItemsOwnerId = 0;
            public MissionData missionData;
        }
    }
}
