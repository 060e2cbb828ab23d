/*
 * Holds a campaign's script together with the settings the campaign starts with: money, fleet,
 * tech, start place, threat and whether random missions, enemies and loot appear. It points the
 * base script's lookups at the campaign namespaces, so its command and condition classes are found
 * there. It also remembers whether the run was started from an editor.
 */
using System.Collections.Generic;
using JALNERO.Core;
using JALNERO.Data.DFScript;
using JALNERO.Data.GameState.StateData;

namespace JALNERO.Data
{
    /// <summary>
    /// The campaign script with its start settings.
    /// </summary>
    public class CampaignData : DFScriptController
    {
        public string campaignId = "";
        public string campaignDescription = "";
        public string campaignAuthorName = "";
        public string campaignAuthorEmail = "";
        public bool hideInBuilds = false;

        public int playerStartingValue = 0;
        public List<ShipPresetData> startingFleet = new List<ShipPresetData>();
        public List<TechFactionData> startingTech = new List<TechFactionData>();
        public GameOptions.StartLocation startLocation = GameOptions.StartLocation.StartLocation_Map;
        public string startLocationSystem = "";
        /// <summary>refName of the system the fleet arrives from; "" is none.</summary>
        public string startingFleetArrivedFrom = "";
        public bool startInTacticalMode = false;

        public bool threatMeter = false;
        public bool threatMeterHidden = false;
        public int maxThreat = 0;
        public bool populateRandomMissions = true;
        public bool populateEnemies = true;
        public bool lootDropHulls = true;
        public bool lootDropTurrets = true;
        public bool lootDropModules = true;
        public bool lootDropResources = true;

        /// <summary>
        /// Private, so GameData's reflection, which only takes public fields, never writes it to
        /// JSON or reads it back; it lasts only for this loaded instance.
        /// </summary>
        private bool runningFromEditor = false;

        public override string getCommandPoolNamespace()
        {
            // The base class appends the class name and the DFCore assembly, e.g. command Foo
            // becomes JALNERO.Core.DFScript.Campaigns.Commands.Foo, DFCore.
            return "JALNERO.Core.DFScript.Campaigns.Commands";
        }

        protected override string getConditionNamespace()
        {
            return "JALNERO.Core.DFScript.Campaigns.Conditions";
        }

        /// <summary>The campaign start happens only once, so its condition must start active.</summary>
        public override bool isConditionAlwaysActiveAtStart(string conditionType)
        {
            // conditionType omits the Condition suffix, so this matches the class
            // CampaignStartCondition.
            return conditionType == "CampaignStart";
        }

        /// <summary>A run started from an editor returns to it.</summary>
        public void setRunningFromEditor(bool runningFromEditor)
        {
            this.runningFromEditor = runningFromEditor;
        }

        public bool isRunningFromEditor()
        {
            return runningFromEditor;
        }
    }
}
