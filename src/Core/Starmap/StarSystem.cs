using System;
using System.Collections.Generic;
using JALNERO.Data;
using JALNERO.Data.Pages.Space;
using UnityEngine;
using static JALNERO.Data.StarmapData;

namespace JALNERO.Core.Starmap
{
    /// <summary>
    /// A star system of the live star map. Links are kept on both sides.
    /// </summary>
    public class StarSystem
    {
        public string refName = "";
        public string name = "";
        public Vector2 coords;
        public float mapSize = 1f;
        public bool isVisibleOnStarmap = true;
        public bool isUsable = true;
        public bool shipsCanSpawnHere = true;
        public bool canBuildStationHere = true;
        public SpaceData spaceData;
        public List<LocationEffect> locationEffects = new List<LocationEffect>();
        public List<StarSystem> links = new List<StarSystem>();
        public List<ShipPresetData> populateItems = new List<ShipPresetData>();
        public int populateItemsOwnerId = 0;
        public MissionData missionData;

        /// <summary>The system's centre object, made by unpack.</summary>
        public GameObject hub;

        public StarSystem()
        {
        }

        /// <summary>
        /// Copies the stored system; links are joined by GameStarmap once every system exists.
        /// </summary>
        public StarSystem(StarSystemData data)
        {
            refName = data.refName;
            name = data.displayName;
            coords = data.coords;
            mapSize = data.mapSize;
            isVisibleOnStarmap = data.isVisibleOnStarmap;
            isUsable = data.isUsable;
            shipsCanSpawnHere = data.shipsCanSpawnHere;
            canBuildStationHere = data.canBuildStationHere;
            spaceData = GameDataGlobal.find<SpaceData>(data.spacePrefabName);
            foreach (string effect in data.locationEffects)
            {
                if (LocationEffect.list.ContainsKey(effect))
                {
                    locationEffects.Add(LocationEffect.list[effect]);
                }
            }
            populateItems = data.populateItems;
            populateItemsOwnerId = data.populateItemsOwnerId;
            missionData = data.missionData;
        }

        public void addLink(StarSystem other)
        {
            if (!links.Contains(other))
            {
                links.Add(other);
            }
            if (!other.links.Contains(this))
            {
                other.links.Add(this);
            }
        }

        public void removeLink(StarSystem other)
        {
            links.Remove(other);
            other.links.Remove(this);
        }

        /// <summary>
        /// Builds the system in the scene: hub at the centre and one wormhole per link, named
        /// after the linked system, on a circle of 1000 * mapSize. Returns the wormholes.
        /// </summary>
        public List<GameObject> unpack()
        {
            hub = new GameObject(name + " hub");
            List<GameObject> wormholes = new List<GameObject>();
            for (int i = 0; i < links.Count; i++)
            {
                double angle = 2 * Math.PI * i / links.Count;
                GameObject wormhole = new GameObject(links[i].name);
                wormhole.transform.position = new Vector3((float)Math.Cos(angle), 0, (float)Math.Sin(angle)) * (1000f * mapSize);
                wormholes.Add(wormhole);
            }
            return wormholes;
        }
    }
}
