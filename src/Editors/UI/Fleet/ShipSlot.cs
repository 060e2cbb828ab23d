using JALNERO.Core;
using JALNERO.Data;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace JALNERO.Editors.UI.Fleet
{
    /// <summary>
    /// Shows one hardpoint of a ship: a dropdown of fitting items, the chosen item's icon or an
    /// empty-slot marker, and writes each choice to the ship's loadout.
    /// </summary>
    public class ShipSlot : MonoBehaviour
    {
        public Image icon;
        public GameObject noTurret;
        public GameObject noModule;

        private ShipData.Slot slot;//the slot builder object this UI element shows and configures. 
        private Ship ship;//the ship config object that this will make any changes to

        public Dropdown slotOptions;//the dropdown component where we set options.

        //array of the options we can select for this item, this will be set up in the init
        public List<GameDataGlobal> optionObjects;

        //when we init, just set the id of the slot,
        public void init(ShipData.Slot slot,Ship ship)
        {
            //store slot and ship
            this.slot = slot;
            this.ship = ship;

            List<GameDataGlobal> options = getOptions(); //the list of valid data objects for this slot
            List<string> displayOptions = new List<string>();
            // Index i of optionObjects matches dropdown option i, and index 0 is the null entry
            // paired with "Default", so a dropdown value maps straight to its data object.
            optionObjects = new List<GameDataGlobal>(options);

            displayOptions.Add("Default");

            // Stays empty when the preset has nothing on this port, which leads to the cleared
            // state below.
            string startingOption = "";

            //cycle through our data objects. Add the correct object to the optionObjects list and the correct display option to the displayOptions list
            //if an object already exists in the ship preset for this slot, select it.
            for (int i = 0; i < options.Count; i++)
            {
                // Skips the null placeholder at index 0; reading displayName from it would throw.
                if (i != 0) //skip first since that is always empty, but reserved for default.
                {
                    if (slot.subsystemType == SubsystemTypes.Turret)
                    {
                        displayOptions.Add(options[i].displayName);

                        //check if theres a setting for this port
                        for (int t = 0; t < ship.getShipPresetData().turrets.Count; t++)
                        {
                            if (ship.getShipPresetData().turrets[t].port == slot.slotId)
                            {
                                // The preset lookup reruns on every pass of the outer loop and
                                // gives the same result each time; if several entries share the
                                // port, the last one wins.
                                startingOption = ship.getShipPresetData().turrets[t].turretPrefabName;
                            }
                        }
                    }
                    else if (slot.subsystemType == SubsystemTypes.Module)
                    {
                        displayOptions.Add(options[i].displayName);

                        //check if theres a setting for this port
                        for (int t = 0; t < ship.getShipPresetData().modules.Count; t++)
                        {
                            if (ship.getShipPresetData().modules[t].port == slot.slotId)
                            {
                                startingOption = ship.getShipPresetData().modules[t].modulePrefabName;
                            }
                        }
                    }
                    else if (slot.subsystemType == SubsystemTypes.FighterHangar)
                    {
                        displayOptions.Add(options[i].displayName);

                        //check if theres a setting for this port
                        for (int t = 0; t < ship.getShipPresetData().fighters.Count; t++)
                        {
                            if (ship.getShipPresetData().fighters[t].hangarSlot == slot.slotId)
                            {
                                startingOption = ship.getShipPresetData().fighters[t].fighterPrefabName;
                            }
                        }
                    }
                }
            }

            //set up options
            slotOptions.AddOptions(displayOptions);

            //set starting option
            setStartingOption(startingOption);
        }

        /// <summary>
        /// The empty string means nothing is fitted, so the slot shows its empty-state marker and
        /// clears the port on the ship.
        /// </summary>
        private void setStartingOption(string optionToSelect)
        {
            if (optionToSelect != "")
            {
                // Runs before the dropdown value is set, so the icon and the ship's loadout are
                // filled even if the dropdown's change callback does not fire.
                selectOption(optionToSelect);

                if (slot.subsystemType == SubsystemTypes.Turret)
                {
                    // IndexOf returns -1 if the preset names an item that is not among this slot's
                    // options, for example one too large for the port.
                    slotOptions.value = optionObjects.IndexOf(GameDataGlobal.find<TurretData>(optionToSelect));
                }
                else if (slot.subsystemType == SubsystemTypes.Module)
                {
                    slotOptions.value = optionObjects.IndexOf(GameDataGlobal.find<ModuleData>(optionToSelect));
                }
                else if (slot.subsystemType == SubsystemTypes.FighterHangar)
                {
                    // Fighters are looked up as ShipData, matching getOptions, which lists
                    // fighter-class ships for hangars.
                    slotOptions.value = optionObjects.IndexOf(GameDataGlobal.find<ShipData>(optionToSelect));
                }
            }
            else
            {
                selectOption("");//clear graphics
            }
        }

        //handler callback
        public void dropDownChangeHandler(int optionId)
        {
            // Index 0 is the "Default" entry and has no data object, so it clears the slot instead
            // of indexing into the null placeholder.
            if (optionId > 0) //ignore blank option
            {
                Debug.Log(optionId);
                selectOption(optionObjects[optionId].prefabName);
            }
            else
            {
                selectOption("");
            }
        }

        //this method will be called when a change is made. This needs to set the image used for this slot and clear any graphics that used to be used.
        public void selectOption(string prefabName)
        {
            if (prefabName != "")
            {
                icon.gameObject.SetActive(true);
                noModule.SetActive(false);
                noTurret.SetActive(false);

                if (slot.subsystemType == SubsystemTypes.Turret)
                {
                    // find is expected to return a match here, since a missing item would fail on
                    // the icon read.
                    TurretData opt = GameDataGlobal.find<TurretData>(prefabName);
                    icon.sprite = opt.largeIcon;
                    ship.setTurret(slot.slotId, prefabName);
                }
                else if (slot.subsystemType == SubsystemTypes.Module)
                {
                    ModuleData opt = GameDataGlobal.find<ModuleData>(prefabName);
                    icon.sprite = opt.icon; 
                    ship.setModule(slot.slotId, prefabName);
                }
                else if (slot.subsystemType == SubsystemTypes.FighterHangar)
                {
                    ShipData opt = GameDataGlobal.find<ShipData>(prefabName);
                    icon.sprite = opt.renderedSprite;
                    ship.setFighter(slot.slotId, prefabName);
                }
            }
            else
            {
                icon.gameObject.SetActive(false);
                // The noModule and noTurret markers are exclusive by type; a hangar shows neither
                // when empty.
                if (slot.subsystemType == SubsystemTypes.Turret)
                {
                    //clear turret
                    noModule.SetActive(false);
                    noTurret.SetActive(true);
                    ship.clearTurret(slot.slotId);
                }
                else if (slot.subsystemType == SubsystemTypes.Module)
                {
                    //clear module
                    noModule.SetActive(true);
                    noTurret.SetActive(false);
                    ship.clearModule(slot.slotId);
                }
                else if (slot.subsystemType == SubsystemTypes.FighterHangar)
                {
                    //clear fighter
                    noModule.SetActive(false);
                    noTurret.SetActive(false);
                    ship.clearFighter(slot.slotId);
                }
            }
        }

        //find the correct data objects to display.
        //for modules, get data object from module list
        //for turrets, either filter the turret list or used weapon class in portSize options.
        //for fighters, filter the ship list to just be fighters
        public List<GameDataGlobal> getOptions()
        {
            List<GameDataGlobal> options = new List<GameDataGlobal>();
            // Every size whose enum value is at or below this port's size, so a port accepts its
            // own size and every smaller one.
            List<PortSizes> validSizes = new List<PortSizes>(); //for turrets, gets all smaller slots

            // Relies on PortSizes being ordered by size; comparing the numbers only works if
            // larger ports have larger values.
            int maxSlotSize = (int)slot.portSize;

            // Keeps index 0 for "Default" so option indexes line up with the dropdown.
            options.Add(null);//this is reserved for the default option...

            if (slot.subsystemType == SubsystemTypes.Turret)
            {
                //go through all weapon sizes
                foreach (object v in System.Enum.GetValues(typeof(PortSizes)))
                {
                    int enumValue = (int)v;
                    if (enumValue <= maxSlotSize)
                    {
                        // BodyMounted is left out even if its value is within range, so
                        // body-mounted turrets never appear for a normal port.
                        if ((PortSizes)v != PortSizes.BodyMounted)//can't go in normal ports
                        {
                            validSizes.Add((PortSizes)v);
                        }
                    }
                }

                // The order follows the dictionary's enumeration order, so the dropdown order is
                // not sorted.
                foreach (KeyValuePair<string, TurretData> entry in TurretData.list)
                {
                    //if it's a valid size, add it to the display list.
                    if (validSizes.Contains(entry.Value.portSize))
                    {
                        options.Add(entry.Value);
                    }
                }

            }
            else if (slot.subsystemType == SubsystemTypes.Module)
            {
                //get all modules that have the right module type
                foreach (KeyValuePair<string, ModuleData> entry in ModuleData.list)
                {
                    //if this port can hold this type of module, add it
                    if (slot.portModuleType.Contains(entry.Value.moduleType))
                    {
                        options.Add(entry.Value);
                    }
                }
            }
            else if (slot.subsystemType == SubsystemTypes.FighterHangar)
            {
                //get all ship classes that are fighters
                foreach (KeyValuePair<string, ShipData> entry in ShipData.list)
                {
                    //if theyre a fighter, add them.
                    if (entry.Value.weightClass == WeightClass.Fighter)
                    {
                        options.Add(entry.Value);
                    }
                }
            }

            return options;
        }
    }
}
