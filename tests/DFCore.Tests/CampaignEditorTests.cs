/*
 * Drives the campaign editor through the launcher as a user would, on copies of the sample
 * package, and asserts on form fields, the dirty icon and the campaign data. The launcher scene is
 * built on the first open of a test. Later opens reuse it to reopen the package and re-read the
 * manager and form, so assertions after a reopen see what was written to disk. Buttons are found
 * by name and their onClick invoked, while starmap hubs are clicked through their pointer-click
 * handler. EngineHost.step follows each action whose result the next assertion reads.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using EditorHost;
using JALNERO.Core;
using JALNERO.Data;
using JALNERO.Editors.UI.Campaign;
using JALNERO.Editors.UI.Common.Validation;
using JALNERO.Editors.UI.Fleet;
using JALNERO.Editors.UI.Launcher;
using JALNERO.UI.Common.Hubs;
using Xunit;

namespace DFCore.Tests
{
    /// <summary>
    /// The campaign editor, opened by the launcher on a copy of the sample package.
    /// </summary>
    public class CampaignEditorTests
    {
        EditorLauncherManager launcher;
        /// <summary>
        /// Both fields are re-read from the launcher on every open, so after a reopen they refer to
        /// whatever editor and form the launcher then holds.
        /// </summary>
        CampaignEditorManager manager;
        CampaignDataEditorController form;

        void open(string package)
        {
            // Only the first call builds the scene. A second call reopens the package on the same
            // launcher, which is how the round-trip test reads back what it saved.
            if (this.launcher == null)
            {
                this.launcher = EditorScene.build();
                EngineHost.step();
            }
            this.launcher.openCampaignPackage(package);
            this.launcher.launchCampaignEditor();
            EngineHost.step();
            this.manager = this.launcher.campaignEditor.GetComponentInChildren<CampaignEditorManager>();
            this.form = this.manager.campaignDataEditorController;
        }

        bool dirty
        {
            // Dirty state is read from whether the file manager's dirty icon is active, so it
            // checks what the user sees.
            get { return this.manager.fileManagerController.dirtyIcon.activeSelf; }
        }

        void click(string button)
        {
            // The true argument includes inactive buttons, so a button under a closed panel is
            // still found. First throws if no button has that name, failing the test at that
            // lookup.
            this.launcher.campaignEditor.GetComponentsInChildren<Button>(true).First(b => b.name == button).onClick.Invoke();
            EngineHost.step();
        }

        /// <summary>
        /// Calls the handler directly with a left-button event built with no event system. The cast
        /// throws InvalidCastException if the component does not handle pointer clicks.
        /// </summary>
        static void click(Component target)
        {
            ((IPointerClickHandler)target).OnPointerClick(new PointerEventData(null) { button = PointerEventData.InputButton.Left });
        }

        /// <summary>Presses a select button, then clicks the system's hub on the campaign starmap.</summary>
        void pick(string selectButton, string refName)
        {
            // The select button must open the starmap modal before a hub can be clicked. Hubs are
            // matched by their system's refName, such as "rigel".
            this.click(selectButton);
            Assert.True(this.manager.starmapModalContainer.gameObject.activeSelf);
            click(this.manager.starmapModalContainer.GetComponentsInChildren<HubUI>().First(h => h.starSystem.refName == refName));
            EngineHost.step();
        }

        [Fact]
        public void editsAreSavedToThePackageAndShownOnReopening()
        {
            // The package path is kept so that the later open can reload the same copy after
            // saving.
            string package = TestScene.copySamplePackage();
            this.open(package);
            Assert.Equal("Sample campaign", this.form.nameField.text);
            // The sample fleet has two ships. Adding one ship further down changes this caption to
            // "Edit... (3 ships)".
            Assert.Equal("Edit... (2 ships)", this.form.startingFleetField.text);
            Assert.False(this.dirty);

            // Setting text and isOn goes through the setters that raise onValueChanged, which is
            // how the form hears these edits.
            this.form.nameField.text = "Edited campaign";
            this.form.playerFundsField.text = "2500";
            this.form.threatMeterField.isOn = true;
            this.form.hullLootDrops.isOn = false;
            // Leaving for the launcher and relaunching the editor must keep the unsaved edits, so
            // the dirty icon is still lit afterwards.
            this.launcher.launchLauncher();
            this.launcher.launchCampaignEditor();
            Assert.True(this.dirty);
            // Rigel becomes the start, which makes the start location Remote (checked after
            // reopening). Altair is then accepted as the arrival system because it links to Rigel.
            this.pick("SelectStartButton", "rigel");
            this.pick("SelectArrivingButton", "altair");

            FleetEditorController fleetEditor = this.form.fleetEditorController;
            // The starting fleet button opens the shared fleet editor. One added ship takes the
            // fleet from two to three.
            this.click("StartingFleetButton");
            fleetEditor.addShipButtonClickHandler();
            fleetEditor.submitFleet();
            Assert.Equal("Edit... (3 ships)", this.form.startingFleetField.text);

            this.click("StartingTechButton");
            // The tech item is found by its label, "Heavy cannon", and is saved under the prefab
            // name "heavycannon", as checked after reopening.
            click(this.form.techEditorController.techUnlockItems.First(t => t.nameLabel.text == "Heavy cannon"));
            this.form.techEditorController.submitTech();

            this.click("SaveButton");
            Assert.False(this.dirty);

            // Script list edits mark the campaign dirty too.
            this.form.objectivesListController.addObjectiveButtonClick();
            // The fleet submitted next lands in the new item group, not in the starting fleet.
            // After reopening, the starting fleet still shows 3 ships and the first item group
            // holds a single item.
            this.form.itemGroupsListController.addItemGroupButtonClick();
            fleetEditor.addShipButtonClickHandler();
            fleetEditor.submitFleet();
            Assert.True(this.dirty);
            this.click("SaveButton");

            // Reopens the same copy, so each assertion below reads what the save wrote.
            this.open(package);
            Assert.False(this.dirty);
            Assert.Equal("Edited campaign", this.form.nameField.text);
            Assert.Equal("2500", this.form.playerFundsField.text);
            Assert.True(this.form.threatMeterField.isOn);
            Assert.False(this.form.hullLootDrops.isOn);
            // Map start is off because an explicit start system was picked.
            Assert.False(this.form.startUseMapStartField.isOn);
            Assert.Equal("rigel", this.form.startField.text);
            Assert.Equal("altair", this.form.startArrivingFromField.text);
            Assert.Equal("Edit... (3 ships)", this.form.startingFleetField.text);
            CampaignData campaign = this.manager.campaignData;
            Assert.Equal(GameOptions.StartLocation.StartLocation_Remote, campaign.startLocation);
            Assert.Contains(campaign.startingTech[0].levelData, l => l.techPrefabName == "heavycannon");
            Assert.Single(campaign.objectives);
            Assert.Single(campaign.itemGroups[0].items);
            // The saved objective appears both in the data and as a single editor row in the form.
            Assert.Single(this.form.objectivesListController.objectiveEditors);
        }

        [Fact]
        public void anArrivalSystemMustBeLinkedToTheStart()
        {
            this.open(TestScene.copySamplePackage());
            // campaign is the live data object, so each pick below is checked without saving or
            // reopening.
            CampaignData campaign = this.manager.campaignData;

            // Sol links only Vega: Rigel is refused and the modal closes with nothing changed.
            this.pick("SelectArrivingButton", "rigel");
            // A refused pick still closes the modal.
            Assert.False(this.manager.starmapModalContainer.gameObject.activeSelf);
            // The sample starts at Sol with the fleet arriving from Vega.
            Assert.Equal("vega", campaign.startingFleetArrivedFrom);
            // A refused pick leaves the campaign clean.
            Assert.False(this.dirty);

            // A start that does not link to the arrival system clears it.
            this.pick("SelectStartButton", "vega");
            Assert.Equal(GameOptions.StartLocation.StartLocation_Remote, campaign.startLocation);
            Assert.Equal("vega", campaign.startLocationSystem);
            // Start Vega with arrival Vega empties the arrival. That lets Rigel be picked next,
            // since Vega links Rigel.
            Assert.Equal("", campaign.startingFleetArrivedFrom);
            this.pick("SelectArrivingButton", "rigel");
            Assert.Equal("rigel", campaign.startingFleetArrivedFrom);

            // A start that links to it keeps it.
            this.pick("SelectStartButton", "altair");
            // Altair links Rigel, so the arrival picked from Vega survives the move.
            Assert.Equal("rigel", campaign.startingFleetArrivedFrom);

            // Map start puts the starmap's starting system back.
            this.form.startUseMapStartField.isOn = true;
            // Switching map start on restores the starmap's starting system, Sol, both in the data
            // and in the start field.
            Assert.Equal(GameOptions.StartLocation.StartLocation_Map, campaign.startLocation);
            Assert.Equal("sol", campaign.startLocationSystem);
            Assert.Equal("sol", this.form.startField.text);
        }

        [Fact]
        public void openingTheEditorChecksThePackagesFactions()
        {
            string package = TestScene.copySamplePackage();
            this.open(package);
            ValidationMessageListController list = this.manager.factionValidationList;
            // The unedited sample package produces no faction messages.
            Assert.Empty(list.validationMessages);

            // Raiders, the only Enemy, made inactive and the Traders made a second Player.
            string factions = Path.Combine(package, "factions.json");
            // Both replacements match the exact compact JSON text of the sample's factions file.
            // If that text is formatted differently, nothing is replaced and the message assertion
            // below fails.
            File.WriteAllText(factions, File.ReadAllText(factions)
                .Replace("\"Enemy\",\"active\":true", "\"Enemy\",\"active\":false")
                .Replace("\"name\":\"Traders\",\"uniqueType\":\"Unknown\"", "\"name\":\"Traders\",\"uniqueType\":\"Player\""));
            // list is the object taken before this reopen, so the assertion also requires the
            // editor to keep and refill that same validation list.
            this.open(package);
            // The messages come in this order: Player first, then Enemy. The count label shows
            // their number.
            Assert.Equal(new[] { "There must be one active faction of type 'Player'.", "There must be one active faction of type 'Enemy'." },
                list.validationMessages.Select(m => m.messageText.text));
            Assert.Equal("2", list.countText.text);
        }
    }
}
