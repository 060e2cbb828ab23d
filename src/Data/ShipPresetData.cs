/*
 * Describes a ship as a hull prefab name plus the turrets, modules and fighters fitted to numbered
 * ports and hangar slots. Clone builds new lists and new entry objects, so editing a copy leaves
 * the source untouched. Matches compares two presets by hull and by a sorted text key of every
 * fitting.
 */
using System.Collections.Generic;
using System.Linq;

namespace JALNERO.Data
{
    /// <summary>
    /// A ship: its hull and what is fitted on its ports and in its hangar.
    /// </summary>
    public class ShipPresetData
    {
        public string shipPrefabName = "";
        public List<ShipPresetTurret> turrets = new List<ShipPresetTurret>();
        public List<ShipPresetModule> modules = new List<ShipPresetModule>();
        public List<ShipPresetFighter> fighters = new List<ShipPresetFighter>();

        public class ShipPresetTurret
        {
            public string turretPrefabName = "";
            public int port;
        }

        public class ShipPresetModule
        {
            public string modulePrefabName = "";
            public int port;
        }

        public class ShipPresetFighter
        {
            public string fighterPrefabName = "";
            public int hangarSlot;
        }

        public ShipPresetData Clone()
        {
            return new ShipPresetData
            {
                shipPrefabName = shipPrefabName,
                turrets = turrets.Select(t => new ShipPresetTurret { turretPrefabName = t.turretPrefabName, port = t.port }).ToList(),
                modules = modules.Select(m => new ShipPresetModule { modulePrefabName = m.modulePrefabName, port = m.port }).ToList(),
                fighters = fighters.Select(f => new ShipPresetFighter { fighterPrefabName = f.fighterPrefabName, hangarSlot = f.hangarSlot }).ToList()
            };
        }

        /// <summary>
        /// Same hull and the same items on the same ports, in any order.
        /// </summary>
        public bool Matches(ShipPresetData other)
        {
            // A null other never matches. List order does not matter, but duplicates count: two
            // identical turrets on port 1 differ from one.
            return other != null && shipPrefabName == other.shipPrefabName && loadoutKey() == other.loadoutKey();
        }

        private string loadoutKey()
        {
            // Each fitting becomes kind letter, port and prefab name, e.g. turret "x" on port 2
            // gives "t2:x"; the letter keeps a module and a turret on the same port apart.
            IEnumerable<string> keys = turrets.Select(t => "t" + t.port + ":" + t.turretPrefabName)
                .Concat(modules.Select(m => "m" + m.port + ":" + m.modulePrefabName))
                .Concat(fighters.Select(f => "f" + f.hangarSlot + ":" + f.fighterPrefabName));
            // Ordinal sorting makes the key independent of list order and culture: turrets [t2:b,
            // t1:a] and [t1:a, t2:b] both yield "t1:a|t2:b". An empty preset gives "".
            return string.Join("|", keys.OrderBy(k => k, System.StringComparer.Ordinal));
        }
    }
}
