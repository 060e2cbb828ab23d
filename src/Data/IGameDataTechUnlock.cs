namespace JALNERO.Data
{
    /// <summary>
    /// Game data that a faction unlocks through tech. Implementers are GameDataGlobal.
    /// </summary>
    public interface IGameDataTechUnlock
    {
        bool getVisibleOnTechTree();
        string getDisplayName();
    }
}
