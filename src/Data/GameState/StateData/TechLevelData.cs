namespace JALNERO.Data.GameState.StateData
{
    /// <summary>
    /// A tech by prefab name and the level it is held at.
    /// </summary>
    public class TechLevelData
    {
        public string techPrefabName = "";
        public int level;
    }
}
