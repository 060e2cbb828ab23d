/*
 * Binds the mission properties form to the MissionData held by the mission editor manager. init
 * copies a mission into the widgets while a managing flag is set, then gives it to the manager,
 * shows the editor and validates it. After that, every listener attached by addEventsToForm calls
 * formChangeDelegate, which copies all widgets back onto the mission and fires the
 * script-controller change event; missionDataChangeHandler listens for that event and, for a
 * MissionData, marks the file dirty and revalidates. The class also routes command-selection
 * events to the objectives, triggers or timers list, picks the mission's star system on the
 * starmap, edits the generated-ships fleet and stores or recalls the start camera.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

using JALNERO.Sys;
using JALNERO.Data;
using JALNERO.UI.Common.Starmap;
using JALNERO.UI.Widgets.Tabs;
using JALNERO.Editors.UI.Files;
using JALNERO.Editors.UI.Fleet;
using JALNERO.Editors.UI.CommonFormElements.DFScript;
using JALNERO.Editors.UI.CommonFormElements.Replacements;
using JALNERO.Editors.UI.CommonFormElements;
using JALNERO.Editors.Mission.Validation;
using JALNERO.Editors.UI.Mission.Forms;
using JALNERO.Editors.Events;
using JALNERO.Core.Events.Args;
using JALNERO.Core.Starmap;
using JALNERO.Core;
using JALNERO.Core.Supervisor;
using JALNERO.Editors.UI.Common.Validation;
using JALNERO.Editors.UI.Common.ItemGroups;
using JALNERO.Editors.UI.Mission.RewardsList;

namespace JALNERO.Editors.UI.Mission
{
	public class MissionDataEditorController : MonoBehaviour, IFleetRequester, IHubDataDisplayer
	{
		/// <summary>
		/// selectMissionSystemClick sets SelectMissionLocation, and selectStarSystem acts only in
		/// that mode and puts it back to None, so other starmap selections leave the mission's
		/// system alone.
		/// </summary>
		public enum SelectionModes
        {
			None,
			SelectMissionLocation
        }

		public MissionEditorManager missionEditorManager;
		public LoadBoxController loadBoxController;
		public FleetEditorController fleetEditorController;
		public ObjectivesListController objectivesListController;
		public TriggersListController triggersListController;
		public TimersListController timersListController;
		public ItemGroupsListController itemGroupsListController;
		public RewardsListController rewardsListController;
		public GameObject formContainer;
		public GameObject formWindow;

		// container for the showing/hiding form button
		public GameObject formButton;

		/// <summary>
		/// Guards addEventsToForm so listeners are attached once; a second pass would add
		/// duplicates, each calling formChangeDelegate again.
		/// </summary>
		private bool _formEventsAdded = false;
		/// <summary>
		/// True while init fills the widgets. Setting a Unity InputField's text or a Toggle's isOn
		/// fires onValueChanged, so without this flag formChangeDelegate would write a half-filled
		/// form back onto the mission.
		/// </summary>
		private bool _formIsBeingManaged = false;
		private Paths paths;

		public ValidationMessageListController validationMessageList;

		public SelectionModes selectionMode = SelectionModes.None;

		#region form elements

		[HeaderAttribute("Form elements")]
		public InputField nameField;
		public InputField prefabNameField;
		public InputField descriptionField;
		public InputField teaserField;
		public InputField authorField;
		public InputField emailField;
		public Toggle showMissionReportField;
		public InputField missionCompleteTextHeadlineField;
		public InputField missionCompleteTextDescriptionField;
		public InputField threatReductionField;
		public Toggle wormholeExitField;
		public Toggle excessShipsField;
		public GBDropdown missionPopulateModeField;

		public ButtonWithData starmapField;
		public ButtonWithData starSystemField;

		[HeaderAttribute("Form elements: Starmap preview")]
		public ItemGroupSelectorController itemGroupsInPreview;
		public FactionSelectorController itemGroupsFactionPreview;
		public TechTreeMultipleItemSelectFormController techInPreview;

		[HeaderAttribute("Form elements: Generate ships")]
		public Toggle gsActiveField;
		public Toggle gsActiveVisibleField;
		public ButtonWithData gsFleetField;
		public FactionSelectorController gsFactionField;
		public InputField gsTurnsField;
		public InputField gsTurnsRandomiseField;
		public InputField gsScaleField;

		[HeaderAttribute("Form elements: Start caption")]
		public Toggle showMissionStartCaptionField;
		public Toggle showMissionNameCaptionField;
		public Toggle showMissionDescriptionCaptionField;

		[HeaderAttribute("Form elements: Start camera")]
		public Toggle useMissionStartCameraField;
		public Text missionStartCameraReadoutField;
		public Button missionStartCameraSetField;
		public Button missionStartCameraRecallField;

		#endregion

		[HeaderAttribute("Other UI Items")]
		public TabButtonGroup actuatorTabButtonGroup;

		/// <summary>
		/// Set by init; the camera handlers read this field, while most other code goes through the
		/// manager's missionData, which init points at the same object.
		/// </summary>
		public MissionData missionData;

		private MissionValidator missionValidator;

		void Start()
		{
			// Listeners are attached once here, covering inactive children too, before any mission
			// is loaded.
			this.paths = new Paths();
			this.addEventsToForm();

			this.gsFactionField.init("Faction:", this.missionEditorManager.editorLauncherManager.campaignPackage.factionData);
			// The generated-ships faction selector starts at "0" until init sets the mission's own
			// value.
			this.gsFactionField.setValue("0");

			// The editor UI stays hidden until init receives a mission.
			this.missionEditorManager.missionEditorUi.SetActive(false);

			// reload file when stepping back to mission editor
			if (SupervisorService.recoverToMission != "")
            {
				// When a return-to-mission path is set, the file is reloaded through the file
				// manager and the path is reset, so the reload happens only once.
				this.missionEditorManager.fileManagerController.receiveLoadedFile(new FileInfo(SupervisorService.recoverToMission));
				SupervisorService.recoverToMission = "";
			}
		}

		public void toggleForm()
        {
			this.formWindow.SetActive(!this.formWindow.activeSelf);
		}

		/// <summary>
		/// Subscriptions made here are removed in OnDestroy; without that, the event service would
		/// keep calling handlers on a destroyed object.
		/// </summary>
		private void Awake()
		{
			// subscribe editor events
			Service<EditorEvents>.GetInstance().ScriptControllerDataChange += this.missionDataChangeHandler;
			Service<EditorEvents>.GetInstance().CommandSelectExternal += this.commandSelectHandler;
			Service<EditorEvents>.GetInstance().CommandChangeExternal += this.externalDataChangeHandler;

			this.missionValidator = new MissionValidator();

			this.formWindow.SetActive(false);
		}

		private void OnDestroy()
		{
			// unsubscribe editor events
			Service<EditorEvents>.GetInstance().ScriptControllerDataChange -= this.missionDataChangeHandler;
			Service<EditorEvents>.GetInstance().CommandSelectExternal -= this.commandSelectHandler;
			Service<EditorEvents>.GetInstance().CommandChangeExternal -= this.externalDataChangeHandler;
		}

		// handle open event editor
		private void commandSelectHandler(System.Object sender, EditorEventArgsCommand e)
        {
			// The three lists are checked independently; a command found in several would open
			// each editor, and the last matching tab activated stays in front.
			if (this.objectivesListController.containsCommand(e.commandData))
			{
				this.actuatorTabButtonGroup.activateTab("Objectives", false);
				this.objectivesListController.openEventEditor(e.commandData);
			}

			if (this.triggersListController.containsCommand(e.commandData))
			{
				this.actuatorTabButtonGroup.activateTab("Triggers", false);
				this.triggersListController.openEventEditor(e.commandData);
			}

			if(this.timersListController.containsCommand(e.commandData))
            {
				this.actuatorTabButtonGroup.activateTab("Timers", false);
				this.timersListController.openEventEditor(e.commandData);
			}
		}

		private void missionDataChangeHandler(System.Object sender, EditorEventArgsScriptControllerData e)
		{
			if (e.scriptController is MissionData)
			{
				this.missionEditorManager.setFileDirty(true);
				this.RunValidation();
			}
		}

		/// <summary>
		/// Unlike missionDataChangeHandler, this only marks the file dirty and does not revalidate.
		/// </summary>
		private void externalDataChangeHandler(System.Object sender, EditorEventArgsCommand e)
		{
			// assume all changes are by an event editor
			// flag the mission is dirty
			this.missionEditorManager.setFileDirty(true);
		}

		public void RunValidation()
		{
			// Validates the manager's mission, not the local field, and replaces the message list
			// with the result.
			List<ValidationError> validationErrors = this.missionValidator.validate(this.missionEditorManager.missionData);
			this.validationMessageList.init(validationErrors);
		}

		private void addEventsToForm()
		{
			if (!this._formEventsAdded)
			{
				// build a list of known dropdowns that have been setup to manage internal callbacks
				List<GBDropdown> itemGroupDropdowns = new List<GBDropdown>();

				// inputs
				InputField[] inputfields = this.formContainer.GetComponentsInChildren<InputField>(true);
				foreach (InputField fe in inputfields)
				{
					fe.onValueChanged.AddListener(delegate (string a) { this.formChangeDelegate(); });
				}

				// toggles
				Toggle[] toggles = this.formContainer.GetComponentsInChildren<Toggle>(true);
				foreach (Toggle fe in toggles)
				{
					fe.onValueChanged.AddListener(delegate (bool a) { this.formChangeDelegate(); });
				}

				ItemGroupSelectorController[] itemGroupSelectors = this.formContainer.GetComponentsInChildren<ItemGroupSelectorController>(true);
				foreach (ItemGroupSelectorController fe in itemGroupSelectors)
				{
					fe.onValueChanged.AddListener(delegate { this.formChangeDelegate(); });
					// These dropdowns belong to item group selectors, which already report through
					// their own onValueChanged; recording them lets the TMP loop skip them so one
					// change does not call formChangeDelegate twice.
					itemGroupDropdowns.Add(fe.itemGroupsDropDown);
				}

				TechTreeMultipleItemSelectFormController[] techTreeMultipleItemSelectors = this.formContainer.GetComponentsInChildren<TechTreeMultipleItemSelectFormController>(true);
				foreach (TechTreeMultipleItemSelectFormController fe in techTreeMultipleItemSelectors)
				{
					fe.onValueChanged.AddListener(delegate { this.formChangeDelegate(); });
				}

				// dropdowns
				Dropdown[] dropdowns = this.formContainer.GetComponentsInChildren<Dropdown>(true);
				foreach (Dropdown fe in dropdowns)
				{
					fe.onValueChanged.AddListener(delegate (int a) { this.formChangeDelegate(); });
				}

				// TMPro dropdowns
				TMPro.TMP_Dropdown[] tmpDropdowns = this.formContainer.GetComponentsInChildren<TMPro.TMP_Dropdown>(true);
				foreach (TMPro.TMP_Dropdown fe in tmpDropdowns)
				{
					if (!itemGroupDropdowns.Contains(fe))
					{
						fe.onValueChanged.AddListener(delegate (int a) { this.formChangeDelegate(); });
					}
				}

				this._formEventsAdded = true;
			}
		}

		public void formChangeDelegate()
		{
			// Writes nothing when no mission is loaded or while init is filling the form.
			if(this.missionEditorManager.missionData != null && !this._formIsBeingManaged)
            {
				this.missionEditorManager.missionData.displayName = this.nameField.text;
				this.missionEditorManager.missionData.description = this.descriptionField.text;
				
				this.missionEditorManager.missionData.teaser = this.teaserField.text;
				this.missionEditorManager.missionData.authorName = this.authorField.text;
				this.missionEditorManager.missionData.authorEmail = this.emailField.text;
				this.missionEditorManager.missionData.showMissionReport = this.showMissionReportField.isOn;
				this.missionEditorManager.missionData.missionCompleteTextHeadline = this.missionCompleteTextHeadlineField.text;
				this.missionEditorManager.missionData.missionCompleteTextDescription = this.missionCompleteTextDescriptionField.text;
				// TryParse writes straight into the mission's field; on failure it is set to 0,
				// e.g. "12a" stores 0.
				if(!Int32.TryParse(this.threatReductionField.text, out this.missionEditorManager.missionData.threatReduction))
                {
					this.missionEditorManager.missionData.threatReduction = 0;
				}
				this.missionEditorManager.missionData.wormholeExitAvailable = this.wormholeExitField.isOn;
				this.missionEditorManager.missionData.allowExcessShips = this.excessShipsField.isOn;
				// The dropdown index is cast to the enum, so the dropdown's option order must
				// match the enum's declaration order.
				this.missionEditorManager.missionData.populateMode = (MissionData.PopulateMode) this.missionPopulateModeField.value;

				// mission/campaign start location
				StarmapData.StarSystemData starSystemData = (StarmapData.StarSystemData)this.starSystemField.data;
				// The star system comes from the button's data, not its text. A cleared button
				// clears the mission's system; a different system stores its refName and fires the
				// star system change event; an unchanged one fires nothing, so edits to other
				// fields do not repeat it.
				if (starSystemData == null)
				{
					this.missionEditorManager.missionData.starSystem = "";
					this.starSystemField.clear();
				}
				else if (this.missionEditorManager.missionData.starSystem != starSystemData.refName)
				{
					this.missionEditorManager.missionData.starSystem = starSystemData.refName;

					Service<EditorEvents>.GetInstance().FireMissionStarSystemChange(null);
				}

				// generate ships
				this.missionEditorManager.missionData.generateShipsActive = this.gsActiveField.isOn;
				this.missionEditorManager.missionData.generateShipsOnlyIfVisible = this.gsActiveVisibleField.isOn;
				// "<none selected>" stores -1, which no faction has.
				this.missionEditorManager.missionData.generateShipsFleetFactionId = this.gsFactionField.getValue<Faction>()?.factionId ?? -1;

				// An unparsable turns value stores 0, e.g. "" or "5.5" give 0.
				Int32 turns = 0;
				if (!Int32.TryParse(this.gsTurnsField.text, out turns))
				{
					this.missionEditorManager.missionData.generateShipsTurns = 0;
				}
				else
				{
					this.missionEditorManager.missionData.generateShipsTurns = turns;
				}
				Int32 turnsRand = 0;
				if (!Int32.TryParse(this.gsTurnsRandomiseField.text, out turnsRand))
				{
					this.missionEditorManager.missionData.generateShipsTurnsRandomise = 0;
				}
				else
				{
					this.missionEditorManager.missionData.generateShipsTurnsRandomise = turnsRand;
				}
				float scale;
				// Unlike the integer fields, a bad scale falls back to 1, so generated fleets keep
				// their normal size instead of scaling to zero.
				if (!float.TryParse(this.gsScaleField.text, out scale))
				{
					this.missionEditorManager.missionData.generateShipsScale = 1f;
				}
				else
				{
					this.missionEditorManager.missionData.generateShipsScale = scale;
				}

				// start caption
				this.missionEditorManager.missionData.showMissionStartCaption = 
					this.showMissionStartCaptionField.isOn;
				this.missionEditorManager.missionData.showMissionNameCaption =
					this.showMissionNameCaptionField.isOn;
				this.missionEditorManager.missionData.showMissionDescriptionCaption =
					this.showMissionDescriptionCaptionField.isOn;

				// start camera
				this.missionEditorManager.missionData.useStartCameraPosition =
					this.useMissionStartCameraField.isOn;

				// item group previews
				this.missionEditorManager.missionData.itemGroupsInPreview = this.itemGroupsInPreview.getValue();
				this.missionEditorManager.missionData.itemGroupsFactionInPreview = this.itemGroupsFactionPreview.getValue<Faction>()?.factionId ?? -1;
				this.missionEditorManager.missionData.techInPreview = this.techInPreview.getValue();

				// fire an event so the UI can change as necessary
				Service<EditorEvents>.GetInstance().FireScriptControllerDataChange(this.missionEditorManager.missionData, null, true);
			}
		}

		public void OnPointerDownDelegate(PointerEventData data)
		{
			Debug.Log("OnPointerDownDelegate called.");
		}

		public void init(MissionData md)
		{
			// A null mission hides the editor UI, the form and its toggle button; anything else
			// fills the form and shows them.
			if (md != null)
			{
				this.missionData = md;
				this.formContainer.SetActive(true);
				this.formButton.SetActive(true);

				// set managed flag
				// this stops triggering dataChange events and refreshing the managed form
				this._formIsBeingManaged = true;

				this.nameField.text = md.displayName;
				this.descriptionField.text = md.description;
				
				this.teaserField.text = md.teaser;
				this.authorField.text = md.authorName;
				this.emailField.text = md.authorEmail;
				this.showMissionReportField.isOn = md.showMissionReport;
				this.missionCompleteTextHeadlineField.text = md.missionCompleteTextHeadline;
				this.missionCompleteTextDescriptionField.text = md.missionCompleteTextDescription;
				this.threatReductionField.text = md.threatReduction.ToString();
				this.wormholeExitField.isOn = md.wormholeExitAvailable;
				this.excessShipsField.isOn = md.allowExcessShips;
				// SetValueWithoutNotify changes the dropdown without calling its listeners.
				this.missionPopulateModeField.SetValueWithoutNotify((Int32)md.populateMode);

				StarmapData.StarSystemData starSystemData = null;
				// With no campaign package or no starmap the lookup is skipped and starSystemData
				// stays null.
				if (this.missionEditorManager.editorLauncherManager.campaignPackage != null)
                {
					if(this.missionEditorManager.editorLauncherManager.campaignPackage.starmapData != null)
                    {
						starSystemData = this.missionEditorManager.editorLauncherManager.campaignPackage.starmapData.findStarSystem(md.starSystem);
					}
				}
				// Three cases: a found system shows its name, an empty reference clears the
				// button, and a reference the starmap lacks shows "[missing]".
				if (starSystemData != null)
				{
					this.starSystemField.setValue(starSystemData.displayName, starSystemData);
				}
				else if (md.starSystem == "")
				{
					this.starSystemField.clear();
				}
				else
				{
					// The button keeps the reference the starmap lacks, so later edits save it unchanged.
					this.starSystemField.setValue("[missing]", new StarmapData.StarSystemData { refName = md.starSystem });
				}

				// finally set the missionData value
				// at this point the system start etc should be displaying correctly
				this.missionEditorManager.missionData = this.missionData;
				this.missionEditorManager.missionEditorUi.SetActive(true);

				// init list sub components
				this.itemGroupsListController.init(md);
				this.rewardsListController.init(md);

				// generate ship items
				this.gsActiveField.isOn = md.generateShipsActive;
				this.gsActiveVisibleField.isOn = md.generateShipsOnlyIfVisible;
				// The label shows the fleet's item count, e.g. three items read "Edit... (3
				// ships)".
				this.gsFleetField.buttonText.text = "Edit... (" + 
					this.missionEditorManager.missionData.generateShipsFleet.items.Count.ToString() +
					" ships)";
				this.gsFactionField.init("Faction:", this.missionEditorManager.editorLauncherManager.campaignPackage.factionData);
				// The faction is selected by its id as a string, so -1 selects no faction.
				this.gsFactionField.setValue(md.generateShipsFleetFactionId.ToString());
				this.gsTurnsField.text = md.generateShipsTurns.ToString();
				this.gsTurnsRandomiseField.text = md.generateShipsTurnsRandomise.ToString();
				this.gsScaleField.text = md.generateShipsScale.ToString();

				// start caption
				this.showMissionStartCaptionField.isOn = this.missionEditorManager.missionData.showMissionStartCaption;
				this.showMissionNameCaptionField.isOn = this.missionEditorManager.missionData.showMissionNameCaption;
				this.showMissionDescriptionCaptionField.isOn = this.missionEditorManager.missionData.showMissionDescriptionCaption;

				// start camera
				this.useMissionStartCameraField.isOn = this.missionEditorManager.missionData.useStartCameraPosition;
				// The readout is refreshed for every mission; the map camera jumps to the stored
				// start only when the mission uses a start camera.
				this.updateCameraStartReadout();
				if (this.missionEditorManager.missionData.useStartCameraPosition)
				{
					this.recallStartingCameraPositionHandler();
				}

				// item group previews
				this.itemGroupsInPreview.init(
					this.missionEditorManager.missionData, 
					this.missionEditorManager.missionData.itemGroupsInPreview.Select(x=> x.refName).ToList()
				);
				this.itemGroupsFactionPreview.init("Faction:", this.missionEditorManager.editorLauncherManager.campaignPackage.factionData);
				this.itemGroupsFactionPreview.setValue(md.itemGroupsFactionInPreview.ToString());
				this.techInPreview.setValue(this.missionEditorManager.missionData.techInPreview);

				// clear managed flag
				this._formIsBeingManaged = false;
				// run mission validator
				this.RunValidation();
			}
			else
			{
				this.missionData = null;
				this.missionEditorManager.missionEditorUi.SetActive(false);
				this.formContainer.SetActive(false);
				this.formButton.SetActive(false);
			}
		}

		private void updateCameraStartReadout()
        {
			// Shows position and rotation, e.g. "Pos: 1, 2, 3  ||  Rot: 0, 90, 0"; the stored
			// camera distance is not shown.
			this.missionStartCameraReadoutField.text = 
				"Pos: " + this.missionEditorManager.missionData.startCameraPosition.x.ToString() + ", " +
				this.missionEditorManager.missionData.startCameraPosition.y.ToString() + ", " +
				this.missionEditorManager.missionData.startCameraPosition.z.ToString() + "  ||  " +
				"Rot: " + this.missionEditorManager.missionData.startCameraRotation.x.ToString() + ", " +
				this.missionEditorManager.missionData.startCameraRotation.y.ToString() + ", " +
				this.missionEditorManager.missionData.startCameraRotation.z.ToString();
		}

		/// <summary>
		/// Call when something in the UI has changed.
		/// Sets a dirty state on the mission editor.
		/// </summary>
		public void registerChange()
        {
			this.missionEditorManager.setFileDirty(true);
		}

        public StarSystem getSelectedStarSystem()
        {
            return null;
        }

        public void refreshSelectedHub()
        {
        }

        public void secondaryAction(StarSystem starSystem)
        {
        }

        public void fleetEditorButtonClickHandler()
        {
			// Opens the fleet editor on the mission's generated fleet with this controller as
			// requester; the edited fleet returns through recieveFleetData.
			this.fleetEditorController.init(
				"Edit generated ships",
				this,
				this.missionEditorManager.missionData.generateShipsFleet,
				true, // is only hulls
				false,
				false,
				true, // compress
				false,
				false
			);
        }

        public void recieveFleetData(ItemGroupData ships)
        {
			// The edited fleet replaces the old one, the count label is rebuilt, and the file is
			// marked dirty without a validation run.
			this.missionEditorManager.missionData.generateShipsFleet = ships;
			this.gsFleetField.buttonText.text = "Edit... (" +
					this.missionEditorManager.missionData.generateShipsFleet.items.Count.ToString() +
					" ships)";
			this.registerChange();
		}

		public void clearMissionStarSystem()
        {
			// Only fires the event with no system; the button and the mission's starSystem are not
			// changed here.
			Service<EditorEvents>.GetInstance().FireMissionStarSystemChange(null);
		}

		/// <summary>
		/// Used to set a star system without the selected star system handler.
		/// </summary>
		/// <param name="starSystem"></param>
		public void setMissionStarSystem(StarSystem starSystem)
        {
			Service<EditorEvents>.GetInstance().FireMissionStarSystemChange(starSystem);
		}

        public void receiveSaveFilename(string fileName)
        {
        }

        public void selectMissionSystemClick()
        {
			// Shows the starmap in selection mode; the next selectStarSystem call completes the
			// choice.
			this.selectionMode = SelectionModes.SelectMissionLocation;
			this.missionEditorManager.starmapUIContainer.SetActive(true);
		}

        public void selectStarSystem(StarSystem starSystem, bool isChangedSelection = false)
        {
			// Outside selection mode the call does nothing.
			if (this.selectionMode == SelectionModes.SelectMissionLocation)
			{
				this.selectionMode = SelectionModes.None;

				if (this.missionEditorManager.editorLauncherManager.campaignPackage != null)
				{
					// selecting a root star system
					StarmapData.StarSystemData starSystemData = this.missionEditorManager.editorLauncherManager.campaignPackage.starmapData.findStarSystem(starSystem.refName);

					if (starSystemData == null)
					{
						this.starSystemField.clear();
					}
					else
					{
						this.starSystemField.setValue(starSystemData.displayName, starSystemData);
					}

					this.missionEditorManager.starmapUIContainer.SetActive(false);
				}
				else
				{
					// if no campaign loaded, hide the starmap
					this.starSystemField.clear();
					this.missionEditorManager.starmapUIContainer.SetActive(false);
				}

				// Writing the form back stores the new system on the mission and fires the star
				// system change when it differs; the map editor is then refreshed.
				this.formChangeDelegate();

				this.missionEditorManager.refreshMapEditor();
			}
		}

        public void receiveLoadedFile(AssetBundleFileInfo file)
        {
        }

        public void receiveLoadedFile(DirectoryInfo file)
        {
        }

		public void setStartingCameraPositionHandler()
        {
			// Captures the map camera's focus rotation, focus position and distance onto the
			// mission, then refreshes the readout and marks the file dirty.
			this.missionData.startCameraRotation = this.missionEditorManager.mapEditorController.cameraPosition.cameraFocusPointRotation;
			this.missionData.startCameraPosition = this.missionEditorManager.mapEditorController.cameraPosition.cameraFocusPoint.transform.position;
			this.missionData.startCameraDistance = this.missionEditorManager.mapEditorController.cameraPosition.cameraDistance;
			this.updateCameraStartReadout();
			this.registerChange();
		}

		public void recallStartingCameraPositionHandler()
        {
			// Applies rotation, then position, then distance with the instant setters.
			this.missionEditorManager.mapEditorController.cameraPosition.setCameraRotationInstant(this.missionData.startCameraRotation);
			this.missionEditorManager.mapEditorController.cameraPosition.setCameraPositionInstant(this.missionData.startCameraPosition);
			this.missionEditorManager.mapEditorController.cameraPosition.setCameraDistanceInstant(this.missionData.startCameraDistance);
		}

        public List<StarFleet> getSelectedFleets()
        {
            return new List<StarFleet>();
        }
    }
}
