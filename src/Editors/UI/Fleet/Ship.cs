/*
 * Runs one row of the fleet editor: a dropdown of eligible hulls, an optional count field, a
 * delete button and, when loadouts are editable, one slot widget per hull slot and hangar bay. The
 * row holds one ItemGroupData.ItemData. Choosing a hull replaces it with a copy of that hull's
 * default loadout, while an entry passed to init is adopted by reference and edited in place. The
 * set and clear methods write turrets, modules and fighters into it by port or hangar slot, and
 * the controller reads it back with getMissionItemData on submit. Station choices are checked
 * against the owning FleetEditorController.
 */
using JALNERO.Data;
using JALNERO.UI;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace JALNERO.Editors.UI.Fleet
{
	public class Ship : MonoBehaviour
	{
		/// <summary>
		/// The entry this row edits; replaced wholesale by configureForm(ShipData) and read by the
		/// controller on submit.
		/// </summary>
		public ItemGroupData.ItemData missionItemData;
		public GameObject slotTemplate;
		public Dropdown shipDropDown;
		public Image shipImage;
		/// <summary>
		/// Parallel to the dropdown options: option i shows optionNameMapping[i], so the dropdown
		/// value indexes this list.
		/// </summary>
		public List<ShipData> optionNameMapping;
		public List<ShipSlot> shipSlots;
		private FleetEditorController fleetEditorController;
		private bool useCounter;
		public GameObject countContainer;
		public InputField countField;
		public GameObject deleteButton;
		public GameObject slotsList;

		private bool includeFighters;
		private bool includeStations;
		private bool allowLoadoutEdit = true;

		private void Awake()
		{
			slotTemplate.SetActive(false);
		}
		public void init(FleetEditorController fleetEditorController, ItemGroupData.ItemData incomingMissionItemData = null, bool useCounter = false, bool singleMode = false,bool allowLoadoutEdit=true, bool includeFighters = false, bool includeStations=true)
		{
			// Listeners are removed first and only re-added at the end, so setting the dropdown
			// value while configuring does not run the change handler, and calling init again does
			// not stack handlers.
			shipDropDown.onValueChanged.RemoveAllListeners();

			this.useCounter = useCounter;
			this.fleetEditorController = fleetEditorController;
			this.allowLoadoutEdit = allowLoadoutEdit;
			this.includeFighters = includeFighters;
			this.includeStations = includeStations;

			//make sure ship list is updated before setting optionNameMapping
			List<ShipData> shipList = getShipList();
			optionNameMapping = new List<ShipData>(shipList);
			shipSlots = new List<ShipSlot>();

			List<string> dropDownNames = new List<string>();

			for (int i = 0; i < shipList.Count; i++)
			{
				dropDownNames.Add(shipList[i].displayName);

				// With no incoming entry the row starts on the first eligible hull; with an empty
				// hull list no hull is chosen.
				if (i == 0 && incomingMissionItemData == null)
				{
					//First item selected by default
					configureForm(shipList[i]);
				}

			}
			shipDropDown.options.Clear();
			shipDropDown.AddOptions(dropDownNames);

			// Configured after the options are added, so the dropdown value can point at the
			// incoming hull's index.
			if (incomingMissionItemData != null)
			{
				configureForm(incomingMissionItemData);
			}

			if (!useCounter)
			{
				countContainer.SetActive(false);
			}
			else
			{
				countContainer.SetActive(true);
			}

			if (singleMode)
			{
				deleteButton.SetActive(false);
			}
			else
			{
				deleteButton.SetActive(true);
			}

			if (allowLoadoutEdit)
			{
				slotsList.SetActive(true);
			}
			else
			{
				slotsList.SetActive(false);
			}

			shipDropDown.onValueChanged.AddListener(delegate { shipDropDownChangeHandler(); });
		}

		/// <summary>
		/// allowsStation is asked with this row excluded, so a row that already holds the station
		/// may switch to another station hull. On refusal the dropdown is put back on the current
		/// hull without notifying listeners.
		/// </summary>
		public void shipDropDownChangeHandler()
		{
			// A row is made a station only where the fleet allows it; otherwise it keeps its hull.
			if (optionNameMapping[shipDropDown.value].isStation && !fleetEditorController.allowsStation(this))
			{
				shipDropDown.SetValueWithoutNotify(optionNameMapping.IndexOf(getSelectedShipData()));
				return;
			}
			// A permitted change discards the row's loadout and count edits and starts from the
			// new hull's default loadout.
			configureForm(optionNameMapping[shipDropDown.value]);
		}

		/// <summary>
		/// Text that does not parse as an int, such as "abc" or an empty field, also gives 1, and
		/// in every case the field is rewritten to show the count actually stored, e.g. "0" becomes
		/// "1".
		/// </summary>
		public void countChangeHandler(string value)
		{
			int count = 0;
            if (int.TryParse(value, out count))
            {
                // Zero and negative numbers become 1, and stations are always held to a count of 1.
                if (count < 1 || (getSelectedShipData()!=null && getSelectedShipData().isStation))
                {
                    count = 1;
                }
                missionItemData.count = count;
                countField.text = count.ToString();
                Debug.Log("New count: " + missionItemData.count.ToString());
            }
            else
			{
				missionItemData.count = 1;
				countField.text = "1";
			}
		}

		/// <summary>
		/// Hull of the current selection, kept apart from the dropdown so the controller's station
		/// checks and countChangeHandler can read it.
		/// </summary>
		ShipData _selectedShipData;
		/// <summary>
		/// Adopts the given entry object itself, so later slot and count edits land in the caller's
		/// data; the hull is looked up by the preset's prefab name. Only init calls this, while
		/// listeners are detached, so setting the dropdown value here does not reach
		/// shipDropDownChangeHandler.
		/// </summary>
		private void configureForm(ItemGroupData.ItemData incomingMissionItemData)
		{
			_selectedShipData = GameDataGlobal.find<ShipData>(incomingMissionItemData.shipPresetData.shipPrefabName);
			shipImage.sprite = _selectedShipData.renderedSprite;

			missionItemData = incomingMissionItemData;
			countField.text = incomingMissionItemData.count.ToString();
			shipDropDown.value = optionNameMapping.IndexOf(GameDataGlobal.find<ShipData>(incomingMissionItemData.shipPresetData.shipPrefabName));

			if (allowLoadoutEdit)
			{
				updateSlotList();
			}


		}

		/// <summary>
		/// Builds a fresh entry from a clone of the hull's default preset with the prefab name
		/// filled in, so edits never touch the default loadout; the count field shows 1.
		/// </summary>
		public void configureForm(ShipData sd)
		{
			_selectedShipData = sd;

			shipImage.sprite = _selectedShipData.renderedSprite;
            ShipPresetData data = _selectedShipData.defaultLoadout.shipPresetData.Clone();
            data.shipPrefabName = _selectedShipData.prefabName;

            missionItemData = new ItemGroupData.ItemData();
            missionItemData.shipPresetData = data;
            countField.text = "1";

            if (allowLoadoutEdit)
            {
                updateSlotList();
            }
        }

        /// <summary>
        /// Recreates slot widgets from scratch: one per hull slot, then one FighterHangar slot per
        /// unit of hangarCapacity numbered from 0. For example, 3 slots and capacity 2 give five
        /// widgets, the hangar ones with ids 0 and 1, which setFighter and clearFighter match as
        /// hangarSlot.
        /// </summary>
        void updateSlotList()
        {
			ShipData shipData = GameDataGlobal.find<ShipData>(missionItemData.shipPresetData.shipPrefabName);
            int size = shipData.slots.Count;

            for (int i = 0; i < shipSlots.Count; i++)
            {
                GameObject.Destroy(shipSlots[i].gameObject);
            }
            shipSlots.Clear();

            ShipSlot slot = null;
            for (int i = 0; i < size; i++)
            {
                slot = UIController.createFromTemplate(slotTemplate, true, true).GetComponent<ShipSlot>();
                slot.init(shipData.slots[i], this);
                shipSlots.Add(slot);
            }

            for (int i = 0; i < shipData.hangerCapacity; i++)
            {
                slot = UIController.createFromTemplate(slotTemplate, true, true).GetComponent<ShipSlot>();
                slot.init(new ShipData.Slot()
                {
                    subsystemType = JALNERO.Core.SubsystemTypes.FighterHangar,
                    slotId = i
                }, this);
                shipSlots.Add(slot);
            }
        }

		/// <summary>
		/// Updates every turret already on this port, or appends one when there is none; setModule
		/// and setFighter follow the same rule, keyed by module port and hangar slot.
		/// </summary>
		public void setTurret(int slotId, string prefabName)
		{
			bool found = false;
			for (int i = 0; i < missionItemData.shipPresetData.turrets.Count; i++)
			{
				if (missionItemData.shipPresetData.turrets[i].port == slotId)
				{
					found = true;
					missionItemData.shipPresetData.turrets[i].turretPrefabName = prefabName;
				}
			}
			if (!found)
			{
				ShipPresetData.ShipPresetTurret newTurret = new ShipPresetData.ShipPresetTurret();
				newTurret.turretPrefabName = prefabName;
				newTurret.port = slotId;
				missionItemData.shipPresetData.turrets.Add(newTurret);
			}
		}

		/// <summary>
		/// Removes a single entry for the port, the last one found: with ports [2, 5, 2],
		/// clearTurret(2) removes the third entry and leaves the first. clearModule and
		/// clearFighter behave alike, and a port with no entry changes nothing.
		/// </summary>
		public void clearTurret(int slotId)
		{
			int removalIndex = 0;
			bool found = false;
			for (int i = 0; i < missionItemData.shipPresetData.turrets.Count; i++)
			{
				if (missionItemData.shipPresetData.turrets[i].port == slotId)
				{
					found = true;
					removalIndex = i;
				}
			}
			if (found)
			{
				missionItemData.shipPresetData.turrets.RemoveAt(removalIndex);
			}
		}

		public void setModule(int slotId, string prefabName)
		{
			bool found = false;
			for (int i = 0; i < missionItemData.shipPresetData.modules.Count; i++)
			{
				if (missionItemData.shipPresetData.modules[i].port == slotId)
				{
					found = true;
					missionItemData.shipPresetData.modules[i].modulePrefabName = prefabName;
				}
			}
			if (!found)
			{
				ShipPresetData.ShipPresetModule newModule = new ShipPresetData.ShipPresetModule();
				newModule.modulePrefabName = prefabName;
				newModule.port = slotId;
				missionItemData.shipPresetData.modules.Add(newModule);
			}
		}

		public void clearModule(int slotId)
		{
			int removalIndex = 0;
			bool found = false;
			for (int i = 0; i < missionItemData.shipPresetData.modules.Count; i++)
			{
				if (missionItemData.shipPresetData.modules[i].port == slotId)
				{
					found = true;
					removalIndex = i;
				}
			}
			if (found)
			{
				missionItemData.shipPresetData.modules.RemoveAt(removalIndex);
			}
		}

		public void setFighter(int slotId, string prefabName)
		{
			bool found = false;
			for (int i = 0; i < missionItemData.shipPresetData.fighters.Count; i++)
			{
				if (missionItemData.shipPresetData.fighters[i].hangarSlot == slotId)
				{
					found = true;
					missionItemData.shipPresetData.fighters[i].fighterPrefabName = prefabName;
				}
			}
			if (!found)
			{
				ShipPresetData.ShipPresetFighter newFighter = new ShipPresetData.ShipPresetFighter();
				newFighter.fighterPrefabName = prefabName;
				newFighter.hangarSlot = slotId;
				missionItemData.shipPresetData.fighters.Add(newFighter);
			}
		}

		public void clearFighter(int slotId)
		{
			int removalIndex = 0;
			bool found = false;
			for (int i = 0; i < missionItemData.shipPresetData.fighters.Count; i++)
			{
				if (missionItemData.shipPresetData.fighters[i].hangarSlot == slotId)
				{
					found = true;
					removalIndex = i;
				}
			}
			if (found)
			{
				missionItemData.shipPresetData.fighters.RemoveAt(removalIndex);
			}
		}

		/// <summary>
		/// Builds the hull choices in ShipData.list enumeration order: the five listed weight
		/// classes plus Fighter when includeFighters, never jump gates, and stations only when
		/// includeStations.
		/// </summary>
		public List<ShipData> getShipList()
		{
			List<ShipData> shipList = new List<ShipData>();

			List<JALNERO.Core.WeightClass> validWeightClasses = new List<JALNERO.Core.WeightClass>
			{
                JALNERO.Core.WeightClass.Small,
                JALNERO.Core.WeightClass.Medium,
                JALNERO.Core.WeightClass.Large,
                JALNERO.Core.WeightClass.Capital,
                JALNERO.Core.WeightClass.Battlegroup
			};

			if (includeFighters)
			{
                validWeightClasses.Add(JALNERO.Core.WeightClass.Fighter);
			}

            foreach (KeyValuePair<string, ShipData> entry in ShipData.list)
			{
				if (validWeightClasses.Contains(entry.Value.weightClass) && !entry.Value.isJumpGate)
				{
					if (!entry.Value.isStation || includeStations)
					{
						shipList.Add(entry.Value);
					}
				}
			}
			return shipList;
		}

		/// <summary>
		/// Both getters return the row's live object, so changes made through them affect this row.
		/// </summary>
		public ShipPresetData getShipPresetData()
		{
			return missionItemData.shipPresetData;
		}

		public ItemGroupData.ItemData getMissionItemData()
		{
			return missionItemData;
		}

		/// <summary>
		/// The controller removes this row from its list and destroys its GameObject.
		/// </summary>
		public void deleteButtonClickHandler()
		{
			fleetEditorController.removeShip(this);
		}

		public ShipData getSelectedShipData()
		{
			return _selectedShipData;
		}
	}
}
