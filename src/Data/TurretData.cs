using System.Collections.Generic;
using JALNERO.Core;
using UnityEngine;

namespace JALNERO.Data
{
    /// <summary>
    /// A turret type; it fits ports of its size or larger.
    /// </summary>
    public class TurretData : GameDataLootable
    {
        public static Dictionary<string, TurretData> list = new Dictionary<string, TurretData>();

        public PortSizes portSize = PortSizes.Small;
        public Sprite largeIcon;
    }
}
