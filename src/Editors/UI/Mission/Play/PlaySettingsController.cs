/*
 * Modal panel for the test-launch overrides of the mission being edited: the start system, the
 * neighbouring system the fleet arrived from, player resources, the starting fleet, starting tech
 * and per-neighbour system overrides. init builds both dropdowns as parallel lists of option text
 * and StarSystemData, then fills the form from missionData.testOverrides. Each change handler
 * writes one override back, marks the file dirty and rechecks whether launching is allowed. The
 * fleet and tech editors are opened by hiding this panel and reactivate it through the requester
 * callbacks, and a starmap click selects the start system through selectStarSystem.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

using JALNERO.Editors.UI.Tech;
using JALNERO.Editors.Events;
using JALNERO.Core.Starmap;
using JALNERO.UI.Common.Starmap;
using JALNERO.UI;
using JALNERO.UI.Animation;
using JALNERO.Core;
using JALNERO.Data;
using JALNERO.Data.DFScript;
using JALNERO.Data.DFEditor;
using JALNERO.Editors;
using JALNERO.Editors.UI.Files;
using JALNERO.Editors.UI.Fleet;


using static JALNERO.Data.StarmapData;


using JALNERO.Data.GameState.StateData;

using JALNERO.UI.CampaignManager.Starmap;
using JALNERO.UI.Common.Hubs;

namespace JALNERO.Editors.UI.Mission.Play {
	public class PlaySettingsController : MonoBehaviour, IModalView, ITechRequester, IHubDataDisplayer, IFleetRequester {
		public MissionDataEditorController missionDataEditorController;

		// external dependancies
		public FleetEditorController fleetEditorController;
		public TechEditorController techEditorController;

		/// <summary>
		/// Copy of the starmap's system list, taken in init.
		/// </summary>
		public List<StarSystemData> starSystems;

		// data
		public CampaignPackage campaignPackage;

		public StarmapUI starmapUI;


		public FileManagerController fileManagerController;



		[Header("Form elements")]
		// location settings
		public LocationSettingsController locationSettingsControllerTemplate;
		public Dropdown locationDropdownField;
		/// <summary>
		/// Parallel to locationDropdownField options: entry i is the system for option i, or null
		/// for the placeholder and separator rows.
		/// </summary>
		public List<StarSystemData> locationDropdownIndexes;

		/// <summary>
		/// Rows currently shown for the start system's neighbours; updateLocationSettingsList
		/// rebuilds them from scratch.
		/// </summary>
		public List<LocationSettingsController> locationSettingsItems = new List<LocationSettingsController>();

		// arrivedVia
		public Dropdown arriveViaDropdownField;
		/// <summary>
		/// Parallel to arriveViaDropdownField options, with null at index 0 for the placeholder.
		/// </summary>
		public List<StarSystemData> arriveViaDropdownIndexes;

		// player resources
		public InputField playerResourcesField;

		// player starting fleet;
		public TextPrinter playerStartingFleetField;

		public Button applyAndLaunchButton;

		/// <summary>
		/// The interactable flag is written only when the validity result differs from it.
		/// </summary>
		private void updateLaunchButton() {
			if (missionDataEditorController.missionData.testOverrides.isValid(missionDataEditorController.missionEditorManager.editorLauncherManager.campaignPackage.starmapData) != applyAndLaunchButton.interactable) {
				applyAndLaunchButton.interactable = missionDataEditorController.missionData.testOverrides.isValid(missionDataEditorController.missionEditorManager.editorLauncherManager.campaignPackage.starmapData);
			}
		}

		public void applyButtonHandler() {
			this.gameObject.SetActive(false);
		}

		/// <summary>
		/// Deactivating first runs OnDisable, so onPlaySettingsClose is called before the mission
		/// launches.
		/// </summary>
		public void applyAndPlayButtonHandler() {
			this.gameObject.SetActive(false);
			fileManagerController.launchMission();
		}


		public void init() {
			locationSettingsControllerTemplate.gameObject.SetActive(false); // prefab


			arriveViaDropdownIndexes = new List<StarSystemData>();
			locationDropdownIndexes = new List<StarSystemData>();

			campaignPackage = missionDataEditorController.missionEditorManager.editorLauncherManager.campaignPackage;

			starSystems = new List<StarSystemData>(campaignPackage.starmapData.starSystems);


			List<DFScriptController.CommandData> commands = campaignPackage.campaignData.getAllCommands();

			List<string> locationOptions = new List<string>();

			locationDropdownIndexes.Clear();

			locationDropdownIndexes.Add(null);
			locationOptions.Add("Please select");


			// First group: systems that some SpawnMission command places this mission in, prefixed
			// "S: ".
			for (int i = 0; i < starSystems.Count; i++) {
				for (int j = 0; j < commands.Count; j++) {
					if (commands[j].command == "SpawnMission" && commands[j].parameterData.getValue("starSystem") == starSystems[i].refName && commands[j].parameterData.getValue("mission") == missionDataEditorController.missionData.refName) {
						locationDropdownIndexes.Add(starSystems[i]);
						locationOptions.Add("S: " + starSystems[i].displayName);
					}
				}
			}

			if (locationDropdownIndexes.Count > 0) {
				// A blank, null-backed separator row follows that group; choosing it clears the
				// start system just as the placeholder does.
				locationDropdownIndexes.Add(null);
				locationOptions.Add(" ");
			}

			// Second group: every other system visible on the starmap, in starmap order.
			for (int i = 0; i < starSystems.Count; i++) {
				if (!locationDropdownIndexes.Contains(starSystems[i]) && starSystems[i].isVisibleOnStarmap) {
					locationDropdownIndexes.Add(starSystems[i]);
					locationOptions.Add(starSystems[i].displayName);
				}
			}

			locationDropdownField.ClearOptions();
			locationDropdownField.AddOptions(locationOptions);

			// The starmap runs in play mode over the editor's state, with visibility as seen by
			// the local player's faction.
			starmapUI.init(missionDataEditorController.missionEditorManager.state, StarmapUI.Mode.Play);
			starmapUI.updateVisiblityUI(missionDataEditorController.missionEditorManager.state.factionStates.localPlayerFaction);
			
			// The arrive-via options must exist before populateFormFields, because
			// populateFormFieldArriveVia looks the saved system up in arriveViaDropdownIndexes.
			updateArriveViaOptions();

			populateFormFields();

			updateLaunchButton();
		}

		private void OnDisable() {
			// Also runs when the panel hides itself to open the fleet or tech editor, not only on
			// apply.
			fileManagerController.onPlaySettingsClose();
		}

		public void locationChangeHandler() {

			// Index 0 and the separator map to null, which clears the start system; only a real
			// system refreshes the map editor and is highlighted.
			if (locationDropdownIndexes[locationDropdownField.value] != null) {
				missionDataEditorController.missionData.testOverrides.startLocationSystem = locationDropdownIndexes[locationDropdownField.value].refName;
				missionDataEditorController.missionEditorManager.refreshMapEditor();
			} else {
				missionDataEditorController.missionData.testOverrides.startLocationSystem = "";
			}

			// The arrive-via choices are the new start system's links, so they are rebuilt. If the
			// saved arrival system is not among them, the dropdown falls back to index 0 while the
			// stored value stays.
			updateArriveViaOptions();
			populateFormFieldArriveVia();
			updateLocationSettingsList();

			if (locationDropdownIndexes[locationDropdownField.value] != null) {
				starmapUI.highlightStarSystem(starmapUI.starMapObject.findByRefName(locationDropdownIndexes[locationDropdownField.value].refName));
			}

			updateLaunchButton();
			missionDataEditorController.missionEditorManager.setFileDirty(true);
		}

		public void arriveViaChangeHandler() {
			if (arriveViaDropdownIndexes[arriveViaDropdownField.value] != null) {
				missionDataEditorController.missionData.testOverrides.startingFleetArrivedFrom = arriveViaDropdownIndexes[arriveViaDropdownField.value].refName;
			} else {
				missionDataEditorController.missionData.testOverrides.startingFleetArrivedFrom = "";
			}

			updateLaunchButton();
			missionDataEditorController.missionEditorManager.setFileDirty(true);
		}

		public void resourcesChangeHandler() {

			int newResources = 0;
			// Text that is not an integer leaves the stored resources unchanged, but the file is
			// still marked dirty.
			if (int.TryParse(playerResourcesField.text, out newResources)) {
				missionDataEditorController.missionData.testOverrides.playerResources = newResources;
			}

			updateLaunchButton();
			missionDataEditorController.missionEditorManager.setFileDirty(true);
		}

		private void populateFormFields() {
			StarSystemData startSystem = campaignPackage.starmapData.findStarSystem(missionDataEditorController.missionData.testOverrides.startLocationSystem);

			// SetValueWithoutNotify sets the index without raising onValueChanged. If the saved
			// system is not listed, the placeholder at 0 remains; with duplicate entries the last
			// match wins.
			locationDropdownField.SetValueWithoutNotify(0);

			for (int i = 0; i < locationDropdownIndexes.Count; i++) {
				if (locationDropdownIndexes[i] != null && locationDropdownIndexes[i].refName == missionDataEditorController.missionData.testOverrides.startLocationSystem) {
					locationDropdownField.SetValueWithoutNotify(i);
				}
			}


			populateFormFieldArriveVia();

			playerResourcesField.text = missionDataEditorController.missionData.testOverrides.playerResources.ToString();

			if (startSystem != null) {
				starmapUI.highlightStarSystem(starmapUI.starMapObject.findByRefName(startSystem.refName));
			}

			int number = 0;
			// Sums ship counts across fleet entries; for example, entries of 3 and 2 give "Edit...
			// (5 ships)".
			for (int i = 0; i < missionDataEditorController.missionData.testOverrides.playerStartingFleet.items.Count; i++ ) {
				number += missionDataEditorController.missionData.testOverrides.playerStartingFleet.items[i].count;
			}

			playerStartingFleetField.text = "Edit... (" + number + " ships)";

			this.updateLocationSettingsList();
		}

		public void populateFormFieldArriveVia() {

			arriveViaDropdownField.SetValueWithoutNotify(0);

			for (int i = 0; i < arriveViaDropdownIndexes.Count; i++) {
				if (arriveViaDropdownIndexes[i] != null && arriveViaDropdownIndexes[i].refName == missionDataEditorController.missionData.testOverrides.startingFleetArrivedFrom) {
					arriveViaDropdownField.SetValueWithoutNotify(i);
				}
			}
		}

		public void updateArriveViaOptions() {
			List<string> arriveViaOptions = new List<string>();


			arriveViaDropdownIndexes.Clear();


			arriveViaDropdownIndexes.Add(null);
			arriveViaOptions.Add("Please select");


			// Only links that resolve to a known system become options; an empty or unknown start
			// system leaves just the placeholder.
			StarSystemData startSystem = campaignPackage.starmapData.findStarSystem(missionDataEditorController.missionData.testOverrides.startLocationSystem);

			StarSystemData itemToAdd;

			if (startSystem != null) {
				for (int i = 0; i < startSystem.links.Count; i++) {
					itemToAdd = campaignPackage.starmapData.findStarSystem(startSystem.links[i]);
					if (itemToAdd != null) {
						arriveViaDropdownIndexes.Add(itemToAdd);
						arriveViaOptions.Add(itemToAdd.displayName);
					}
				}
			}

			arriveViaDropdownField.ClearOptions();
			arriveViaDropdownField.AddOptions(arriveViaOptions);
		}

		public void updateLocationSettingsList() {
			StarSystemData startSystem = campaignPackage.starmapData.findStarSystem(missionDataEditorController.missionData.testOverrides.startLocationSystem);


			Debug.Log(missionDataEditorController.missionData.testOverrides.startLocationSystem);
			Debug.Log(locationSettingsItems.Count);
			for (int i = 0; i < locationSettingsItems.Count; i++) {
				// Destroy is deferred until after the current update, but the list is cleared at
				// once so the rebuild starts empty.
				GameObject.Destroy(locationSettingsItems[i].gameObject);
			}
			locationSettingsItems.Clear();
			Debug.Log(locationSettingsItems.Count);

			if (startSystem != null) {
				List<StarSystemData> systems = new List<StarSystemData>();


				StarSystemData linkSystem;
				// One row per neighbour of the start system that resolves; unknown link names are
				// skipped.
				for (int i = 0; i < startSystem.links.Count; i++) {
					linkSystem = campaignPackage.starmapData.findStarSystem(startSystem.links[i]);

					if (linkSystem != null) {
						systems.Add(linkSystem);
					}
				}


				// find/create overrides data
				LaunchOverridesData.StarSystemOverrideData overridesData = null;
				for (int i = 0; i < systems.Count; i++) {
					overridesData = null;
					// Looks up an existing override by system refName; with duplicates the last
					// one wins.
					for (int j = 0; j < missionDataEditorController.missionData.testOverrides.starSystemOverrides.Count; j++) {
						if (missionDataEditorController.missionData.testOverrides.starSystemOverrides[j].starSystem == systems[i].refName) {
							overridesData = missionDataEditorController.missionData.testOverrides.starSystemOverrides[j];
						}
					}
					// A missing override is created, owned by the local player's faction, and
					// appended to testOverrides, so showing the list adds entries to the mission
					// data.
					if (overridesData == null) {
						overridesData = new LaunchOverridesData.StarSystemOverrideData();
						overridesData.starSystem = systems[i].refName;
						overridesData.populateItemsOwnerId = missionDataEditorController.missionEditorManager.state.factionStates.localPlayerFaction.factionId;
						missionDataEditorController.missionData.testOverrides.starSystemOverrides.Add(overridesData);
					}


					// Each row is created from the template object and bound to its system and
					// that system's override.
					LocationSettingsController item = UIController.createFromTemplate<LocationSettingsController>(locationSettingsControllerTemplate.gameObject, true, true);
					item.init(systems[i], overridesData);

					locationSettingsItems.Add(item);
				}
			}
			Debug.Log(locationSettingsItems.Count);
		}



		// Modal requirements
		public GameObject getModalGameObject() {
			return this.gameObject;
		}

		public void playerFleetEditorButtonClickHandler() {
			// The panel hides while the fleet editor is open; recieveFleetData reactivates it.
			this.gameObject.SetActive(false);
			fleetEditorController.init(
				"Edit player fleet", 
				this,
				missionDataEditorController.missionData.testOverrides.playerStartingFleet,
				true,
				false,
				false,
				true,
				false,
				false
			);
		}

		// IFleetRequester
		public void recieveFleetData(ItemGroupData ships) {
            this.gameObject.SetActive(true);
            // The new items list is a fresh List holding the same ItemData entries as the editor's
            // result.
            missionDataEditorController.missionData.testOverrides.playerStartingFleet.items = new List<ItemGroupData.ItemData>(ships.items);
            // The fleet label and the launch button follow the new fleet.
            populateFormFields();
            updateLaunchButton();
            missionDataEditorController.missionEditorManager.setFileDirty(true);
        }

        public void techEditorButtonClickHandler() {
			// Same hand-off as the fleet editor: recieveTechData reactivates the panel.
			this.gameObject.SetActive(false);
			techEditorController.init(
				this,
				missionDataEditorController.missionData.testOverrides.startingTech,
				missionDataEditorController.missionEditorManager.state,
				"Set starting tech",
				true,
				false,
				false
			);
		}

		public void recieveTechData(List<TechFactionData> techFactionData) {
			this.gameObject.SetActive(true);
			// Stores the returned list itself rather than a copy.
			missionDataEditorController.missionData.testOverrides.startingTech = techFactionData;
			missionDataEditorController.missionEditorManager.setFileDirty(true);
		}

		// IHubDataDisplayer
		public void selectStarSystem(StarSystem starSystem, bool isChangedSelection = true) {
			// Maps a starmap click onto the dropdown. A system not listed there leaves index 0,
			// and locationChangeHandler then clears the start system.
			locationDropdownField.SetValueWithoutNotify(0);

			for (int i = 0; i < locationDropdownIndexes.Count; i++) {
				if (locationDropdownIndexes[i] != null && locationDropdownIndexes[i].refName == starSystem.refName) {
					locationDropdownField.SetValueWithoutNotify(i);
				}
			}

			this.locationChangeHandler();
		}
		/// <summary>
		/// The remaining IHubDataDisplayer members are no-ops or return empty results; this panel
		/// keeps no starmap selection of its own.
		/// </summary>
		public void registerChange() {
		}
		public StarSystem getSelectedStarSystem() {
			return null;
		}
		public void refreshSelectedHub() {
		}
		public void secondaryAction(StarSystem starSystem) {
		}
		public GameObject getMyGameObject() {
			return gameObject;
		}

		public List<StarFleet> getSelectedFleets() {
			return new List<StarFleet>();
		}
	}
}
