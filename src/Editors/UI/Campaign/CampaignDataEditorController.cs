/*
 * Binds a campaign settings form to the CampaignData held by campaignEditorManager, in both
 * directions. init copies a CampaignData into the form while _formIsBeingManaged is set, so the
 * change listeners that addEventsToForm attaches once do not write half-filled values back. After
 * that, any edit to an input field, toggle or dropdown runs formChangeDelegate, which copies every
 * field into campaignEditorManager.campaignData and marks the file dirty. Starting and arrival
 * systems are picked through the manager's starmap modal: the select click handlers set
 * selectionMode, and selectStarSystem consumes it. The fleet and tech editors hand their results
 * back through recieveFleetData and recieveTechData.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using JALNERO.Core;
using JALNERO.Core.Events.Args;
using JALNERO.Core.GameState;
using JALNERO.Core.Starmap;
using JALNERO.Data;
using JALNERO.Editors;
using JALNERO.Editors.Events;
using JALNERO.Editors.UI.Files;
using JALNERO.Editors.UI.Mission.Forms;
using JALNERO.Editors.UI.CommonFormElements;
using JALNERO.Editors.UI.CommonFormElements.DFScript;
using JALNERO.Editors.UI.TechTree;
using JALNERO.Editors.UI.Common.ItemGroups;
using JALNERO.Editors.UI.Campaign.Starmap;
using JALNERO.Editors.UI.Fleet;
using JALNERO.Editors.UI.Tech;
using JALNERO.Sys;
using JALNERO.UI.Common.Starmap;
using Object = UnityEngine.Object;

namespace JALNERO.Editors.UI.Campaign {
	/// <summary>
	/// Implements IFleetRequester and ITechRequester so that the fleet and tech editors it opens
	/// can call back into it with their results.
	/// </summary>
	public class CampaignDataEditorController : MonoBehaviour, IHubDataDisplayer, IFleetRequester, ITechRequester {

		public CampaignEditorManager campaignEditorManager;
		public LoadBoxController loadBoxController;
		public FleetEditorController fleetEditorController;
		public TechEditorController techEditorController;
		public ItemGroupsListController itemGroupsListController;

		public GameObject formContainer;

		/// <summary>
		/// Guards addEventsToForm so listeners are attached only once; a second pass would add
		/// duplicate listeners and run formChangeDelegate several times per edit.
		/// </summary>
		private bool _formEventsAdded = false;
		/// <summary>
		/// True while init writes into the fields. Each of those assignments fires onValueChanged,
		/// and formChangeDelegate ignores them while this is set.
		/// </summary>
		private bool _formIsBeingManaged = false;
		private Paths paths;




		//
		// DFScript
		//

		public ObjectivesListController objectivesListController;
		public TriggersListController triggersListController;
		public Dictionary<string, List<Defective.JSON.JSONObject>> missionDataJsonObjects;


		[Header("Form elements")]
		public InputField    nameField; 
		public InputField    prefabNameField;
		public InputField    descriptionField; 
		public InputField    authorField; 
		public InputField    emailField;
		public InputField    playerFundsField;
		public Toggle 		 threatMeterField;
		public Toggle 		 threatMeterHiddenField;
		public InputField    maxThreatField;
		public Toggle 		 hideInBuildsField;
		public Toggle		 startInTacticalField;
		public Text 		 startField;
		public Toggle 		 startUseMapStartField;
		public Text 		 startArrivingFromField;
		public Text 		 startingFleetField;
		public Toggle 		 hullLootDrops;
		public Toggle 		 turretLootDrops;
		public Toggle 		 moduleLootDrops;
		public Toggle 		 resourceLootDrops;


		public CampaignData campaignData;
		/// <summary>
		/// Set by the select click handlers before the starmap modal opens, and reset to None by
		/// selectStarSystem, so the next system pick goes to the right field; with None a pick
		/// changes nothing.
		/// </summary>
		public SelectionModes selectionMode = SelectionModes.None;
		public enum SelectionModes {
			None,
			SelectStart,
			SelectArriveFrom
		}

		void Awake()
		{
			EditorEvents.GetInstance().ScriptControllerDataChange += campaignDataChangeHandler;
		}

		void OnDestroy()
		{
			EditorEvents.GetInstance().ScriptControllerDataChange -= campaignDataChangeHandler;
		}


		private void campaignDataChangeHandler(object sender, EditorEventArgsScriptControllerData e)
		{
			CampaignData data = e.scriptController as CampaignData;
		}

		// Use this for initialization
		void Start()
		{

			paths = new Paths();

			formContainer.SetActive(true);

			// Add event handlers.
			addEventsToForm();

			// The form stays hidden when the launcher's campaign package has no campaign data;
			// init shows it again once it is given data.
			if(campaignEditorManager.editorLauncherManager.campaignPackage.campaignData == null)
			{
				// Hide the container
				formContainer.SetActive(false);
			}
		}


		private void addEventsToForm()
		{
			// Every InputField, Toggle and Dropdown under formContainer, inactive ones included
			// (the true argument), gets a listener that ignores the new value and calls
			// formChangeDelegate, so any single edit rewrites the whole data object.
			if(!_formEventsAdded){
				// InputFields
				InputField[] inputFields = formContainer.GetComponentsInChildren<InputField>(true);
				foreach (var field in inputFields) {
					// Handler signature expects a string parameter usually.
					field.onValueChanged.AddListener((a) => {
						formChangeDelegate( );
					});
				}

				Toggle[] toggles = formContainer.GetComponentsInChildren<Toggle>(true);
				foreach (var field in toggles) {
					field.onValueChanged.AddListener((a) => {
						formChangeDelegate( );
					});
				}

				Dropdown[] dropdowns = formContainer.GetComponentsInChildren<Dropdown>(true);
				foreach (var field in dropdowns) {
					field.onValueChanged.AddListener((a) => {
						formChangeDelegate( );
					});
				}

				_formEventsAdded = true;
			}
		}


		/// <summary>
		/// When the edit form is changed we then set our campaignData instance variable's
		/// data.
		/// </summary>
		public void formChangeDelegate()
		{
			// Does nothing when the manager has no campaign data loaded, or while init is filling
			// the form.
			if(campaignEditorManager.campaignData != null && !_formIsBeingManaged )
			{
				campaignEditorManager.campaignData.displayName 				= nameField.text;
				campaignEditorManager.campaignData.campaignId 				= prefabNameField.text;
				campaignEditorManager.campaignData.campaignDescription 		= descriptionField.text;
				campaignEditorManager.campaignData.campaignAuthorName 		= authorField.text;
				campaignEditorManager.campaignData.campaignAuthorEmail 		= emailField.text;
				int playerFunds;
				// The funds value is stored only when the text parses as an int. "" or "12a" keeps
				// the previous value, while "-5" parses and is stored; maxThreat below follows the
				// same rule.
				if (int.TryParse(playerFundsField.text, out playerFunds))
				{
					campaignEditorManager.campaignData.playerStartingValue 	= playerFunds;
				}
				campaignEditorManager.campaignData.threatMeter 				= threatMeterField.isOn;
				campaignEditorManager.campaignData.threatMeterHidden 		= threatMeterHiddenField.isOn;
				int maxThreat;
				if (int.TryParse(maxThreatField.text, out maxThreat))
				{
					campaignEditorManager.campaignData.maxThreat 			= maxThreat;
				}
				campaignEditorManager.campaignData.hideInBuilds 			= hideInBuildsField.isOn;
				campaignEditorManager.campaignData.startInTacticalMode 		= startInTacticalField.isOn;

				// With "use map start" on and a starting system on the starmap, the start label is
				// forced to that system's refName before the location is decided.
				if(startUseMapStartField.isOn 
					&& campaignEditorManager.campaignStarmap != null
					&& campaignEditorManager.campaignStarmap.startingSystem != null
				)
				{
					startField.text = campaignEditorManager.campaignStarmap.startingSystem.refName;
				}

				// A map start is recorded only when the toggle is on and the label matches the
				// starmap's starting system. Otherwise the start is Remote at whatever the label
				// shows, for example when the toggle is on but campaignStarmap is null.
				if(campaignEditorManager.campaignStarmap != null
                    && campaignEditorManager.campaignStarmap.startingSystem != null
                    && startField.text == campaignEditorManager.campaignStarmap.startingSystem.refName 
					&& startUseMapStartField.isOn
				)
				{
					campaignEditorManager.campaignData.startLocation 			= GameOptions.StartLocation.StartLocation_Map;
					campaignEditorManager.campaignData.startLocationSystem 		= campaignEditorManager.campaignStarmap.startingSystem.refName;
				}
				else{
					campaignEditorManager.campaignData.startLocation 			= GameOptions.StartLocation.StartLocation_Remote;
					campaignEditorManager.campaignData.startLocationSystem 		= startField.text;
				}

				campaignEditorManager.campaignData.startingFleetArrivedFrom = startArrivingFromField.text;
				campaignEditorManager.campaignData.lootDropHulls			= hullLootDrops.isOn;
				campaignEditorManager.campaignData.lootDropTurrets			= turretLootDrops.isOn;
				campaignEditorManager.campaignData.lootDropModules			= moduleLootDrops.isOn;
				campaignEditorManager.campaignData.lootDropResources		= resourceLootDrops.isOn;

				// Marks the file dirty on every accepted edit, even when no value actually
				// changed.
				campaignEditorManager.setFileDirty(true);
			}
		}

		/// <summary>
		/// There is no OnPointerDown event for the InputField, but you can turn one on.
		/// Just remember that you might not want these receveing events yet.
		/// Example: void Start () 
		/// {
		///		EventTrigger trigger = nameField.gameObject.AddComponent<EventTrigger>();
		///		var pointerDown = new EventTrigger.Entry();
		///		pointerDown.eventID = EventTriggerType.PointerDown;
		///		pointerDown.callback.AddListener(OnPointerDownDelegate);
		///
		///		trigger.triggers.Add(pointerDown);
		///}
		/// </summary>
		/// <param name="data">Data.</param>
		public void OnPointerDownDelegate(PointerEventData data)
		{
			UnityEngine.Debug.Log("OnPointerDownDelegate called.");
		}



		/// <summary>
		/// Fills the form from cd and then initialises the objectives, triggers and item group
		/// lists with it. A null cd only clears campaignData and leaves the fields and form
		/// visibility as they were.
		/// </summary>
		public void init(CampaignData cd)
		{
			if(cd != null)
			{
				campaignData = cd;
				formContainer.SetActive(true);
				// Must be set before the first field assignment, because each assignment triggers
				// formChangeDelegate through the listeners.
				_formIsBeingManaged = true;
				nameField.text 				= cd.displayName;
				prefabNameField.text 		= cd.campaignId;
				descriptionField.text 		= cd.campaignDescription;
				authorField.text 			= cd.campaignAuthorName;
				emailField.text 			= cd.campaignAuthorEmail;
				playerFundsField.text 		= cd.playerStartingValue.ToString();
				threatMeterField.isOn 		= cd.threatMeter;
				threatMeterHiddenField.isOn = cd.threatMeterHidden;
				maxThreatField.text 		= cd.maxThreat.ToString();
				hideInBuildsField.isOn 		= cd.hideInBuilds;
				startInTacticalField.isOn 	= cd.startInTacticalMode;

				hullLootDrops.isOn 			= cd.lootDropHulls;
				moduleLootDrops.isOn 		= cd.lootDropModules;
				turretLootDrops.isOn 		= cd.lootDropTurrets;
				resourceLootDrops.isOn 		= cd.lootDropResources;
			
				// The toggle is on only when the manager's campaignData has StartLocation_Map.
				startUseMapStartField.isOn 	= campaignEditorManager.campaignData.startLocation == GameOptions.StartLocation.StartLocation_Map;

				// Mirrors formChangeDelegate: a map start shows the starmap's starting system,
				// anything else shows the stored startLocationSystem.
				if(startUseMapStartField.isOn 
					&& campaignEditorManager.campaignStarmap != null
					&& campaignEditorManager.campaignStarmap.startingSystem != null
				)
				{
					startField.text = campaignEditorManager.campaignStarmap.startingSystem.refName;
				}
				else{
					startField.text 			= campaignEditorManager.campaignData.startLocationSystem;
				}


				startArrivingFromField.text = cd.startingFleetArrivedFrom;
				// The button label shows the fleet size, e.g. "Edit... (3 ships)" for three
				// entries.
				startingFleetField.text 	= "Edit... (" + cd.startingFleet.Count.ToString()+" ships)";

				// Cleared before the child list controllers are initialised, so edits after this
				// point reach the data again.
				_formIsBeingManaged = false;

				objectivesListController.init(cd, campaignEditorManager.state);
				triggersListController.init(cd, campaignEditorManager.state);

				// init with data
				itemGroupsListController.init(cd);

			}else{
				campaignData = null;
			}
		}

		/// <summary>
		/// Lets other form elements mark the campaign file dirty without going through
		/// formChangeDelegate.
		/// </summary>
		public void registerChange()
		{
			campaignEditorManager.setFileDirty(true);
		}



		public void selectStartingSystemClick()
		{
			selectionMode = SelectionModes.SelectStart;
			campaignEditorManager.starmapModalContainer.init("Select a starting system");
			campaignEditorManager.starmapModalContainer.gameObject.SetActive(true);
		}


		public void selectArrivingSystemClick()
		{
			selectionMode = SelectionModes.SelectArriveFrom;
			campaignEditorManager.starmapModalContainer.init("Select a system to arrive from");
			campaignEditorManager.starmapModalContainer.gameObject.SetActive(true);
		}



		/// <summary>
		/// Uses mode None, so clicking a system in this modal only views it and assigns nothing.
		/// </summary>
		public void showStarmapClick()
		{
			selectionMode = SelectionModes.None;
			campaignEditorManager.starmapModalContainer.init("Campaign starmap");
			campaignEditorManager.starmapModalContainer.gameObject.SetActive(true);
		}

		/// <summary>
		/// Handles a system clicked in the starmap modal according to selectionMode, which is reset
		/// to None in both cases. The modal closes only when the manager has a starmap.
		/// </summary>
		public void selectStarSystem(StarSystem starSystem, bool isChangedSelection = false)
		{
			switch(selectionMode)
			{
				case SelectionModes.SelectStart:
					selectionMode = SelectionModes.None;
					startField.text = starSystem.refName;
					// Turning the map-start toggle off lets formChangeDelegate store the picked
					// system as a Remote start instead of overwriting the label with the map's
					// starting system.
					startUseMapStartField.isOn = false;
			
					if(campaignEditorManager.campaignStarmap != null)
					{
						campaignEditorManager.starmapModalContainer.gameObject.SetActive(false);
						StarSystem checkStarSystem = campaignEditorManager.campaignStarmap.findByRefName(startArrivingFromField.text);
						// The arrival system must be linked to the new start. For example, if the
						// start is A and arrival is B, picking C with no link to B clears the
						// arrival field.
						if(checkStarSystem == null || !starSystem.links.Contains(checkStarSystem))
						{
							startArrivingFromField.text = "";

							formChangeDelegate();
						}
					}

					formChangeDelegate();
					break;

				case SelectionModes.SelectArriveFrom:
					selectionMode = SelectionModes.None;
					
					if(campaignEditorManager.campaignStarmap != null)
					{
						campaignEditorManager.starmapModalContainer.gameObject.SetActive(false);
						StarSystem checkStarSystem = campaignEditorManager.campaignStarmap.findByRefName(startField.text);
						// An arrival pick is accepted only if the current start exists on the
						// starmap and links to the picked system; otherwise nothing changes.
						if(checkStarSystem != null && checkStarSystem.links.Contains(starSystem))
						{

							startArrivingFromField.text = starSystem.refName;

							formChangeDelegate();
						}
					}
					break;

			}
		}


		// -----
		// Fleet editor buttons
		// -----
		public void fleetEditorButtonClickHandler(  )
		{
			fleetEditorController.init("Edit starting fleet", this, campaignEditorManager.campaignData.startingFleet, true, false, false, true, false, false);
		}


		// -----
		// Tech editor buttons
		// -----
		public void techEditorButtonClickHandler(  )
		{
			techEditorController.init(this, campaignEditorManager.campaignData.startingTech, campaignEditorManager.state, "Set starting tech", true, false, false);
		}


		/// <summary>
		/// Rebuilds startingFleet from scratch by expanding each group into count entries. For
		/// example, groups {X, 2} and {Y, 1} give [X, X, Y]; a group whose count is 0 adds nothing.
		/// </summary>
		public void recieveFleetData(ItemGroupData ships)
		{
			campaignEditorManager.campaignData.startingFleet = new List<ShipPresetData>();
			for(int i = 0; i < ships.items.Count; i++)
			{
				for(int j = 0; j < ships.items[i].count; j++)
				{
					campaignEditorManager.campaignData.startingFleet.Add(ships.items[i].shipPresetData);
				}
			}
			startingFleetField.text 	= "Edit... (" + campaignEditorManager.campaignData.startingFleet.Count.ToString()+" ships)";
			campaignEditorManager.setFileDirty(true);
		}

		/// <summary>
		/// Replaces the starting tech with the list handed back by the tech editor.
		/// </summary>
		public void recieveTechData(List<JALNERO.Data.GameState.StateData.TechFactionData> techFactionData)
		{
			campaignEditorManager.campaignData.startingTech = techFactionData;
			campaignEditorManager.setFileDirty(true);
		}

		/// <summary>
		/// Always returns a new, empty list.
		/// </summary>
		public List<StarFleet> getSelectedFleets( )
		{
			return new List<StarFleet>();
		}
	}
}
