/*
 * Edits the star system selected in the starmap editor. selectStarSystem copies the system into
 * the form while _formIsBeingManaged is set, so the change listeners that Start attaches ignore
 * those writes. After that, every user edit runs formChangeDelegate, which writes the whole form
 * back into the StarSystem, marks the file dirty and redraws the hub on starMapUI. OnEnable
 * rebuilds the owner dropdown and indexToFactionId from the active factions, and both directions
 * of the form depend on that map. The receiveLoadedFile and recieveFleetData requester methods
 * store a chosen mission file and a chosen starting fleet on the selected system.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

using JALNERO.UI.CampaignManager.Starmap;
using JALNERO.UI.Editors.Shared;
using JALNERO.UI.Common.Starmap;
using JALNERO.Data;
using JALNERO.Data.Pages.Space;
using JALNERO.Editors.UI.CommonFormElements.Replacements;
using JALNERO.Editors.UI.Files;
using JALNERO.Editors.UI.Starmap;
using JALNERO.Core.Starmap;
using JALNERO.Editors.UI.Fleet;

namespace JALNERO.UI.Editors.Starmap
{
    public class HubEditorController : MonoBehaviour, IFileRequester, IHubDataDisplayer, IFleetRequester
    {
        public StarmapEditorManager starmapEditorManager;
        public LoadBoxController loadBoxController;
        public FleetEditorController fleetEditorController;

        /// <summary>
        /// The current selection, or null when nothing is selected; nearly every handler below
        /// reads it, and formChangeDelegate does nothing while it is null.
        /// </summary>
        public StarSystem starSystem;
        public StarmapUI starMapUI;

        public GameObject nothingSelectedMessage;
        public GameObject formContainer;

        /// <summary>
        /// Guards addEventsToForm so that each form control gets its change listener only once.
        /// </summary>
        bool _formEventsAdded = false;
        /// <summary>
        /// While true, formChangeDelegate ignores listener calls, so programmatic form fills are
        /// not written back into the star system.
        /// </summary>
        bool _formIsBeingManaged = false;
        /// <summary>
        /// Created in Start; loadHandler uses it to get the shortcut folders for the load dialog.
        /// </summary>
        JALNERO.Sys.Paths paths;

        [Header("Form elements")]
        public InputField nameField;
        public InputField xPosField;
        public InputField yPosField;
        public InputField sizeField;
        public Toggle visibleField;
        public Toggle usableField;
        public Toggle spawnField;
        public Toggle buildStationField;
        public GBDropdown spaceField;
        public TextMeshProUGUI missionField;
        /// <summary>
        /// Holds one clone per LocationEffect.list entry, filled in Start; their checkboxes mirror
        /// the selected system's locationEffects.
        /// </summary>
        public List<LocationEffectFormItem> locationEffectFormItems = new List<LocationEffectFormItem>();
        public Button setStartButton;
        public GBDropdown itemOwnerField;
        public TextMeshProUGUI populateItemsField;

        public GameObject deleteButton;
        public GameObject deleteButtonConfirm;
        public GameObject deleteButtonCancel;
        public GameObject cannotDeleteMessage;

        /// <summary>
        /// The hidden source object that each location effect row is cloned from.
        /// </summary>
        public LocationEffectFormItem locationEffectFormItemTemplate;

        /// <summary>
        /// Maps the dropdown row index to a faction ID.
        /// </summary>
        Dictionary<int, int> indexToFactionId;

        // REGION Life cycle events ------------------------------------------

        void Start()
        {
            // The template is hidden so that it never shows as a row itself.
            locationEffectFormItemTemplate.gameObject.SetActive(false);
            paths = new Sys.Paths();
            // The message stays visible until selectStarSystem receives a non-null system.
            nothingSelectedMessage.SetActive(true);

            // Can't set this at edit, as it uses SpaceData database, which is not fully populated then.
            spaceField.options = new List<TMP_Dropdown.OptionData>();
            // Option texts are SpaceData prefab names, and getSpaceDataOption and
            // formChangeDelegate both match on that text, so the dropdown and the data have to
            // stay in step.
            List<SpaceData> spaceDatas = SpaceData.list.Values.ToList();
            for (int i = 0; i < spaceDatas.Count; i++)
                spaceField.options.Add(new TMP_Dropdown.OptionData(spaceDatas[i].prefabName));

            // Location effects
            foreach (KeyValuePair<string, LocationEffect> locationEffect in LocationEffect.list)
            {
                // Builds one checkbox row per known location effect.
                LocationEffectFormItem lefi = UIController.createFromTemplate<LocationEffectFormItem>(locationEffectFormItemTemplate.gameObject, true, true);
                lefi.init(locationEffect.Value);
                locationEffectFormItems.Add(lefi);
            }

            // GetComponentsInChildren skips inactive objects by default, so the container is
            // briefly activated to let addEventsToForm find every control, then hidden again until
            // something is selected.
            formContainer.SetActive(true);
            addEventsToForm();
            formContainer.SetActive(false);
        }

        private void OnEnable()
        {
            // Faction options (only loaded when this form is shown, as faction data might change between sessions)
            // NOTE: We need the options, but a way to get back the faction ID from the index within the options. We create a dictionary to do
            // this. It only adds active factions however, so the values aren't the same as the indexes.
            itemOwnerField.options = new List<TMP_Dropdown.OptionData>();
            indexToFactionId = new Dictionary<int, int>();
            // Example: factions [id 3 active, id 5 inactive, id 7 active] give two options and the
            // map {0→3, 1→7}, so row 1 stands for faction 7.
            for (int i = 0; i < starmapEditorManager.state.factionStates.factionDataCollection.factions.Count; i++)
            {
                if (starmapEditorManager.state.factionStates.factionDataCollection.factions[i].active)
                {
                    indexToFactionId.Add(itemOwnerField.options.Count, starmapEditorManager.state.factionStates.factionDataCollection.factions[i].factionId);
                    itemOwnerField.options.Add(new TMP_Dropdown.OptionData(starmapEditorManager.state.factionStates.factionDataCollection.factions[i].name));
                }
            }
        }

        // REGION Form events ------------------------------------------------

        void addEventsToForm()
        {
            // Listeners call formChangeDelegate on any value change of any InputField, Toggle or
            // GBDropdown under formContainer.
            if (!_formEventsAdded)
            {
                InputField[] inputfields = formContainer.GetComponentsInChildren<InputField>();
                for (int i = 0; i < inputfields.Length; i++)
                    inputfields[i].onValueChanged.AddListener(delegate { formChangeDelegate(); });

                Toggle[] toggles = formContainer.GetComponentsInChildren<Toggle>();
                for (int i = 0; i < toggles.Length; i++)
                    toggles[i].onValueChanged.AddListener(delegate { formChangeDelegate(); });

                GBDropdown[] dropdowns = formContainer.GetComponentsInChildren<GBDropdown>();
                for (int i = 0; i < dropdowns.Length; i++)
                    dropdowns[i].onValueChanged.AddListener(delegate { formChangeDelegate(); });

                _formEventsAdded = true;
            }
        }

        /// <summary>
        /// Writes the whole form back on each call rather than only the field that changed, so one
        /// keystroke also re-reads every other control.
        /// </summary>
        public void formChangeDelegate()
        {
            if (starSystem != null && !_formIsBeingManaged)
            {
                // Record the new data
                starSystem.name = nameField.text;
                // Empty or half-typed text such as "-" or "" keeps the stored number.
                float x, y, size;
                // float.TryParse and the ToString calls in selectStarSystem both use the current
                // culture, so text written into the fields parses back to the same number.
                starSystem.coords = new Vector2(float.TryParse(xPosField.text, out x) ? x : starSystem.coords.x, float.TryParse(yPosField.text, out y) ? y : starSystem.coords.y);
                starSystem.mapSize = float.TryParse(sizeField.text, out size) ? size : starSystem.mapSize;
                starSystem.isVisibleOnStarmap = visibleField.isOn;
                starSystem.isUsable = usableField.isOn;
                starSystem.shipsCanSpawnHere = spawnField.isOn;
                starSystem.canBuildStationHere = buildStationField.isOn;
                // The selected option's text is a SpaceData prefabName, and that name is the
                // lookup key.
                starSystem.spaceData = SpaceData.find<SpaceData>(spaceField.options[spaceField.value].text);
                // The dropdown row is translated to a faction ID; in the OnEnable example, row 1
                // becomes faction 7.
                starSystem.populateItemsOwnerId = indexToFactionId[itemOwnerField.value];

                // Syncs each checkbox with the list: a ticked effect is added if it is absent, and
                // an unticked one is removed if it is present, so the list never holds duplicates.
                for (int i = 0; i < locationEffectFormItems.Count; i++)
                {
                    if (locationEffectFormItems[i].checkBox.isOn)
                    {
                        if (!starSystem.locationEffects.Contains(locationEffectFormItems[i].locationEffect))
                        {
                            starSystem.locationEffects.Add(locationEffectFormItems[i].locationEffect);
                        }
                    }
                    else
                    {
                        if (starSystem.locationEffects.Contains(locationEffectFormItems[i].locationEffect))
                        {
                            starSystem.locationEffects.Remove(locationEffectFormItems[i].locationEffect);
                        }
                    }
                }

                // The file is marked dirty on every listener call, even when the new value equals
                // the old one.
                starmapEditorManager.setFileDirty(true);

                // Update star map
                starMapUI.updateStarSystem(starSystem); // Updates position of both hub image & ship image.

                // Update StarSystem script state
                starMapUI.findHub(starSystem).updateState();

                // Update line linkages
                starMapUI.findHub(starSystem).updateLinkLines();
            }
        }

        /// <summary>
        /// Only writes a log line; it changes no editor state.
        /// </summary>
        public void OnPointerDownDelegate(UnityEngine.EventSystems.PointerEventData data)
        {
            Debug.Log("OnPointerDownDelegate called.");
        }

        // REGION level editor events ----------------------------------------

        public void selectStarSystem(StarSystem newStarSystem, bool isChangedSelection = false)
        {
            // A null argument hides the form, clears the selection and removes the highlight; any
            // other system fills the form and highlights it on the map.
            if (newStarSystem != null)
            {
                // Each new selection starts from the plain delete button, with no pending confirm
                // or cannot-delete message.
                resetDeleteButtons();

                formContainer.SetActive(true);
                nothingSelectedMessage.SetActive(false);

                // Prevent updating of form causing an update of the star map.
                _formIsBeingManaged = true;

                // This must be assigned before getSpaceDataOption below, which reads starSystem
                // rather than newStarSystem.
                starSystem = newStarSystem;

                // NOTE: While we can set a GBDropdown to use a value from one from a factiondata collection, the actual data won't have the
                // correct faction set, so we set workable options beforehand.

                // Pre-supplied data
                nameField.text = newStarSystem.name;
                // Each assignment here fires a listener, and the flag set above makes
                // formChangeDelegate ignore it; without the flag, the first write would save a
                // half-filled form over the system.
                xPosField.text = newStarSystem.coords.x.ToString();
                yPosField.text = newStarSystem.coords.y.ToString();
                sizeField.text = newStarSystem.mapSize.ToString();
                visibleField.isOn = newStarSystem.isVisibleOnStarmap;
                usableField.isOn = newStarSystem.isUsable;
                spawnField.isOn = newStarSystem.shipsCanSpawnHere;
                buildStationField.isOn = newStarSystem.canBuildStationHere;
                // If the system's SpaceData is not among the options, the first option is shown.
                spaceField.value = getSpaceDataOption(starSystem.spaceData);

                if (newStarSystem.missionData != null)
                    missionField.text = newStarSystem.missionData.refName;
                else
                    missionField.text = "[none]";

                // Special handling - set start button
                if (starmapEditorManager.getStart() == newStarSystem)
                {
                    // The current start system cannot be set as start again, so the button is
                    // disabled for it.
                    setStartButton.interactable = false;
                }
                else
                {
                    setStartButton.interactable = true;
                }

                // Special handling - items it comes with
                foreach (var item in indexToFactionId)
                {
                    // Finds the dropdown row for the owner ID; if the owner is not an active
                    // faction, the dropdown keeps its previous row.
                    if (item.Value == newStarSystem.populateItemsOwnerId)
                        itemOwnerField.value = item.Key;
                }
                // The count is per ship, because recieveFleetData stores one list entry for each
                // ship.
                populateItemsField.text = "Edit... (" + newStarSystem.populateItems.Count.ToString() + " ships)";

                for (int i = 0; i < locationEffectFormItems.Count; i++)
                {
                    locationEffectFormItems[i].checkBox.isOn = starSystem.locationEffects.Contains(locationEffectFormItems[i].locationEffect);
                }

                // Cleared only after every control has been written, so later user edits are saved
                // again.
                _formIsBeingManaged = false;

                // Update star map to show selection
                starMapUI.highlightStarSystem(starSystem);
            }
            else
            {
                // Hide form
                formContainer.SetActive(false);
                // With no selection, formChangeDelegate ignores any further listener calls.
                starSystem = null;

                starMapUI.highlightStarSystem(null);
            }
        }
        public void setStart()
        {
            // refreshSelectedHub then refills the form, which disables setStartButton now that
            // this system is the start.
            starmapEditorManager.setStart(starSystem);
            starmapEditorManager.setFileDirty(true);
            refreshSelectedHub();
        }

        /// <summary>
        /// A linear search by prefabName that returns the first matching row, or 0 when none
        /// matches.
        /// </summary>
        public int getSpaceDataOption(SpaceData spaceData)
        {
            for (int i = 0; i < spaceField.options.Count; i++)
            {
                if (spaceField.options[i].text == spaceData.prefabName)
                    return i;
            }
            return 0;
        }

        public void loadHandler()
        {
            // The "Custom missions" key must be present in the returned shortcuts; the directory
            // is created from it.
            Dictionary<string, string> quickPaths = paths.getMissionPaths(true);
            System.IO.Directory.CreateDirectory(quickPaths["Custom missions"]);
            // Makes sure the custom missions folder, one of the dialog's shortcuts, exists; the dialog opens on the package's missions.
            loadBoxController.init("Load mission", starmapEditorManager.editorLauncherManager.campaignPackage.missionPath, this, "*." + MissionData.extension, quickPaths, LoadBoxController.FileboxMode.Open, loadCustomPreview: true);
        }

        /// <summary>
        /// Parses only the first JSON object in the file into a new MissionData, attaches it to the
        /// selected system and updates the mission label directly instead of refilling the form.
        /// </summary>
        public void receiveLoadedFile(System.IO.FileInfo file)
        {
            List<Defective.JSON.JSONObject> missionJsons = GameData.load<MissionData>(file);
            MissionData newMissionData = new MissionData();
            newMissionData.parse(missionJsons[0]);
            missionField.text = newMissionData.refName;
            starSystem.missionData = newMissionData;
            starmapEditorManager.setFileDirty(true);
        }

        /// <summary>
        /// Shows the same "[none]" label that selectStarSystem uses for a system without a mission.
        /// </summary>
        public void clearMission()
        {
            missionField.text = "[none]";
            starSystem.missionData = null;
            starmapEditorManager.setFileDirty(true);
        }

        public StarSystem getSelectedStarSystem()
        {
            return starSystem;
        }

        /// <summary>
        /// Re-runs selectStarSystem on the current selection; with no selection, it just hides the
        /// form.
        /// </summary>
        public void refreshSelectedHub()
        {
            selectStarSystem(starSystem);
        }

        /// <summary>
        /// Toggles a link between the selected system and the given one: an absent link is added,
        /// an existing one is removed. Acting on the selected system itself only redraws it. A
        /// selection is expected.
        /// </summary>
        public void secondaryAction(StarSystem actionStarSystem)
        {
            if (starSystem != actionStarSystem)
            {
                if (!starSystem.links.Contains(actionStarSystem))
                {
                    starSystem.addLink(actionStarSystem);
                }
                else
                {
                    // Removing a link clears it from starMapUI's drawn links as well as from the
                    // data.
                    starMapUI.links.remove(starSystem, actionStarSystem);
                    starSystem.removeLink(actionStarSystem);
                }
                starmapEditorManager.setFileDirty(true);
            }

            // Ensure both hubs have accurate state graphic.
            starMapUI.updateStarSystem(starSystem);
        }

        /// <summary>
        /// A system that the campaign package still references by refName gets the cannot-delete
        /// message; otherwise the confirm and cancel buttons appear.
        /// </summary>
        public void CheckDeleteIsSafe()
        {
            StarmapCheck starmapCheck = new StarmapCheck();

            // Check if this star system is referenced within the campaign
            if (starmapCheck.StarSystemIsReferenced(starSystem.refName, starmapEditorManager.editorLauncherManager.campaignPackage))
                showCannotDelete();
            else
                showDeleteConfirm();
        }

        /// <summary>
        /// The delete button stays available and the message explains the refusal.
        /// </summary>
        public void showCannotDelete()
        {
            deleteButton.SetActive(true);
            deleteButtonConfirm.SetActive(false);
            deleteButtonCancel.SetActive(false);
            cannotDeleteMessage.SetActive(true);
        }

        /// <summary>
        /// Swaps the delete button for confirm and cancel until one of them is chosen.
        /// </summary>
        public void showDeleteConfirm()
        {
            deleteButton.SetActive(false);
            deleteButtonConfirm.SetActive(true);
            deleteButtonCancel.SetActive(true);
            cannotDeleteMessage.SetActive(false);
        }

        /// <summary>
        /// The resting state: only the delete button is shown.
        /// </summary>
        public void resetDeleteButtons()
        {
            deleteButton.SetActive(true);
            deleteButtonConfirm.SetActive(false);
            deleteButtonCancel.SetActive(false);
            cannotDeleteMessage.SetActive(false);
        }

        /// <summary>
        /// The system is deleted while starSystem still refers to it, and only then is the
        /// selection cleared, which hides the form and the highlight.
        /// </summary>
        public void deleteSelectedHub()
        {
            resetDeleteButtons();
            starmapEditorManager.deleteStarSystem(starSystem);
            selectStarSystem(null);
            starmapEditorManager.setFileDirty(true);
        }

        // REGION IFileRequester events --------------------------------------

        public void receiveSaveFilename(string fullName)
        {
        }

        /// <summary>
        /// Only marks the starmap file dirty; the form is not refilled.
        /// </summary>
        public void registerChange()
        {
            starmapEditorManager.setFileDirty(true);
        }

        public void fleetEditorButtonClickHandler()
        {
            // Passes the system's current populateItems and this controller as the fleet
            // requester.
            fleetEditorController.init("Edit starting fleet",
                                       this,
                                       starSystem.populateItems,
                                       true,
                                       false,
                                       false,
                                       true,
                                       false,
                                       false);
        }

        public void receiveLoadedFile(AssetBundleFileInfo file)
        {
        }

        public void receiveLoadedFile(System.IO.DirectoryInfo file)
        {
        }

        // IFleetReqester ------------------------------------------------

        public void recieveFleetData(ItemGroupData ships)
        {
            // Rebuilds the list from scratch, adding each group entry once per its count; entries
            // (A, 2) and (B, 1) give [A, A, B], shown as "Edit... (3 ships)".
            starSystem.populateItems = new List<ShipPresetData>();
            for (int j = 0; j < ships.items.Count; j++)
                for (int k = 0; k < ships.items[j].count; k++)
                    starSystem.populateItems.Add(ships.items[j].shipPresetData);

            populateItemsField.text = "Edit... (" + starSystem.populateItems.Count.ToString() + " ships)";
            starmapEditorManager.setFileDirty(true);
        }

        /// <summary>
        /// Always returns a new empty list.
        /// </summary>
        public List<StarFleet> getSelectedFleets()
        {
            return new List<StarFleet>();
        }
    }
}
