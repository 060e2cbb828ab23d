using System;
using System.Collections.Generic;

namespace JALNERO.Data
{
    /// <summary>
    /// A named group of ships: each item is a preset and how many of it. A new group gets a
    /// unique refName.
    /// </summary>
    public class ItemGroupData : GameData
    {
        public List<ItemData> items = new List<ItemData>();

        public ItemGroupData()
        {
            refName = Guid.NewGuid().ToString("N");
        }

        /// <summary>One entry per ship: each preset repeated count times.</summary>
        public List<ShipPresetData> getFullList()
        {
            List<ShipPresetData> ships = new List<ShipPresetData>();
            foreach (ItemData item in items)
            {
                for (int i = 0; i < item.count; i++)
                {
                    ships.Add(item.shipPresetData);
                }
            }
            return ships;
        }

        public class ItemData
        {
            public ShipPresetData shipPresetData = new ShipPresetData();
            public int count = 1;
        }
    }
}
