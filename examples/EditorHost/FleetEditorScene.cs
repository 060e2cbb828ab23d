/*
 * Builds a fleet editor panel and its ship row template; the mission and campaign editors each
 * build their own copy and pass it to their forms and lists. Handlers that rows and slots call are
 * bound by name as persistent listeners, so cloned rows call their own copies.
 */
using UnityEngine;
using UnityEngine.UI;
using JALNERO.Editors.UI.Fleet;
using JALNERO.UI.Animation;

namespace EditorHost
{
    /// <summary>
    /// The fleet editor modal, shared by the editors that edit fleets: its panel (hidden until init),
    /// the row lists with their add buttons, and the hidden Ship row template holding its ShipSlot template.
    /// </summary>
    public static class FleetEditorScene
    {
        public static FleetEditorController build(Transform parent)
        {
            // Inactive while it is filled, so FleetEditorController wakes only at the SetActive at
            // the end, after its fields are set.
            GameObject root = SceneKit.createObject("FleetEditorController", parent, false);
            FleetEditorController fleet = root.AddComponent<FleetEditorController>();
            // Created inactive, so the panel stays hidden after the root is activated.
            fleet.fleetEditorUI = SceneKit.createObject("fleetEditorUI", root.transform, false);
            Transform ui = fleet.fleetEditorUI.transform;
            fleet.title = SceneKit.create<TextPrinter>("title", ui);
            fleet.displayNameField = SceneKit.create<InputField>("displayNameField", ui);
            fleet.verticalList = SceneKit.createObject("verticalList", ui);
            fleet.gridList = SceneKit.createObject("gridList", ui);
            // The row template is placed inside verticalList, ahead of the add button made next.
            fleet.shipTemplate = shipTemplate(fleet.verticalList.transform);
            // Both add buttons call the same handler, one sitting in the vertical list and one in
            // the grid.
            fleet.addShipButton = SceneKit.button("addShipButton", fleet.verticalList.transform, fleet, "addShipButtonClickHandler").gameObject;
            fleet.addShipButtonGrid = SceneKit.button("addShipButtonGrid", fleet.gridList.transform, fleet, "addShipButtonClickHandler").gameObject;
            SceneKit.button("Submit", ui, fleet, "submitFleet");
            root.SetActive(true);
            return fleet;
        }

        static GameObject shipTemplate(Transform list)
        {
            GameObject row = SceneKit.createObject("Ship", list, false);
            Ship ship = row.AddComponent<Ship>();
            ship.slotsList = SceneKit.createObject("slotsList", row.transform);
            ship.slotTemplate = SceneKit.template<ShipSlot>("ShipSlot", ship.slotsList.transform);
            ShipSlot slot = ship.slotTemplate.GetComponent<ShipSlot>();
            // Bound by name on the template, so each cloned slot's drop-down calls that clone's
            // handler.
            slot.slotOptions.onValueChanged.addPersistentListener(slot, "dropDownChangeHandler");
            ship.countContainer = SceneKit.createObject("countContainer", row.transform);
            ship.countField = SceneKit.create<InputField>("countField", ship.countContainer.transform);
            ship.countField.onValueChanged.addPersistentListener(ship, "countChangeHandler");
            ship.deleteButton = SceneKit.button("deleteButton", row.transform, ship, "deleteButtonClickHandler").gameObject;
            // Wired last: the fields set above are kept, and only engine-typed fields still empty
            // get blank children.
            SceneKit.wire(ship);
            return row;
        }
    }
}
