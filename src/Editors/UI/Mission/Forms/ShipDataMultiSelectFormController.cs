/*
 * A form field holding a list of preferred ship references, edited through the fleet editor. The
 * button opens the editor with this form as requester, and the editor's result comes back through
 * recieveFleetData.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using JALNERO.Editors.UI.Fleet;
using JALNERO.Data;

namespace JALNERO.Editors.UI.Mission.Forms
{
    public class ShipDataMultiSelectFormController : BaseFormElement, IFleetRequester
    {
        public TextMeshProUGUI formName;
        public TextMeshProUGUI requestButtonLabel;

        [Header("External")]
        public FleetEditorController fleetEditorController;

        List<ShipDataReference> shipData = new List<ShipDataReference>();

        public void Awake()
        {
        }

        public List<ShipDataReference> getValue()
        {
            return shipData;
        }

        public void selectShipsButtonHandler()
        {
            // Passes the current list itself, not a copy.
            fleetEditorController.init("Edit preferred ships", this, shipData);


        }

        public void recieveFleetData(ItemGroupData ships)
        {
                List<ShipDataReference> shipDataNew = new List<ShipDataReference>();
                // Each item keeps only its preset's shipPrefabName, one reference per item.
                for (int i = 0; i < ships.items.Count; i++)
                {
                    shipDataNew.Add(new ShipDataReference
                    {
                        shipDataPrefabName = ships.items[i].shipPresetData.shipPrefabName
                    });
                }
                setValue(shipDataNew);

                fireValueChangedEvent();
        }
        public void setValue(List<ShipDataReference> shipData)
        {
            this.shipData = shipData;

            // Stores the given list itself, not a copy, and updates the button; for example, three
            // references give "Select... (3 ships)".
            requestButtonLabel.text = "Select... (" + shipData.Count.ToString() + " ships)";
        }
    }
}
