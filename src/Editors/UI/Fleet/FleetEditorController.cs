/*
 * Builds and runs a fleet editing panel. Several init overloads turn a list of ship references,
 * hulls or presets into an ItemGroupData of grouped entries. The last overload then creates one
 * Ship row per entry, under either a vertical list when loadouts are editable or a grid when only
 * hulls are chosen. Rows call back into this controller to ask whether a station may be chosen and
 * to remove themselves, and the add buttons append rows with default hulls. submitFleet collects
 * each row's item data, in row order, into the ItemGroupData it was given, hands it to the stored
 * IFleetRequester, raises an editor change event and hides the panel. init must run before adding,
 * submitting or station checks, since it creates the row list and stores the requester.
 */
using JALNERO.UI;
using JALNERO.UI.Animation;
using JALNERO.Data;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace JALNERO.Editors.UI.Fleet
{

    public class FleetEditorController : MonoBehaviour
    {
        /// <summary>
        /// Live rows in display order; submitFleet emits items in this order, and init destroys and
        /// clears them when the panel is reused.
        /// </summary>
        public List<Ship> ships;
        public GameObject fleetEditorUI;
        public GameObject shipTemplate;
        public GameObject addShipButton;
        public GameObject addShipButtonGrid;
        private IFleetRequester fleetRequester;

        private bool useCounters;
        private bool useDisplayName;
        private bool includeFighters;
        private bool allowMultipleStations;
        public InputField displayNameField;
        public TextPrinter title;
        /// <summary>
        /// The ItemGroupData passed to the last init overload, kept by reference and null for a new
        /// fleet; submitFleet clears and refills its items, so the caller's object is changed in
        /// place and then also handed to the requester.
        /// </summary>
        private ItemGroupData missionItemGroupData;

        private bool allowLoadoutEdit = true;


        public GameObject verticalList;
        public GameObject gridList;
        private void Awake()
        {
            // Hidden so the template itself never shows as a row; rows are made from it by
            // createFromTemplate.
            shipTemplate.SetActive(false);
        }

        /// <summary>
        /// Only each reference's prefab name is copied into a new preset before grouping.
        /// existingShips is iterated without a null check, so this overload needs a list; only the
        /// ItemGroupData overload accepts null.
        /// </summary>
        public void init(string title, IFleetRequester fleetRequester, List<ShipDataReference> existingShips = null, bool useCounters = false, bool useDisplayName = false,bool singleMode=false,bool allowLoadoutEdit = true, bool includeFighters = false, bool allowMultipleStations=false)
        {
            List<ShipPresetData> shipPresetDatas = new List<ShipPresetData>();

            for (int i = 0; i < existingShips.Count; i++)
            {
                ShipPresetData shipPresetData = new ShipPresetData();
                shipPresetData.shipPrefabName = existingShips[i].shipDataPrefabName;
                shipPresetDatas.Add(shipPresetData);
            }

            init(title, fleetRequester, shipPresetDatas, useCounters, useDisplayName, singleMode, allowLoadoutEdit, includeFighters, allowMultipleStations);
        }

        /// <summary>
        /// Same conversion from hulls, copying each prefabName; here too the list must not be null.
        /// </summary>
        public void init(string title, IFleetRequester fleetRequester, List<ShipData> existingShips = null, bool useCounters = false, bool useDisplayName = false, bool singleMode = false, bool allowLoadoutEdit = true, bool includeFighters = false, bool allowMultipleStations = false)
        {
            List<ShipPresetData> shipPresetDatas = new List<ShipPresetData>();
            for (int i = 0; i < existingShips.Count; i++)
            {
                ShipPresetData shipPresetData = new ShipPresetData();
                shipPresetData.shipPrefabName = existingShips[i].prefabName;
                shipPresetDatas.Add(shipPresetData);
            }

            init(title, fleetRequester, shipPresetDatas, useCounters, useDisplayName, singleMode, allowLoadoutEdit, includeFighters, allowMultipleStations);
        }

        /// <summary>
        /// Merges presets that Matches reports equal into counted entries, e.g. presets [A, A, B]
        /// become items A with count 2 and B with count 1, each item keeping the first preset
        /// object of its group.
        /// </summary>
        public void init(string title, IFleetRequester fleetRequester, List<ShipPresetData> existingShips = null, bool useCounters = false, bool useDisplayName = false, bool singleMode = false, bool allowLoadoutEdit = true, bool includeFighters = false, bool allowMultipleStations = false)
        {
            this.useCounters = useCounters;
            this.useDisplayName = useDisplayName;

            //Regroup ships by ones which are the same
            ItemGroupData localItemGroup = new ItemGroupData();

            for (int i = 0; i < existingShips.Count; i++)
			{
                bool matched = false;
                for (int j = 0; j < localItemGroup.items.Count; j++)
                {
                    // The matched flag ensures a preset is counted into at most one group.
                    if (!matched)
                    {
                        if (localItemGroup.items[j].shipPresetData.Matches(existingShips[i]))
                        {
                            localItemGroup.items[j].count++;
                            matched = true;
                        }
                    }
                }
                if (!matched)
				{
					ItemGroupData.ItemData newItem = new ItemGroupData.ItemData();
					newItem.shipPresetData = existingShips[i];
					newItem.count = 1;
					localItemGroup.items.Add(newItem);
				}
			}

            init(title, fleetRequester, localItemGroup, useCounters, useDisplayName, singleMode, allowLoadoutEdit, includeFighters, allowMultipleStations);
        }

        /// <summary>
        /// Resets the panel for a new edit: stores the options, fills the display name, replaces
        /// all rows with one per entry and picks the list layout and button visibility. A null
        /// existingShips opens an empty fleet.
        /// </summary>
        public void init(string title, IFleetRequester fleetRequester, ItemGroupData existingShips = null, bool useCounters = false, bool useDisplayName = false,bool singleMode=false, bool allowLoadoutEdit=true, bool includeFighters=false, bool allowMultipleStations=false)
        {

            this.missionItemGroupData = existingShips;
            this.useCounters = useCounters;
            this.useDisplayName = useDisplayName;
            this.allowLoadoutEdit = allowLoadoutEdit;
            this.includeFighters = includeFighters;
            this.allowMultipleStations = allowMultipleStations;

            this.title.setText(title);
            fleetEditorUI.SetActive(true);

            if (this.useDisplayName)
            {
                displayNameField.gameObject.SetActive(true);
                displayNameField.text = existingShips != null ? existingShips.displayName : "";
            }
            else
            {
                displayNameField.gameObject.SetActive(false);
            }

            // Rows left from an earlier init are destroyed so a reused panel starts from the given
            // data only.
            if (ships == null)
            {
                ships = new List<Ship>();
            }
            else
            {
                for (int i = 0; i < ships.Count; i++)
                {
                    GameObject.Destroy(ships[i].gameObject);
                }
                ships.Clear();
            }

            if (existingShips != null) //For cases where it's a new fleet it will pass null
            {
                for (int i = 0; i < existingShips.items.Count; i++)
                {
                    // Each row receives the entry object itself, so its count and loadout edits
                    // write straight into that ItemData.
                    Ship ship = UIController.createFromTemplate<Ship>(shipTemplate, true, true);
                    if (allowLoadoutEdit)
                    {
                        ship.transform.SetParent(verticalList.transform);
                    }
                    else
                    {
                        ship.transform.SetParent(gridList.transform);
                    }
                    // Existing rows always offer stations, so a loaded fleet keeps the stations it
                    // holds; a later hull change is held to allowsStation.
                    ship.init(this, existingShips.items[i], useCounters, singleMode, allowLoadoutEdit, includeFighters, true);
                    ships.Add(ship);
                }

                // Moved behind the new rows so both add buttons stay last among their siblings.
                addShipButton.transform.SetAsLastSibling();
                addShipButtonGrid.transform.SetAsLastSibling();
            }

            this.fleetRequester = fleetRequester;

            // Single mode offers no way to add rows; its rows also hide their delete buttons.
            if (singleMode)
            {
                addShipButton.SetActive(false);
                addShipButtonGrid.SetActive(false);
            }
            else
            {
                addShipButton.SetActive(true);
                addShipButtonGrid.SetActive(true);
            }

            // Only the container matching allowLoadoutEdit is shown, the same one the rows were
            // parented to.
            if (allowLoadoutEdit)
            {
                verticalList.SetActive(true);
                gridList.SetActive(false);
            }
            else
            {
                verticalList.SetActive(false);
                gridList.SetActive(true);
            }
        }

        /// <summary>
        /// Scans every row except the one passed in, whose hull may be about to change, and reports
        /// whether any selected hull is a station; rows with no selected hull are skipped.
        /// </summary>
        public bool StationIsPresent(Ship except = null)
        {
            for (int i = 0; i < ships.Count; i++)
            {
                //Can't add station when one already exists
                if (ships[i] != except && ships[i].getSelectedShipData() != null && ships[i].getSelectedShipData().isStation)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Whether ship may be made a station: multiple stations are allowed, or no other row holds one.
        /// </summary>
        public bool allowsStation(Ship ship)
        {
            return allowMultipleStations || !StationIsPresent(ship);
        }

        /// <summary>
        /// A new row gets null item data, so it starts on the first hull in its list with that
        /// hull's default loadout. Passing null to allowsStation counts every existing row, so with
        /// one station present and multiples off, stations are left out of the new row's list.
        /// </summary>
        public void addShipButtonClickHandler()
        {
            Ship newShip = UIController.createFromTemplate<Ship>(shipTemplate, true, true);
            if (allowLoadoutEdit)
            {
                newShip.transform.SetParent(verticalList.transform);
            }
            else
            {
                newShip.transform.SetParent(gridList.transform);
            }
            // New rows offer stations only if multiples are allowed or none is present yet; a
            // row's later hull change is held to the same rule.
            newShip.init(this, null, useCounters, false, allowLoadoutEdit, includeFighters, allowsStation(null));
            ships.Add(newShip);
            addShipButton.transform.SetAsLastSibling();
            addShipButtonGrid.transform.SetAsLastSibling();
        }


        /// <summary>
        /// Called by a row's delete button; taking the row out of ships is what keeps it out of the
        /// next submitFleet.
        /// </summary>
        public void removeShip(Ship ship)
        {
            ships.Remove(ship);
            GameObject.Destroy(ship.gameObject);
        }

        /// <summary>
        /// Rebuilds the item list from the rows, so deleted rows vanish and a row whose hull was
        /// changed contributes its new ItemData object.
        /// </summary>
        public void submitFleet()
        {
            if(missionItemGroupData == null)
            {
                missionItemGroupData = new ItemGroupData();
            }
            else
            {
                missionItemGroupData.items.Clear();
            }

            for (int i = 0; i < ships.Count; i++)
            {
                missionItemGroupData.items.Add(ships[i].getMissionItemData());
            }

            // Without the name field the stored displayName is left as it was.
            if (useDisplayName)
            {
                missionItemGroupData.displayName = displayNameField.text;
            }
            // The requester gets the data before the editor event fires and before the panel is
            // hidden.
            fleetRequester.recieveFleetData(missionItemGroupData);

            Service<JALNERO.Editors.Events.EditorEvents>.GetInstance().FireMissionItemGroupDataChange(missionItemGroupData);

            fleetEditorUI.SetActive(false);
        }
    }
}
