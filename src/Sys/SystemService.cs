using System.Collections.Generic;
using System.IO;
using Defective.JSON;
using JALNERO.Data;
using JALNERO.Data.Pages.Space;
using UnityEngine;

namespace JALNERO.Sys
{
    /// <summary>
    /// Loads the game data shipped in StreamingAssets/GameData into the static lists, once.
    /// Files: ships.json, turrets.json, modules.json, spaces.json, locationeffects.json, each
    /// {"TypeName":[{...}]}. Ships, turrets and modules are also the techs of
    /// GameData.globalTechList.
    /// </summary>
    public class SystemService : Service<SystemService>
    {
        private bool booted;

        public void boot()
        {
            if (booted)
            {
                return;
            }
            string folder = Path.Combine(Application.streamingAssetsPath, "GameData");
            load(Path.Combine(folder, "ships.json"), ShipData.list);
            load(Path.Combine(folder, "turrets.json"), TurretData.list);
            load(Path.Combine(folder, "modules.json"), ModuleData.list);
            load(Path.Combine(folder, "spaces.json"), SpaceData.list);
            load(Path.Combine(folder, "locationeffects.json"), LocationEffect.list);
            booted = true;
        }

        private static void load<T>(string file, Dictionary<string, T> list) where T : GameDataGlobal, new()
        {
            foreach (JSONObject json in GameData.load<T>(new FileInfo(file)))
            {
                T item = new T();
                item.parse(json);
                list[item.prefabName] = item;
                if (item is IGameDataTechUnlock tech)
                {
                    GameData.globalTechList[item.prefabName] = tech;
                }
            }
        }
    }
}
