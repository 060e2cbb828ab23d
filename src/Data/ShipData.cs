using System.Collections.Generic;
using JALNERO.Core;
using UnityEngine;

namespace JALNERO.Data
{
    /// <summary>
    /// A ship hull: its slots, hangar and the loadout a new ship of this hull starts with.
    /// </summary>
    public class ShipData : GameDataLootable
    {
        public static Dictionary<string, ShipData> list = new Dictionary<string, ShipData>();

        public WeightClass weightClass = WeightClass.Medium;
        public bool isStation;
        public bool isJumpGate;
        public List<Slot> slots = new List<Slot>();
        public int hangerCapacity;
        public Loadout defaultLoadout = new Loadout();
        public Sprite renderedSprite;

        /// <summary>
        /// One hardpoint: turrets by port size, modules by type; slotId is the preset's port.
        /// </summary>
        public class Slot
        {
            public SubsystemTypes subsystemType;
            public int slotId;
            public PortSizes portSize;
            public List<string> portModuleType = new List<string>();
        }

        public class Loadout
        {
            public ShipPresetData shipPresetData = new ShipPresetData();
        }
    }
}
