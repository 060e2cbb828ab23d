/*
 * Drives the mission editor's file actions: new, load, save, save-as and a test launch of the
 * mission being edited. Load and save-as open the shared load box on the campaign's mission
 * folder, filtered by the mission extension, and the box answers through receiveLoadedFile or
 * receiveSaveFilename. loadedFile holds the current path so a plain save can skip the dialog.
 * launchMissionAfterSave carries a launch request across a save, whichever of the two save paths
 * finishes it. A launch rewrites the package's campaign data so the campaign opens in tactical
 * mode with one start trigger that spawns the edited mission, then hands that data to the
 * supervisor.
 */
using System.IO;
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using JALNERO.Sys;
using JALNERO.Core;
using JALNERO.Core.Supervisor;
using JALNERO.Data;
using JALNERO.Data.DFScript;
using JALNERO.Editors.UI.Files;
using JALNERO.Core.GameState;

namespace JALNERO.Editors.UI.Mission
{
	public class FileManagerController : MonoBehaviour, IFileRequester
	{
		public MissionEditorManager missionEditorManager;
		public LoadBoxController loadBoxController;

		/// <summary>
		/// Null until a file has been loaded or saved; while null, saveHandler falls through to the
		/// save-as dialog.
		/// </summary>
		public FileInfo loadedFile;
		public GameObject dirtyIcon;
		private Paths paths;
		public Button saveButton;
		public Button saveAsButton;
		public Button playSettingsButton;
		public Button playButton;

		/// <summary>
		/// Set by setMissionToLaunchOnSave and cleared in both save paths just before
		/// doLaunchMission, so it stays set until a save actually completes.
		/// </summary>
		public bool launchMissionAfterSave;

		// Start is called before the first frame update
		private void Start()
		{
			this.paths = new Paths();
		}

		public void OnEnable()
		{
			// Refreshes the buttons on enable because the manager's mission may have been created,
			// loaded or dropped while this object was inactive.
			this.updateButtonStates();
		}

		public void newHandler()
		{
			this.missionEditorManager.createNew();
			this.updateButtonStates();
		}

		/// <summary>
		/// All four buttons share one rule: they are usable only while the manager holds a mission,
		/// so nothing can be saved or played before New or Load.
		/// </summary>
		public void updateButtonStates()
		{
			if (this.missionEditorManager.missionData != null)
			{
				this.saveButton.interactable = true;
				this.saveAsButton.interactable = true;
				this.playSettingsButton.interactable = true;
				this.playButton.interactable = true;
			}
			else
			{
				this.saveButton.interactable = false;
				this.saveAsButton.interactable = false;
				this.playSettingsButton.interactable = false;
				this.playButton.interactable = false;
			}
		}

		public void loadHandler()
		{
			// The filter is built from MissionData.extension, so the dialog lists only mission
			// files in the campaign's mission folder; the chosen file comes back through
			// receiveLoadedFile(FileInfo).
			this.loadBoxController.init(
				"Load mission", 
				this.missionEditorManager.editorLauncherManager.campaignPackage.missionPath, 
				this, 
				"*." + MissionData.extension
				);
		}

		public void updateDirtyIcon(bool dirtyState)
        {
			this.dirtyIcon.SetActive(dirtyState);
		}

		public void saveHandler()
		{
			if(this.loadedFile != null)
            {
				this.missionEditorManager.save(this.loadedFile.FullName);

				if(this.launchMissionAfterSave)
                {
					this.launchMissionAfterSave = false;
					this.doLaunchMission();
				}
			}
			else
            {
				this.saveAsHandler();
			}
		}

		public void saveAsHandler()
        {
			// Same folder and filter as loading, but in Save mode; the chosen name comes back
			// through receiveSaveFilename.
			this.loadBoxController.init(
				"Save mission",
				this.missionEditorManager.editorLauncherManager.campaignPackage.missionPath,
				this,
				"*." + MissionData.extension,
				null,
				LoadBoxController.FileboxMode.Save
				);
		}

		/// <summary>
		/// loadFile sets loadedFile only when the file can be read; the buttons follow the mission
		/// left in place.
		/// </summary>
		public void receiveLoadedFile(FileInfo file)
        {
			this.missionEditorManager.loadFile(file);
			// reset button states
			this.updateButtonStates();
		}

		public void receiveSaveFilename(String fileName)
        {
			this.missionEditorManager.save(fileName);
			// Remembering the path makes the next saveHandler write to it directly instead of
			// reopening the dialog.
			this.loadedFile = new FileInfo(fileName);

			if (this.launchMissionAfterSave)
			{
				this.launchMissionAfterSave = false;
				this.doLaunchMission();
			}
		}

		public void receiveLoadedFile(AssetBundleFileInfo file)
        {
        }

		public void receiveLoadedFile(DirectoryInfo file)
		{
		}

		public void setMissionToLaunchOnSave()
		{
			this.launchMissionAfterSave = true;
		}

		public void launchMission()
		{
			// Test overrides that fail validation against the campaign's starmap open the play
			// settings instead of launching. A mission with unsaved changes is saved first, and
			// the launch then happens inside the save path; with no loadedFile that means after
			// the save-as dialog returns a name.
			if(
				this.missionEditorManager.missionData.testOverrides
				.isValid(this.missionEditorManager.editorLauncherManager.campaignPackage.starmapData)
				)
            {
				if(this.missionEditorManager.getDirtyState())
                {
					this.setMissionToLaunchOnSave();
					this.saveHandler();
				}
                else
                {
					this.doLaunchMission();
				}
			}
            else
            {
				this.showPlaySettings();
			}
		}

		private void doLaunchMission()
        {
			// launchMission reaches this only after a save has completed or when nothing is
			// unsaved, so the package's missions are refreshed before the run is built.
			this.missionEditorManager.editorLauncherManager.campaignPackage.refreshMissions();

			CampaignData campaignData = this.missionEditorManager.editorLauncherManager.campaignPackage.campaignData;
			SupervisorService.GameMode gameMode = SupervisorService.GameMode.Campaign;

			// The mission's test overrides supply the player's resources, fleet, tech and start
			// system for the run.
			campaignData.playerStartingValue = this.missionEditorManager.missionData.testOverrides.playerResources;
			campaignData.startingFleet = this.missionEditorManager.missionData.testOverrides.playerStartingFleet.getFullList();
			campaignData.startLocation = GameOptions.StartLocation.MissionTestRun;
			campaignData.startLocationSystem = this.missionEditorManager.missionData.testOverrides.startLocationSystem;
			campaignData.startingFleetArrivedFrom = this.missionEditorManager.missionData.testOverrides.startingFleetArrivedFrom;
			campaignData.startingTech = this.missionEditorManager.missionData.testOverrides.startingTech;

			// spawn the mission being tested
			campaignData.triggers.Clear();
			// With triggers and objectives cleared, the spawn trigger added below is the only
			// trigger in the run.
			campaignData.objectives.Clear();
			campaignData.populateRandomMissions = false;
			campaignData.populateEnemies = false;
			campaignData.startInTacticalMode = true;

			// The trigger is active at start on the CampaignStart condition; its output targets
			// the command by refName and its execute input, so the campaign's start runs
			// SpawnMission for this mission at the override start system.
			DFScriptController.TriggerData campaignSpawnTrigger = new DFScriptController.TriggerData();
			campaignSpawnTrigger.activeAtStart = true;
			campaignSpawnTrigger.conditionType = "CampaignStart";
			campaignSpawnTrigger.displayName = "Test run mission spawn trigger";

			DFScriptController.CommandData cd = new DFScriptController.CommandData();
			cd.displayName = "Test run mission spawn command";
			cd.command = "SpawnMission";
			cd.parameterData.setValue("mission", this.missionEditorManager.missionData.refName);
			cd.parameterData.setValue("starSystem", this.missionEditorManager.missionData.testOverrides.startLocationSystem);
			campaignData.commands.Add(cd);

			campaignSpawnTrigger.onActivate.Add(
				new DFScriptController.Output
				{
					targetRefName = cd.refName,
					targetInputName = "execute"
				}
				);
			campaignData.triggers.Add(campaignSpawnTrigger);

			campaignData.setRunningFromEditor(true);

			// clear out the start star system populate items so nothing else will be there

			StarmapData.StarSystemData startStarSystemData = 
				this.missionEditorManager.editorLauncherManager.campaignPackage.starmapData
				.findStarSystem(this.missionEditorManager.missionData.testOverrides.startLocationSystem);

			// if its an enemy system, clear out populateItems so nothing else will be there
			if(
				this.missionEditorManager.editorLauncherManager.campaignPackage.factionData.getActiveFactions()
				.Where(x=> x.uniqueType == FactionUniqueType.Enemy).First()
				.hasEnemy(startStarSystemData.populateItemsOwnerId)
			)
            {
				startStarSystemData.populateItems = new List<ShipPresetData>();
			}
			else
            {
				MissionData.PopulateMode mode = this.missionEditorManager.missionData.populateMode;
				if(
					mode == MissionData.PopulateMode.ReplaceStarSystemItems ||
					mode == MissionData.PopulateMode.ReplaceStarSystemItemsExceptForStatic
				)
				{
					startStarSystemData.populateItems = new List<ShipPresetData>();
				}
			}

			// check for any any system populate overrides
			StarmapData.StarSystemData sd = null;
			// Overrides are matched only against systems linked directly to the start system.
			// Example: start links to A and B, overrides name B and C; B gets C's neither, only
			// its own items and owner, and C is left as it is.
			for(int i=0; i < this.missionEditorManager.missionData.testOverrides.starSystemOverrides.Count; i++)
            {
				for(int n=0; n < startStarSystemData.links.Count; n++)
                {
					sd = this.missionEditorManager.editorLauncherManager.campaignPackage.starmapData.findStarSystem(startStarSystemData.links[n]);
					if(sd.refName == this.missionEditorManager.missionData.testOverrides.starSystemOverrides[i].starSystem)
					{
						sd.populateItems = this.missionEditorManager.missionData.testOverrides.starSystemOverrides[i].populateItems;
						sd.populateItemsOwnerId = this.missionEditorManager.missionData.testOverrides.starSystemOverrides[i].populateItemsOwnerId;
					}
                }
            }

			// The run is started in tactical mode as a solo game with the rewritten campaign data.
			gameMode = SupervisorService.GameMode.Tactical;

            Service<SupervisorService>.GetInstance().jumpMatchInit(
				gameMode,
				GameType.Solo,
				null,
				true,
				null,
				campaignData
			);
		}

		public void showPlaySettings()
        {
			// The controller is initialised before it is shown, so it opens with current values.
			this.missionEditorManager.playSettingsController.init();
			this.missionEditorManager.playSettingsController.gameObject.SetActive(true);
		}

		public void onPlaySettingsClose()
        {
			// make buttons match state
			// e.g. enable play button
			this.updateButtonStates();
        }
	}
}
