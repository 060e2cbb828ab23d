namespace JALNERO.Data
{
    /// <summary>
    /// Game data that can be unlocked as a blueprint reward and through tech.
    /// </summary>
    public class GameDataLootable : GameDataGlobal, IGameDataTechUnlock
    {
        public bool canBeUnlocked = true;
        public bool visibleOnTechTree = true;

        public bool getVisibleOnTechTree()
        {
            return visibleOnTechTree;
        }

        public string getDisplayName()
        {
            return displayName;
        }
    }
}
