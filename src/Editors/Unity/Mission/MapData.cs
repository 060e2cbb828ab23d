/*
 * Edit-mode component that holds the star system, mission and campaign being edited, and mirrors
 * each of them into the scene's MissionDataHolder as a string key. The three data setters look up
 * the holder lazily with FindObjectOfType and cache it. Each setter stores the value's refName, or
 * campaignId for a campaign, or an empty string when set to null. The mission and location
 * properties only store their values and never touch the holder.
 */
using JALNERO.Core;
using JALNERO.Core.DFScript;
using JALNERO.Core.DFScript.Missions;
using JALNERO.Core.DFScript.Missions.Commands;
using JALNERO.Core.DFScript.Missions.Items;
using JALNERO.Core.Events.Args;
using JALNERO.Core.GameState;
using JALNERO.Core.GameState.Stock;
using JALNERO.Core.GBInput;
using JALNERO.Core.Starmap;
using JALNERO.Core.Tactical;
using JALNERO.Data;
using static JALNERO.Data.DFScript.DFScriptController;
using static JALNERO.Data.StarmapData;
using JALNERO.Editors.Events;
using JALNERO.Editors.UI;
using JALNERO.Editors.UI.Mission;
using JALNERO.Editors.UI.ThreeD.Axis;
using JALNERO.Export.UnitPrefab;
using JALNERO.UI;
using System.Collections.Generic;
using UnityEngine;

namespace JALNERO.Editors.Unity.Mission
{
	/// <summary>
	/// Unity callbacks of this component also run outside play mode.
	/// </summary>
	[ExecuteInEditMode]
	public class MapData : MonoBehaviour
	{
		private StarSystemData _starSystemData;
		private MissionData _missionData;
		private CampaignData _campaignData;
		private JALNERO.Core.DFScript.Missions.Mission _mission;
		private JALNERO.Core.Starmap.StarSystem _location;
		public State state;


		public List<GameObject> spawnedWormholes;
		public GameObject mapHub;
		public List<GameObject> spawnedMapObjects;


		private MissionDataHolder missionDataHolder;

		/// <summary>
		/// The scene search is repeated on each call until a holder is found. When none exists, it
		/// logs an error and returns null.
		/// </summary>
		private MissionDataHolder getMissionDataHolder()
		{
			if (missionDataHolder == null)
			{
				missionDataHolder = FindObjectOfType<MissionDataHolder>();
				if (missionDataHolder == null)
				{
					Debug.LogError("MissionDataHolder component not found. Please add one to the scene.");
				}
			}
			return missionDataHolder;
		}

		public StarSystemData starSystemData
		{
			get { return _starSystemData; }
			set
			{
				// The backing field is set before the holder is updated, so the getter reflects
				// the new value either way.
				_starSystemData = value;

				if (value != null) getMissionDataHolder().starSystemData = value.refName;
				else getMissionDataHolder().starSystemData = "";
			}
		}
		public MissionData missionData
		{
			get { return _missionData; }
			set
			{
				_missionData = value;

				if (value != null) getMissionDataHolder().missionData = value.refName;
				else getMissionDataHolder().missionData = "";
			}
		}
		public CampaignData campaignData
		{
			get { return _campaignData; }
			set
			{
				_campaignData = value;

				// Campaigns are keyed by campaignId, not by refName like the other two.
				if (value != null) getMissionDataHolder().campaignData = value.campaignId;
				else getMissionDataHolder().campaignData = "";
			}
		}

		public JALNERO.Core.DFScript.Missions.Mission mission
		{
			get { return _mission; }
			set
			{
				_mission = value;
			}
		}
		public JALNERO.Core.Starmap.StarSystem location
		{
			get { return _location; }
			set
			{
				_location = value;
			}
		}
	}
}
