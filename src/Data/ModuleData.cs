using System.Collections.Generic;
using UnityEngine;

namespace JALNERO.Data
{
    /// <summary>
    /// A module type; it fits slots that list its moduleType.
    /// </summary>
    public class ModuleData : GameDataLootable
    {
        public static Dictionary<string, ModuleData> list = new Dictionary<string, ModuleData>();

        public string moduleType = "";
        public Sprite icon;
    }
}
