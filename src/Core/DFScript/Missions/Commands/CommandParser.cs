using System.Globalization;
using JALNERO.Core.DFScript.Missions.Items;
using UnityEngine;
using static JALNERO.Data.DFScript.DFScriptController;

namespace JALNERO.Core.DFScript.Missions.Commands
{
    /// <summary>
    /// Carries out a mission's commands. Only SpawnItemGroupAtPosition acts in the editors' map:
    /// the other commands change nothing there.
    /// </summary>
    public class CommandParser
    {
        public Mission mission;

        public CommandParser(Mission mission)
        {
            this.mission = mission;
        }

        /// <summary>
        /// The editor passes useDelay false: the command runs at once. The map has no clock, so a
        /// delay is never waited for. A spawn takes the group as the mission data lists it now,
        /// since the editor may have added or changed it since the mission was made.
        /// </summary>
        public void parse(CommandData command, bool useDelay)
        {
            if (command.command == "SpawnItemGroupAtPosition")
            {
                string refName = command.parameterData.getValue("itemGroup");
                if (!mission.missionItemGroups.ContainsKey(refName))
                {
                    mission.addMissionItemGroup(mission.missionData.itemGroups.Find(g => g.refName == refName));
                }
                MissionItemGroup missionItemGroup = mission.missionItemGroups[refName];
                missionItemGroup.updatePresetsToIncludeDefaults();
                missionItemGroup.spawn(paramToVector3(command.parameterData.getValue("position")), Quaternion.Euler(paramToVector3(command.parameterData.getValue("rotation"))));
            }
        }

        /// <summary>
        /// Reads "x,y,z" with invariant numbers, as the editors write it; no value is zero.
        /// </summary>
        public static Vector3 paramToVector3(string param)
        {
            if (string.IsNullOrEmpty(param))
            {
                return Vector3.zero;
            }
            string[] parts = param.Split(',');
            CultureInfo ic = CultureInfo.InvariantCulture;
            return new Vector3(float.Parse(parts[0], ic), float.Parse(parts[1], ic), float.Parse(parts[2], ic));
        }
    }
}
