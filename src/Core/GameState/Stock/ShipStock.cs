using JALNERO.Data;
using JALNERO.Export.UnitPrefab;
using UnityEngine;

namespace JALNERO.Core.GameState.Stock
{
    /// <summary>
    /// One ship of a preset and the object made for it in the scene.
    /// </summary>
    public class ShipStock
    {
        public ShipPresetData shipPresetData;
        public GameObject createdGameObject;

        public ShipStock(ShipPresetData shipPresetData)
        {
            this.shipPresetData = shipPresetData;
        }

        /// <summary>
        /// Makes the ship's object: a blank unit named after the ship's prefab.
        /// </summary>
        public void create(Vector3 position, Quaternion rotation)
        {
            createdGameObject = new GameObject(shipPresetData.shipPrefabName);
            createdGameObject.AddComponent<UnitPrefabInfo>().prefabName = shipPresetData.shipPrefabName;
            createdGameObject.transform.position = position;
            createdGameObject.transform.rotation = rotation;
        }

        /// <summary>
        /// Destroys the ship's object at the end of the frame.
        /// </summary>
        public void destroy()
        {
            Object.Destroy(createdGameObject);
        }

        /// <summary>
        /// Drops the ship's record: the stock no longer stands for a ship.
        /// </summary>
        public void erase()
        {
            shipPresetData = null;
        }
    }
}
