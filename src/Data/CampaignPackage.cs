using System.Collections.Generic;
using System.IO;
using Defective.JSON;
using UnityEngine;

namespace JALNERO.Data
{
    /// <summary>
    /// A campaign package folder, laid out as:
    ///   campaign.json   {"CampaignData":[{...}]}
    ///   factions.json   {"FactionData":[{...}]}
    ///   starmap.json    {"StarmapData":[{...}]}
    ///   missions/       one {"MissionData":[{...}]} file per mission
    ///   techtrees/      tech tree files, {"TechTreeData":[{...}]}
    ///   assets/         optional; the sprites, sounds and cutscenes read through assetBundle
    /// </summary>
    public class CampaignPackage
    {
        public string campaignDataPath;
        public string starmapDataPath;
        public string missionPath;
        public string techTreePath;
        public CampaignData campaignData;
        public FactionData factionData;
        public StarmapData starmapData;
        /// <summary>The package's missions by refName.</summary>
        public Dictionary<string, MissionData> missionData = new Dictionary<string, MissionData>();
        public AssetBundle assetBundle;

        /// <summary>
        /// Loads the package in folder; throws FileNotFoundException if folder is not a package.
        /// </summary>
        public CampaignPackage(string folder)
        {
            campaignDataPath = Path.Combine(folder, "campaign.json");
            starmapDataPath = Path.Combine(folder, "starmap.json");
            missionPath = Path.Combine(folder, "missions");
            techTreePath = Path.Combine(folder, "techtrees");
            if (!File.Exists(campaignDataPath))
            {
                throw new FileNotFoundException(folder + " is not a campaign package: it has no campaign.json", campaignDataPath);
            }

            campaignData = loadFirst<CampaignData>(campaignDataPath);
            campaignData.setCampaignPackage(this);
            factionData = loadFirst<FactionData>(Path.Combine(folder, "factions.json"));
            starmapData = loadFirst<StarmapData>(starmapDataPath);
            refreshMissions();

            assetBundle = AssetBundle.LoadFromFile(Path.Combine(folder, "assets"));
        }

        /// <summary>
        /// Rereads every mission file in missionPath; an unreadable file is reported and left out.
        /// </summary>
        public void refreshMissions()
        {
            missionData.Clear();
            foreach (string file in Directory.GetFiles(missionPath, "*." + GameData.extension))
            {
                try
                {
                    foreach (JSONObject json in GameData.load<MissionData>(new FileInfo(file)))
                    {
                        MissionData mission = new MissionData();
                        mission.parse(json);
                        mission.setCampaignPackage(this);
                        missionData[mission.refName] = mission;
                    }
                }
                catch (System.Exception e)
                {
                    Debug.LogError("Cannot load " + file + ": " + e.Message);
                }
            }
        }

        /// <summary>The mission with this refName, or null.</summary>
        public MissionData findMission(string refName)
        {
            MissionData mission;
            missionData.TryGetValue(refName ?? "", out mission);
            return mission;
        }

        private static T loadFirst<T>(string file) where T : GameData, new()
        {
            List<JSONObject> entries = GameData.load<T>(new FileInfo(file));
            if (entries.Count == 0)
            {
                throw new InvalidDataException(file + " holds no " + typeof(T).Name);
            }
            T data = new T();
            data.parse(entries[0]);
            return data;
        }
    }
}
