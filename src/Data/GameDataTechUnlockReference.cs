namespace JALNERO.Data
{
    /// <summary>
    /// A tech named by prefab name, a key of GameData.globalTechList.
    /// </summary>
    public class GameDataTechUnlockReference
    {
        public string gameDataPrefabName = "";
    }
}
