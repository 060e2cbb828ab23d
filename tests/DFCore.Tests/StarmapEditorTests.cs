/*
 * Drives the starmap editor through the same calls a user's clicks and button presses would make,
 * then checks both the in-memory state and what a fresh open reads back from disk. The open helper
 * builds one launcher per test instance and reuses it, so a second open in the same test opens the
 * package again in the same launcher. The click, press, row and owner helpers find hubs, buttons
 * and dropdown rows by refName, object name or option text. The first test edits, links and saves,
 * then reopens; the second checks when deletion is refused.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;
using EditorHost;
using JALNERO.Core.Starmap;
using JALNERO.Data;
using JALNERO.Editors.UI.Launcher;
using JALNERO.UI.Common.Hubs;
using JALNERO.UI.Editors.Starmap;
using Xunit;

namespace DFCore.Tests
{
    /// <summary>
    /// The starmap hub editor, opened by the launcher on a copy of the sample package.
    /// </summary>
    public class StarmapEditorTests
    {
        /// <summary>
        /// Set by open: the launcher is built once, while manager and hub are fetched again on
        /// every open because launching the editor again gives new components.
        /// </summary>
        EditorLauncherManager launcher;
        StarmapEditorManager manager;
        HubEditorController hub;

        void open(string package)
        {
            // The launcher is built and stepped only on the first call, so a later call opens the
            // package again in the same launcher.
            if (this.launcher == null)
            {
                this.launcher = EditorScene.build();
                EngineHost.step();
            }
            this.launcher.openCampaignPackage(package);
            this.launcher.launchStarmapEditor();
            EngineHost.step();
            // The manager is looked up only after the step that follows launching the editor.
            this.manager = this.launcher.starmapEditor.GetComponentInChildren<StarmapEditorManager>();
            this.hub = this.manager.hubEditorController;
        }

        StarSystem system(string refName)
        {
            // Returns null once a system is gone, which the delete test relies on.
            return this.manager.state.starMap.findByRefName(refName);
        }

        /// <summary>Clicks the system's hub on the starmap; secondary is any other button than the left one.</summary>
        void click(string refName, bool secondary = false)
        {
            // First throws if no hub on the map has that refName. Nothing is stepped after the
            // click, so the form is checked right away.
            HubUI hubUI = this.manager.starmapUI.GetComponentsInChildren<HubUI>().First(h => h.starSystem.refName == refName);
            hubUI.OnPointerClick(new PointerEventData(null) { button = secondary ? PointerEventData.InputButton.Right : PointerEventData.InputButton.Left });
        }

        void press(string button)
        {
            // Buttons are found by GameObject name among all of the editor's children, and the
            // first match wins. Every press is followed by one engine step.
            this.launcher.starmapEditor.GetComponentsInChildren<Button>().First(b => b.name == button).onClick.Invoke();
            EngineHost.step();
        }

        static int row(TMP_Dropdown dropdown, string text)
        {
            // Gives -1 when no option has that text.
            return dropdown.options.FindIndex(o => o.text == text);
        }

        string owner
        {
            // The text of the selected owner option, so checks go by faction name and not by row
            // index.
            get { return this.hub.itemOwnerField.options[this.hub.itemOwnerField.value].text; }
        }

        [Fact]
        public void editsLinksAndSaveAreShownOnReopening()
        {
            string package = TestScene.copySamplePackage();
            // An inactive faction listed first: the owner rows then differ from the faction list's positions.
            File.WriteAllText(Path.Combine(package, "factions.json"), "{\"FactionData\":[{\"factions\":["
                + "{\"factionId\":3,\"name\":\"Old guard\",\"active\":false},{\"factionId\":0,\"name\":\"Player fleet\"},"
                + "{\"factionId\":1,\"name\":\"Raiders\"},{\"factionId\":2,\"name\":\"Traders\"}]}]}");
            // A mission file with refName raid, offered by the load box for the mission buttons
            // below.
            File.WriteAllText(Path.Combine(package, "missions", "raid.json"), "{\"MissionData\":[{\"refName\":\"raid\",\"displayName\":\"Raid\"}]}");
            this.open(package);
            Assert.Equal(4, this.manager.starmapUI.GetComponentsInChildren<HubUI>().Length);
            // Nothing is selected after opening, so the hub form starts hidden.
            Assert.False(this.hub.formContainer.activeSelf);

            this.click("vega");
            Assert.True(this.hub.formContainer.activeSelf);
            Assert.Equal("Vega", this.hub.nameField.text);
            Assert.Equal("Traders", this.owner);
            Assert.Equal("Edit... (1 ships)", this.hub.populateItemsField.text);
            Assert.False(this.manager.dirtyIcon.activeSelf);

            this.hub.nameField.text = "Vega Prime";
            // Renaming is enough to mark the file dirty, and it leaves the owner id at Traders'
            // factionId 2.
            Assert.Equal(2, this.system("vega").populateItemsOwnerId);
            Assert.True(this.manager.dirtyIcon.activeSelf);
            this.hub.xPosField.text = "5";
            this.hub.sizeField.text = "2";
            // The "-" cannot be read as a number, so x is expected to stay at 5. The hub check
            // below shows (5, 1, 0), with y at 1 as it was.
            this.hub.xPosField.text = "-";
            this.hub.usableField.isOn = false;
            this.hub.spaceField.value = row(this.hub.spaceField, "asteroidfield");
            this.hub.itemOwnerField.value = row(this.hub.itemOwnerField, "Raiders");
            this.hub.locationEffectFormItems.First(f => f.locationEffect.prefabName == "radiation").checkBox.isOn = true;
            this.hub.locationEffectFormItems.First(f => f.locationEffect.prefabName == "ionstorm").checkBox.isOn = false;
            // Choosing the Raiders row stores Raiders' factionId 1, not the row index. Because the
            // inactive faction is listed first in the file, the two differ.
            Assert.Equal(1, this.system("vega").populateItemsOwnerId);
            Assert.Equal(new Vector3(5f, 1f, 0f), this.manager.starmapUI.findHub(this.system("vega")).transform.localPosition);

            this.press("SetStartButton");
            Assert.False(this.hub.setStartButton.interactable);
            // A secondary click on another hub while vega is selected toggles the link. The sample
            // links vega to sol, as the delete test shows, so this click unlinks them.
            this.click("sol", true);
            Assert.DoesNotContain(this.system("sol"), this.system("vega").links);

            this.press("LoadMissionButton");
            this.hub.loadBoxController.selectFile("raid.json");
            this.press("Submit");
            Assert.Equal("raid", this.hub.missionField.text);
            this.click("altair");
            this.press("LoadMissionButton");
            this.hub.loadBoxController.selectFile("raid.json");
            this.press("Submit");
            // The dirty flag is cleared by hand so that the next check proves that Clear alone
            // marks the file dirty again.
            this.manager.setFileDirty(false);
            // Clears the mission of altair, which is still selected. After the reopen, altair is
            // checked to have none.
            this.press("ClearMissionButton");
            Assert.Equal("[none]", this.hub.missionField.text);
            Assert.True(this.manager.dirtyIcon.activeSelf);
            // Selects vega again so that the fleet editor below works on vega's items.
            this.click("vega");

            this.press("PopulateItemsButton");
            this.hub.fleetEditorController.addShipButtonClickHandler();
            // One ship is added to the single ship vega had, which gives the "2 ships" label.
            this.hub.fleetEditorController.submitFleet();
            Assert.Equal("Edit... (2 ships)", this.hub.populateItemsField.text);

            this.click("sol");
            // With sol selected, a secondary click on rigel adds the link. The check is made on
            // rigel's side.
            this.click("rigel", true);
            Assert.Contains(this.system("sol"), this.system("rigel").links);
            this.press("SaveButton");
            Assert.False(this.manager.dirtyIcon.activeSelf);

            // Reopens with the same launcher, so every value below comes from the saved files, and
            // the selection is gone.
            this.open(package);
            Assert.False(this.hub.formContainer.activeSelf);
            StarSystem vega = this.system("vega");
            Assert.Equal("Vega Prime", vega.name);
            Assert.Equal(new Vector2(5f, 1f), vega.coords);
            Assert.Equal(2f, vega.mapSize);
            Assert.False(vega.isUsable);
            Assert.Equal("asteroidfield", vega.spaceData.prefabName);
            Assert.Equal(new[] { "radiation" }, vega.locationEffects.Select(e => e.prefabName));
            Assert.Equal(new[] { "altair", "rigel" }, vega.links.Select(s => s.refName).OrderBy(n => n));
            Assert.Contains(this.system("sol"), this.system("rigel").links);
            Assert.Equal("raid", vega.missionData.refName);
            Assert.Equal(2, vega.populateItems.Count);
            Assert.Same(vega, this.manager.getStart());
            this.click("vega");
            // The owner saved as factionId 1 is shown again as the Raiders row.
            Assert.Equal("Raiders", this.owner);
            Assert.Null(this.system("altair").missionData);
        }

        [Fact]
        public void deleteIsRefusedForASystemTheCampaignOrAMissionNames()
        {
            string package = TestScene.copySamplePackage();
            // A mission that names altair as its star system. sol is expected to be refused as
            // well, and rigel is the free case.
            File.WriteAllText(Path.Combine(package, "missions", "ambush.json"), "{\"MissionData\":[{\"refName\":\"ambush\",\"starSystem\":\"altair\"}]}");
            this.open(package);

            foreach (string referenced in new[] { "sol", "altair" })
            {
                this.click(referenced);
                this.press("DeleteButton");
                Assert.True(this.hub.cannotDeleteMessage.activeSelf);
                // A refusal shows the message and never offers the confirm button.
                Assert.False(this.hub.deleteButtonConfirm.activeSelf);
            }

            this.click("rigel");
            Assert.False(this.hub.cannotDeleteMessage.activeSelf);
            this.press("DeleteButton");
            // The message stays hidden for a system nobody names, and only the confirm step
            // deletes it.
            Assert.False(this.hub.cannotDeleteMessage.activeSelf);
            this.press("DeleteConfirmButton");
            Assert.Null(this.system("rigel"));
            // Deleting rigel drops it from vega's links and keeps the remaining links in their
            // order.
            Assert.Equal(new[] { "sol", "altair" }, this.system("vega").links.Select(s => s.refName));
            Assert.Equal(3, this.manager.starmapUI.GetComponentsInChildren<HubUI>().Length);
            Assert.False(this.hub.formContainer.activeSelf);
            // The deleted system is deselected and the form is hidden.
            Assert.Null(this.hub.getSelectedStarSystem());
            this.press("SaveButton");
            // Reads the package fresh from disk to check that the saved starmap no longer has
            // rigel.
            Assert.Null(new CampaignPackage(package).starmapData.findStarSystem("rigel"));
        }
    }
}
