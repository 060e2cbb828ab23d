namespace JALNERO.Data
{
    /// <summary>
    /// A ship hull named by prefab name.
    /// </summary>
    public class ShipDataReference
    {
        public string shipDataPrefabName = "";
    }
}
