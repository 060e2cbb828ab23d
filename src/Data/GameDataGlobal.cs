using System.Collections.Generic;

namespace JALNERO.Data
{
    /// <summary>
    /// Game data shipped with the game and known by prefab name; each subclass keeps its entries
    /// in a static list keyed by prefab name, filled by SystemService.boot.
    /// </summary>
    public class GameDataGlobal : GameData
    {
        public string prefabName = "";

        /// <summary>
        /// The entry of T's list with this prefab name, or null.
        /// </summary>
        public static T find<T>(string prefabName) where T : GameDataGlobal
        {
            Dictionary<string, T> list = (Dictionary<string, T>)typeof(T).GetField("list").GetValue(null);
            T found;
            list.TryGetValue(prefabName ?? "", out found);
            return found;
        }
    }
}
