// Stand-in for the game's match supervisor: it starts no match, it records and logs each request.
using System.Collections.Generic;
using System.IO;
using Defective.JSON;
using JALNERO.Core.GameState;
using JALNERO.Data;
using UnityEngine;
using static JALNERO.Data.DFScript.DFScriptController;

namespace JALNERO.Core.Supervisor
{
    public class SupervisorService : Service<SupervisorService>
    {
        public enum GameMode
        {
            Campaign,
            Tactical
        }

        /// <summary>
        /// The mission file the mission editor reopens when it starts again after a test run; "" = none.
        /// </summary>
        public static string recoverToMission = "";

        /// <summary>One request to start a match, as it was made.</summary>
        public class MatchRequest
        {
            public GameMode gameMode;
            public GameType gameType;
            public State state;
            public bool runningFromEditor;
            public MissionData missionData;
            public CampaignData campaignData;
        }

        public List<MatchRequest> requests = new List<MatchRequest>();

        public void matchInit(GameType gameType)
        {
            requests.Add(new MatchRequest { gameMode = GameMode.Tactical, gameType = gameType });
            Debug.Log("SupervisorService: match requested, " + gameType);
        }

        /// <summary>
        /// A run started from the editor sets recoverToMission to the file of the mission its last
        /// SpawnMission command names.
        /// </summary>
        public void jumpMatchInit(GameMode gameMode, GameType gameType, State state, bool runningFromEditor, MissionData missionData, CampaignData campaignData)
        {
            requests.Add(new MatchRequest
            {
                gameMode = gameMode,
                gameType = gameType,
                state = state,
                runningFromEditor = runningFromEditor,
                missionData = missionData,
                campaignData = campaignData
            });
            Debug.Log("SupervisorService: " + gameMode + " " + gameType + " match requested for campaign " + campaignData.campaignId);

            if (runningFromEditor)
            {
                recoverToMission = findMissionFile(campaignData);
            }
        }

        private static string findMissionFile(CampaignData campaignData)
        {
            CommandData spawnMission = campaignData.commands.FindLast(c => c.command == "SpawnMission");
            string refName = spawnMission.parameterData.getValue("mission");
            foreach (string file in Directory.GetFiles(campaignData.getCampaignPackage().missionPath, "*." + GameData.extension))
            {
                foreach (JSONObject json in GameData.load<MissionData>(new FileInfo(file)))
                {
                    MissionData mission = new MissionData();
                    mission.parse(json);
                    if (mission.refName == refName)
                    {
                        return file;
                    }
                }
            }
            return "";
        }
    }
}
