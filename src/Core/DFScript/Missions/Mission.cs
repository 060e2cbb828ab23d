/*
 * Builds a running mission from its data. Each item group of the script is wrapped in a
 * MissionItemGroup, whose constructor reads the group's ships at once, and stored under the
 * group's refName. The command scheduler is made last, after the map is filled.
 */
using System.Collections.Generic;
using JALNERO.Core.DFScript.Missions.Items;
using JALNERO.Core.GameState;
using JALNERO.Core.Starmap;
using JALNERO.Data;

namespace JALNERO.Core.DFScript.Missions
{
    /// <summary>
    /// A mission running in a star system: its item groups by refName and the scheduler that
    /// runs its commands.
    /// </summary>
    public class Mission
    {
        public MissionData missionData;
        public StarSystem starSystem;
        public State state;
        public Dictionary<string, MissionItemGroup> missionItemGroups = new Dictionary<string, MissionItemGroup>();
        public CommandScheduler commandScheduler;

        public Mission(MissionData missionData, StarSystem starSystem, State state)
        {
            this.missionData = missionData;
            this.starSystem = starSystem;
            this.state = state;
            foreach (ItemGroupData itemGroupData in missionData.itemGroups)
            {
                addMissionItemGroup(itemGroupData);
            }
            commandScheduler = new CommandScheduler(this);
        }

        public void addMissionItemGroup(ItemGroupData itemGroupData)
        {
            // Dictionary.Add throws ArgumentException when two groups share a refName, so a
            // duplicate in missionData.itemGroups stops the constructor, and a null refName throws
            // ArgumentNullException.
            missionItemGroups.Add(itemGroupData.refName, new MissionItemGroup(itemGroupData));
        }
    }
}
