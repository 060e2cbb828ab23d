using System.Collections.Generic;
using JALNERO.Data;
using JALNERO.Data.DFScript;

namespace JALNERO.Editors.UI.Starmap
{
    /// <summary>
    /// Finds whether a campaign package names a star system anywhere a deletion would break.
    /// </summary>
    public class StarmapCheck
    {
        /// <summary>
        /// True if the campaign starts or arrives there, a mission is set there, or a campaign or
        /// mission command has it as a parameter value.
        /// </summary>
        public bool StarSystemIsReferenced(string refName, CampaignPackage campaignPackage)
        {
            CampaignData campaignData = campaignPackage.campaignData;
            if (campaignData.startLocationSystem == refName || campaignData.startingFleetArrivedFrom == refName || this.commandsReference(campaignData, refName))
            {
                return true;
            }
            foreach (MissionData missionData in campaignPackage.missionData.Values)
            {
                if (missionData.starSystem == refName || this.commandsReference(missionData, refName))
                {
                    return true;
                }
            }
            return false;
        }

        bool commandsReference(DFScriptController scriptController, string refName)
        {
            return scriptController.getAllCommands().Exists(c => c.parameterData.parameters.Exists(p => p.value == refName));
        }
    }
}
