using System;
using System.Collections.Generic;
using JALNERO.Core.Attributes;
using JALNERO.Core.Common.DropAwards;
using JALNERO.Data.DFEditor;
using JALNERO.Data.DFScript;
using JALNERO.Data.GameState.StateData;
using UnityEngine;

namespace JALNERO.Data
{
    /// <summary>
    /// A mission script with its details, rewards, timers and test-run settings. A new mission
    /// gets a unique refName.
    /// </summary>
    public class MissionData : DFScriptController
    {
        /// <summary>What the mission's ships do with the ships already in its star system.</summary>
        public enum PopulateMode
        {
            AddToStarSystemItems,
            ReplaceStarSystemItems,
            ReplaceStarSystemItemsExceptForStatic
        }

        public string description = "";
        public string teaser = "";
        public string authorName = "";
        public string authorEmail = "";
        public bool showMissionReport = false;
        public string missionCompleteTextHeadline = "";
        public string missionCompleteTextDescription = "";
        public int threatReduction = 0;
        /// <summary>refName of the star system; "" is none.</summary>
        public string starSystem = "";
        public bool wormholeExitAvailable = false;
        public bool allowExcessShips = false;
        public PopulateMode populateMode = PopulateMode.AddToStarSystemItems;

        public bool generateShipsActive = false;
        public bool generateShipsOnlyIfVisible = false;
        public int generateShipsFleetFactionId = 0;
        public int generateShipsTurns = 0;
        public int generateShipsTurnsRandomise = 0;
        public float generateShipsScale = 1f;
        public ItemGroupData generateShipsFleet = new ItemGroupData();

        public bool showMissionStartCaption = false;
        public bool showMissionNameCaption = false;
        public bool showMissionDescriptionCaption = false;

        public bool useStartCameraPosition = false;
        public Vector3 startCameraPosition;
        /// <summary>Euler angles.</summary>
        public Vector3 startCameraRotation;
        public float startCameraDistance = 0;

        public List<ItemGroupData> itemGroupsInPreview = new List<ItemGroupData>();
        public int itemGroupsFactionInPreview = 0;
        public TechFactionData techInPreview = new TechFactionData { levelData = new List<TechLevelData>() };

        public LaunchOverridesData testOverrides = new LaunchOverridesData();
        public List<MissionTimerData> missionTimers = new List<MissionTimerData>();
        public List<MissionRewardData> rewards = new List<MissionRewardData>();

        public MissionData()
        {
            refName = Guid.NewGuid().ToString("N");
        }

        public override string getCommandPoolNamespace()
        {
            return "JALNERO.Core.DFScript.Missions.Commands";
        }

        protected override string getConditionNamespace()
        {
            return "JALNERO.Core.DFScript.Missions.Conditions";
        }

        public override bool isConditionAlwaysActiveAtStart(string conditionType)
        {
            return false;
        }

        /// <summary>A timer of duration seconds whose onComplete event runs commands.</summary>
        public class MissionTimerData : DFScriptItemBase
        {
            [ExposeInEditor]
            public float duration = 0;
            [EditorEventList]
            public List<Output> onComplete = new List<Output>();
        }

        /// <summary>
        /// A reward: rewardPrefabName names a blueprint, value is an amount, shipPresetData a ship;
        /// objectiveLink is the refName of the objective that gives it ("" is the mission).
        /// </summary>
        public class MissionRewardData : GameData
        {
            public AwardFactory.AwardType rewardType;
            public string rewardPrefabName = "";
            public int value = 0;
            public bool showRewardBefore = false;
            public string objectiveLink = "";
            public ShipPresetData shipPresetData = new ShipPresetData();
        }
    }
}
