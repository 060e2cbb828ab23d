/*
 * Exercises the fleet editor modal on its own, with the test class acting as the IFleetRequester
 * that receives submitted fleets. open resets the scene, boots SystemService and builds the modal.
 * Each test then calls one of the controller's init overloads with a different kind of fleet: an
 * item group, a list of ship presets, or a list of ship references. It edits rows through their
 * handlers or dropdowns, submits, and checks what reached received.
 */
using System.Collections.Generic;
using System.Linq;
using EditorHost;
using JALNERO;
using JALNERO.Data;
using JALNERO.Editors.Events;
using JALNERO.Editors.UI.Fleet;
using JALNERO.Sys;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace DFCore.Tests
{
    /// <summary>
    /// The fleet editor modal, built as the host scene builds it, on the shipped game data
    /// (hulls frigate, carrier, interceptor, outpost, jump gate).
    /// </summary>
    public class FleetEditorTests : IFleetRequester
    {
        /// <summary>
        /// Set by recieveFleetData when a fleet is submitted. For an item group it is the very
        /// group passed to init.
        /// </summary>
        ItemGroupData received;

        void IFleetRequester.recieveFleetData(ItemGroupData ships)
        {
            received = ships;
        }

        static FleetEditorController open()
        {
            TestScene.reset();
            Service<SystemService>.GetInstance().boot();
            return FleetEditorScene.build(null);
        }

        static List<string> options(Dropdown dropdown)
        {
            // Option captions in dropdown order, so an index into this list is the dropdown value
            // for that caption.
            return dropdown.options.Select(o => o.text).ToList();
        }

        static List<ShipSlot> slotRows(Ship ship)
        {
            // Steps the host before collecting the rows. The false argument leaves inactive slot
            // rows out of the count.
            EngineHost.step();
            return ship.slotsList.GetComponentsInChildren<ShipSlot>(false).ToList();
        }

        [Fact]
        public void editAndSubmitAnItemGroup()
        {
            FleetEditorController fleet = open();
            ItemGroupData group = new ItemGroupData { displayName = "Escort" };
            // Cloned, so the edits below cannot reach the shipped default loadout.
            ShipPresetData frigate = ShipData.list["frigate"].defaultLoadout.shipPresetData.Clone();
            group.items.Add(new ItemGroupData.ItemData { shipPresetData = frigate, count = 2 });
            ItemGroupData fired = null;
            // Captures the group sent on the MissionItemGroupDataChange event. It is unsubscribed
            // after the submit so the handler does not outlive this test.
            System.EventHandler<JALNERO.Core.Events.Args.EditorEventArgsItemGroup> handler = (s, e) => fired = e.missionItemGroupData;
            Service<EditorEvents>.GetInstance().MissionItemGroupDataChange += handler;

            fleet.init("Edit item group", this, group, true, true, false, true, true, false);
            Assert.True(fleet.fleetEditorUI.activeSelf);
            Assert.Equal("Edit item group", fleet.title.text);
            Assert.Equal("Escort", fleet.displayNameField.text);
            Assert.Single(fleet.ships);
            Assert.Equal("2", fleet.ships[0].countField.text);

            fleet.addShipButton.GetComponent<Button>().onClick.Invoke();
            Ship row = fleet.ships[1];
            // The class summary lists five hulls but only four are offered: the jump gate is not
            // among them.
            Assert.Equal(new List<string> { "Frigate", "Carrier", "Interceptor", "Outpost" }, options(row.shipDropDown));
            // A new row starts as the first option, Frigate, with its default single light laser
            // and two slot rows.
            Assert.Equal("lightlaser", row.getShipPresetData().turrets.Single().turretPrefabName);
            Assert.Equal(2, slotRows(row).Count);

            // Index 1 is Carrier, which has five slot rows.
            row.shipDropDown.value = 1;
            List<ShipSlot> slots = slotRows(row);
            Assert.Equal(5, slots.Count);
            Assert.Equal(new List<string> { "Default", "Light laser", "Railgun" }, options(slots[1].slotOptions));
            // Slot 1 opens on index 2, Railgun, which is the carrier's default on port 1 (see the
            // last assertion).
            Assert.Equal(2, slots[1].slotOptions.value);
            Assert.Equal(new List<string> { "Default", "Shield booster", "Armour plating" }, options(slots[2].slotOptions));
            // Index 1 switches that port to Light laser.
            slots[1].slotOptions.value = 1;
            row.countField.text = "3";
            fleet.displayNameField.text = "Strike group";
            fleet.fleetEditorUI.GetComponentsInChildren<Button>().First(b => b.name == "Submit").onClick.Invoke();
            Service<EditorEvents>.GetInstance().MissionItemGroupDataChange -= handler;

            Assert.Same(group, received);
            Assert.Same(group, fired);
            Assert.False(fleet.fleetEditorUI.activeSelf);
            Assert.Equal("Strike group", group.displayName);
            Assert.Equal(2, group.items.Count);
            // The untouched first item keeps the very preset object it was given.
            Assert.Same(frigate, group.items[0].shipPresetData);
            ShipPresetData carrier = group.items[1].shipPresetData;
            Assert.Equal(3, group.items[1].count);
            Assert.Equal("carrier", carrier.shipPrefabName);
            // Only port 1 changed. Port 0 keeps the carrier's heavy cannon and port 2 its shield
            // booster. The turrets are sorted so their order does not matter.
            Assert.Equal(new[] { "0:heavycannon", "1:lightlaser" }, carrier.turrets.Select(t => t.port + ":" + t.turretPrefabName).OrderBy(t => t));
            Assert.Equal(new[] { "2:shieldbooster" }, carrier.modules.Select(m => m.port + ":" + m.modulePrefabName));
            // The shipped carrier still has its railgun on port 1, so editing the row did not
            // write into ShipData's default loadout.
            Assert.Single(ShipData.list["carrier"].defaultLoadout.shipPresetData.turrets, t => t.port == 1 && t.turretPrefabName == "railgun");
        }

        [Fact]
        public void countRulesAndOneStationUnlessMultipleAreAllowed()
        {
            FleetEditorController fleet = open();
            ShipPresetData outpost = ShipData.list["outpost"].defaultLoadout.shipPresetData.Clone();
            ShipPresetData frigate = ShipData.list["frigate"].defaultLoadout.shipPresetData.Clone();
            // An outpost plus two identical frigate presets gives two rows: the frigates merge
            // into one row with count 2.
            List<ShipPresetData> fleetList = new List<ShipPresetData> { outpost, frigate, frigate.Clone() };

            fleet.init("Edit starting fleet", this, fleetList, true, false, false, true, false, false);
            Assert.Equal(2, fleet.ships.Count);
            Assert.Equal(2, fleet.ships[1].getMissionItemData().count);
            // The outpost row stays at 1 when set to "4". "0" also gives 1, and "x" resets the
            // field text to "1".
            fleet.ships[0].countChangeHandler("4");
            Assert.Equal(1, fleet.ships[0].getMissionItemData().count);
            fleet.ships[1].countChangeHandler("0");
            Assert.Equal(1, fleet.ships[1].getMissionItemData().count);
            fleet.ships[1].countChangeHandler("x");
            Assert.Equal("1", fleet.ships[1].countField.text);

            fleet.addShipButtonClickHandler();
            // With an outpost already in the fleet, a new row does not offer Outpost. Once that
            // row is deleted, the next new row offers it again.
            Assert.DoesNotContain("Outpost", options(fleet.ships[2].shipDropDown));
            // After the delete the rows shift. ships[0] is the frigate row, ships[1] the first
            // added row, and ships[2] the row added next.
            fleet.ships[0].deleteButtonClickHandler();
            fleet.addShipButtonClickHandler();
            Assert.Contains("Outpost", options(fleet.ships[2].shipDropDown));
            fleet.ships[2].shipDropDown.value = options(fleet.ships[2].shipDropDown).IndexOf("Outpost");
            fleet.ships[0].shipDropDown.value = options(fleet.ships[0].shipDropDown).IndexOf("Outpost");
            // With the outpost now taken by row 2, row 0 stays Frigate. If Outpost is not offered
            // there, IndexOf gives -1, which the dropdown clamps to 0.
            Assert.Equal("Frigate", options(fleet.ships[0].shipDropDown)[fleet.ships[0].shipDropDown.value]);
            fleet.submitFleet();
            // One item per row, in order: the frigate row, the added row left at its default
            // Frigate, and the outpost row.
            Assert.Equal(new[] { "frigate", "frigate", "outpost" }, received.items.Select(i => i.shipPresetData.shipPrefabName));

            // The same call except that the last flag is true. With it, Outpost is offered again
            // beside the existing one.
            fleet.init("Edit starting fleet", this, new List<ShipPresetData> { outpost }, true, false, false, true, false, true);
            Assert.Single(fleet.ships);
            fleet.addShipButtonClickHandler();
            Assert.Contains("Outpost", options(fleet.ships[1].shipDropDown));
        }

        [Fact]
        public void aFighterIsFittedInAHangar()
        {
            FleetEditorController fleet = open();

            // The overload for ship references takes no flags. Each reference becomes one row.
            fleet.init("Edit preferred ships", this, new List<ShipDataReference> { new ShipDataReference { shipDataPrefabName = "carrier" } });
            Ship row = fleet.ships.Single();
            List<ShipSlot> slots = slotRows(row);
            Assert.Equal(5, slots.Count);
            // The fifth slot row is the hangar, and Interceptor is the only fighter offered.
            ShipSlot hangar = slots[4];
            Assert.Equal(new List<string> { "Default", "Interceptor" }, options(hangar.slotOptions));
            hangar.dropDownChangeHandler(1);
            Assert.True(hangar.icon.gameObject.activeSelf);
            fleet.submitFleet();

            // The fighter is stored with hangarSlot 1, although it came from the fifth slot row.
            // The turrets are empty, although the carrier's default loadout has some, so only what
            // was fitted is submitted.
            ShipPresetData.ShipPresetFighter fighter = received.items.Single().shipPresetData.fighters.Single();
            Assert.Equal("interceptor", fighter.fighterPrefabName);
            Assert.Equal(1, fighter.hangarSlot);
            Assert.Empty(received.items.Single().shipPresetData.turrets);
        }
    }
}
