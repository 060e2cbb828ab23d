/*
 * Edits the ships that populate one star system in the mission play settings. init keeps the
 * override data and labels the row. The edit button hides the play settings panel and hands the
 * override's ship list to the shared fleet editor, with this object as requester. recieveFleetData
 * writes the returned ships back, marks the mission file dirty and shows the panel again.
 */
using JALNERO.Data;
using static JALNERO.Data.DFEditor.LaunchOverridesData;
using JALNERO.Data.DFScript;
using static JALNERO.Data.StarmapData;
using JALNERO.Editors.UI.Fleet;
using JALNERO.UI.Animation;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace JALNERO.Editors.UI.Mission.Play
{
    public class LocationSettingsController : MonoBehaviour, IFleetRequester
    {
        public PlaySettingsController playSettingsController;

        public FleetEditorController fleetEditorController;

        /// <summary>
        /// Override being edited; set by init and read by both handlers.
        /// </summary>
        StarSystemOverrideData starSystemOverrideData;

        [Header("Form elements")]
        public TextPrinter locationNameField;
        public TextPrinter locationFleetField;

        public void init(StarSystemData starSystemData, StarSystemOverrideData starSystemOverrideData)
        {
            this.starSystemOverrideData = starSystemOverrideData;

            locationNameField.text = starSystemData.displayName;
            // Label shows the current count; for example, three presets give "Edit... (3 ships)".
            locationFleetField.text = "Edit... (" + starSystemOverrideData.populateItems.Count.ToString() + " ships)";

            Debug.Log("INIT");
        }

        public void starSystemFleetEditorButtonClickHandler()
        {
            playSettingsController.gameObject.SetActive(false);
            fleetEditorController.init("Edit location fleet", this, starSystemOverrideData.populateItems, false, false, false, true, false, false);
        }

        public void recieveFleetData(ItemGroupData ships)
        {
            // A fresh list replaces the old one, so the override ends up holding exactly the
            // returned ships in their returned order.
            starSystemOverrideData.populateItems = new List<ShipPresetData>();
            for(int i=0; i<ships.items.Count; i++)
            {
                starSystemOverrideData.populateItems.Add(ships.items[i].shipPresetData);
            }

            locationFleetField.text = "Edit... (" + starSystemOverrideData.populateItems.Count.ToString() + " ships)";
            playSettingsController.missionDataEditorController.missionEditorManager.setFileDirty(true);
            playSettingsController.gameObject.SetActive(true);
        }
    }
}
