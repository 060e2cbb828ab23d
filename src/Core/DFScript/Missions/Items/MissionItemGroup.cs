using System.Collections.Generic;
using JALNERO.Core.GameState.Stock;
using JALNERO.Data;
using UnityEngine;

namespace JALNERO.Core.DFScript.Missions.Items
{
    /// <summary>
    /// An item group of a running mission and the ships spawned from it.
    /// </summary>
    public class MissionItemGroup
    {
        public ItemGroupData itemGroupData;
        /// <summary>One preset per ship of the group.</summary>
        public List<ShipPresetData> presets;
        public List<ShipStock> createdShips = new List<ShipStock>();

        public MissionItemGroup(ItemGroupData itemGroupData)
        {
            this.itemGroupData = itemGroupData;
            updatePresetsToIncludeDefaults();
        }

        /// <summary>
        /// Re-reads the group's ships, so later spawns follow edits to the group.
        /// </summary>
        public void updatePresetsToIncludeDefaults()
        {
            presets = itemGroupData.getFullList();
        }

        /// <summary>
        /// Creates one ship per preset, all at position and rotation.
        /// </summary>
        public void spawn(Vector3 position, Quaternion rotation)
        {
            foreach (ShipPresetData preset in presets)
            {
                ShipStock ship = new ShipStock(preset);
                ship.create(position, rotation);
                createdShips.Add(ship);
            }
        }

        /// <summary>
        /// The objects of the created ships that still exist.
        /// </summary>
        public List<GameObject> getGameObjects()
        {
            List<GameObject> gameObjects = new List<GameObject>();
            foreach (ShipStock ship in createdShips)
            {
                if (ship.createdGameObject != null)
                {
                    gameObjects.Add(ship.createdGameObject);
                }
            }
            return gameObjects;
        }
    }
}
