using UnityEngine;

namespace JALNERO.Export.UnitPrefab
{
    /// <summary>
    /// Marks the root object of a spawned unit, so a click on any of its parts finds the unit.
    /// </summary>
    public class UnitPrefabInfo : MonoBehaviour
    {
        public string prefabName = "";
    }
}
