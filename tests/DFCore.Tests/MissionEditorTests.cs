/*
 * Runs the mission editor inside the launcher scene on copies of the sample package. It covers the
 * file cycle (new, save, load and failed loads), star system picking, rewards, the play-settings
 * test run handed to SupervisorService, culture-independent parsing, and the map's spawn handles.
 * open builds a launcher scene for the current package and caches the manager, form, file manager
 * and load box. pick and submit drive that box by selecting a file name and invoking its Submit
 * button. writeAmbush sets the package and writes its mission file, so tests that use it call it
 * before open.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using EditorHost;
using JALNERO;
using JALNERO.Core;
using JALNERO.Core.Common.DropAwards;
using JALNERO.Core.DFScript.Missions.Commands;
using JALNERO.Core.Supervisor;
using JALNERO.Data;
using JALNERO.Editors.UI.CommonFormElements.DFScript;
using JALNERO.Editors.UI.Files;
using JALNERO.Editors.UI.Fleet;
using JALNERO.Editors.UI.Launcher;
using JALNERO.Editors.UI.Mission;
using JALNERO.Editors.UI.Mission.Forms;
using JALNERO.Editors.UI.Mission.Play;
using JALNERO.Editors.UI.Mission.RewardsList;
using JALNERO.Editors.Unity.Mission;
using JALNERO.Export.UnitPrefab;
using JALNERO.UI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static JALNERO.Data.DFScript.DFScriptController;

namespace DFCore.Tests
{
    /// <summary>
    /// The mission editor as the host scene builds it, on a copy of the sample campaign
    /// (Sol - Vega - Rigel/Altair; Rigel is held by the Raiders, the Enemy faction).
    /// </summary>
    public class MissionEditorTests
    {
        /// <summary>
        /// Read by open and by file. openNew, writeAmbush or the test itself must set it first.
        /// </summary>
        string package;
        MissionEditorManager manager;
        MissionDataEditorController form;
        FileManagerController files;
        /// <summary>
        /// One box serves both loading and saving; its mode tells which.
        /// </summary>
        LoadBoxController box;

        /// <summary>The launcher's scene on the package, with the mission editor opened.</summary>
        void open()
        {
            // Builds a new launcher scene on every call. The test-run test resets the scene before
            // calling it a second time.
            EditorLauncherManager launcher = EditorScene.build();
            EngineHost.step();
            launcher.openCampaignPackage(package);
            launcher.launchMissionEditor();
            EngineHost.step();
            manager = launcher.missionEditor.GetComponentInChildren<MissionEditorManager>();
            form = manager.missionDataEditorController;
            files = manager.fileManagerController;
            box = files.loadBoxController;
        }

        void openNew()
        {
            package = TestScene.copySamplePackage();
            open();
            // Starts an unsaved new mission.
            files.newHandler();
        }

        void pick(string name)
        {
            // Takes a file name with its extension, such as "ambush.json".
            box.selectFile(name);
            submit();
            EngineHost.step();
        }

        /// <summary>Clicks the file box's Submit button.</summary>
        void submit()
        {
            // Only active buttons are searched, so the box must be showing when this runs.
            box.GetComponentsInChildren<Button>().First(b => b.name == "Submit").onClick.Invoke();
        }

        string file(string name)
        {
            return Path.Combine(package, "missions", name);
        }

        List<string> messages()
        {
            // The texts of the form's validation messages, in list order.
            return form.validationMessageList.validationMessages.Select(m => m.messageText.text).ToList();
        }

        /// <summary>Adds a frigate in the open fleet editor and submits the fleet.</summary>
        void submitFrigate()
        {
            FleetEditorController fleet = form.fleetEditorController;
            // The caller must already have opened the fleet editor from a form button.
            Assert.True(fleet.fleetEditorUI.activeSelf);
            fleet.addShipButtonClickHandler();
            fleet.submitFleet();
        }

        /// <summary>
        /// Rigel with a group of two frigates spawned by a trigger's SpawnItemGroupAtPosition, plus an
        /// objective, saved as missions/ambush.json.
        /// </summary>
        CommandData writeAmbush()
        {
            package = TestScene.copySamplePackage();
            MissionData md = new MissionData { displayName = "Ambush", starSystem = "rigel" };
            md.objectives.Add(new ObjectiveData { conditionType = "Timer", displayName = "Survive" });
            ItemGroupData group = new ItemGroupData { displayName = "Raiders" };
            // Two frigates in one item, so the map test expects two frigate units in the spawned
            // group.
            group.items.Add(new ItemGroupData.ItemData { shipPresetData = new ShipPresetData { shipPrefabName = "frigate" }, count = 2 });
            md.itemGroups.Add(group);
            CommandData spawn = new CommandData { command = "SpawnItemGroupAtPosition" };
            // The command refers to the group by refName. The trigger below refers to the command
            // the same way, through its "execute" input.
            spawn.parameterData.setValue("itemGroup", group.refName);
            // Vectors are stored as comma-separated text. The map test reads back (100, 0, -50)
            // and a 90-degree yaw from these two strings.
            spawn.parameterData.setValue("position", "100,0,-50");
            spawn.parameterData.setValue("rotation", "0,90,0");
            md.commands.Add(spawn);
            TriggerData trigger = new TriggerData { conditionType = "Timer", displayName = "Start", activeAtStart = true };
            trigger.onActivate.Add(new Output { targetRefName = spawn.refName, targetInputName = "execute" });
            md.triggers.Add(trigger);
            // Written into the copy's missions folder, so a load after open finds the file.
            File.WriteAllText(file("ambush.json"), md.getJSONObject(false).ToString());
            return spawn;
        }

        [Fact]
        public void newEditSaveLoadRoundTrip()
        {
            package = TestScene.copySamplePackage();
            open();
            // No mission is open yet, so Save is disabled.
            Assert.False(files.saveButton.interactable);
            files.newHandler();
            Assert.True(files.saveButton.interactable && files.saveAsButton.interactable && files.playButton.interactable);
            // A new mission counts as unsaved from the start.
            Assert.True(files.dirtyIcon.activeSelf);

            form.nameField.text = "Convoy";
            form.threatReductionField.text = "3";
            // Index 1 of the populate-mode dropdown maps to ReplaceStarSystemItems.
            form.missionPopulateModeField.value = 1;
            // "2.5" is read back as 2.5f after the reload.
            form.gsScaleField.text = "2.5";
            Assert.Equal("Convoy", manager.missionData.displayName);
            Assert.Equal(MissionData.PopulateMode.ReplaceStarSystemItems, manager.missionData.populateMode);
            form.gsFleetField.GetComponent<Button>().onClick.Invoke();
            submitFrigate();
            Assert.Equal("Edit... (1 ships)", form.gsFleetField.buttonText.text);
            CameraPosition camera = manager.mapEditorController.cameraPosition;
            camera.setCameraPositionInstant(new Vector3(1, 2, 3));
            camera.setCameraDistanceInstant(300);
            // The set button captures the camera placed just above: focus (1, 2, 3) at distance
            // 300.
            form.missionStartCameraSetField.onClick.Invoke();
            form.useMissionStartCameraField.isOn = true;

            // With no file loaded, Save opens the box in Save mode instead of writing.
            files.saveButton.onClick.Invoke();
            Assert.Equal(LoadBoxController.FileboxMode.Save, box.mode);
            // Given as "convoy", the file is written as convoy.json.
            box.fileNameField.text = "convoy";
            submit();
            Assert.False(files.dirtyIcon.activeSelf);
            Assert.Equal(file("convoy.json"), files.loadedFile.FullName);
            // The launcher's campaign package lists the saved mission under its refName too.
            Assert.Equal("Convoy", manager.editorLauncherManager.campaignPackage.findMission(manager.missionData.refName).displayName);

            // New leaves no save target: the next Save asks for a name instead of overwriting convoy.
            files.newHandler();
            Assert.Null(files.loadedFile);
            Assert.Equal("", form.nameField.text);
            // Moved away, so the reload below proves that loading restores (1, 2, 3).
            camera.setCameraPositionInstant(Vector3.zero);

            files.loadHandler();
            // The copy's missions folder holds only the file just saved.
            Assert.Equal(new List<string> { "convoy.json" }, box.entries);
            pick("convoy.json");
            Assert.Equal("Convoy", form.nameField.text);
            Assert.Equal("3", form.threatReductionField.text);
            Assert.Equal(1, form.missionPopulateModeField.value);
            Assert.Equal(2.5f, manager.missionData.generateShipsScale);
            Assert.Equal("frigate", manager.missionData.generateShipsFleet.items.Single().shipPresetData.shipPrefabName);
            Assert.Equal(new Vector3(1, 2, 3), camera.cameraFocusPoint.transform.position);
            Assert.Equal(300, camera.cameraDistance);
            Assert.False(files.dirtyIcon.activeSelf);
            Assert.Equal(file("convoy.json"), files.loadedFile.FullName);

            form.descriptionField.text = "Escort the traders";
            // Any edit after a load marks the mission dirty again.
            Assert.True(files.dirtyIcon.activeSelf);
        }

        [Fact]
        public void pickingTheStarSystemOnTheStarmapRevalidatesAndSetsUpTheMap()
        {
            openNew();
            const string noSystem = "No star system has been selected. Select a star system in MISSION DETAILS.";
            Assert.Contains(noSystem, messages());

            form.starSystemField.GetComponent<Button>().onClick.Invoke();
            // The star system button opens the starmap.
            Assert.True(manager.starmapUIContainer.activeSelf);
            manager.starmapUI.hubClick(manager.state.starMap.findByRefName("vega"), false);
            EngineHost.step();
            Assert.False(manager.starmapUIContainer.activeSelf);
            Assert.Equal("vega", manager.missionData.starSystem);
            Assert.Equal("Vega", form.starSystemField.buttonText.text);
            Assert.DoesNotContain(noSystem, messages());
            // Vega links Sol, Rigel and Altair, and the map spawns one wormhole per link, in that
            // order.
            Assert.Equal(new[] { "Sol", "Rigel", "Altair" }, manager.mapEditorController.spawnedWormholes.Select(w => w.name));

            // A system the starmap lacks shows as missing and stays in the mission when another field is edited.
            File.WriteAllText(file("lost.json"), new MissionData { starSystem = "deneb" }.getJSONObject(false).ToString());
            // The starmap has no "deneb".
            files.loadHandler();
            pick("lost.json");
            // An unknown system shows "[missing]" rather than being cleared.
            Assert.Equal("[missing]", form.starSystemField.buttonText.text);
            form.nameField.text = "Lost";
            // Editing the name does not drop the unknown system from the mission.
            Assert.Equal(("Lost", "deneb"), (manager.missionData.displayName, manager.missionData.starSystem));
        }

        [Fact]
        public void unreadableFileIsReportedAndTheEditorKeepsItsMission()
        {
            writeAmbush();
            open();
            // One file is cut off mid-array. The other is valid JSON with an empty mission list,
            // and it fails to load as well.
            File.WriteAllText(file("broken.json"), "{\"MissionData\":[");
            File.WriteAllText(file("empty.json"), "{\"MissionData\":[]}");
            files.loadHandler();
            pick("broken.json");
            // With nothing loaded before, a failed load leaves no mission, no file and a disabled
            // Save.
            Assert.Null(manager.missionData);
            Assert.Null(files.loadedFile);
            Assert.False(files.saveButton.interactable);
            // The message starts with "Cannot load " and the full path, and it is the only
            // message.
            Assert.StartsWith("Cannot load " + file("broken.json"), messages().Single());

            files.loadHandler();
            pick("ambush.json");
            MissionData ambush = manager.missionData;
            files.loadHandler();
            pick("empty.json");
            // With a mission open, a failed load keeps that mission and its file.
            Assert.Same(ambush, manager.missionData);
            Assert.Equal(file("ambush.json"), files.loadedFile.FullName);
            Assert.True(files.saveButton.interactable);
            Assert.Contains(messages(), m => m.StartsWith("Cannot load " + file("empty.json")));
            // The earlier broken-file message is still listed after the successful ambush load.
            Assert.Contains(messages(), m => m.StartsWith("Cannot load " + file("broken.json")));
        }

        [Fact]
        public void rewardsOfEachTypeAreAddedEditedLinkedAndRemoved()
        {
            writeAmbush();
            open();
            files.loadHandler();
            pick("ambush.json");
            RewardsListController rewards = form.rewardsListController;
            // Seven reward types, offered in this order.
            Assert.Equal(new[] { "Turret", "Ship", "Module", "Resource", "Research", "Protomatter", "SpecificShip" },
                rewards.addRewardDropDown.options.Select(o => o.text));
            for (int i = 0; i < rewards.addRewardDropDown.options.Count; i++)
            {
                // Each index is selected before the add button is pressed, so one reward of every
                // type is added in option order.
                rewards.addRewardDropDown.value = i;
                rewards.addRewardButtonClick();
            }
            EngineHost.step();
            // Turret, Ship and Module rewards all become blueprint rows, while SpecificShip
            // becomes a ship row.
            Assert.Equal(new[] { "Blueprint", "Blueprint", "Blueprint", "Resource", "Research", "Protomatter", "Ship" },
                rewards.rewardListItems.Select(r => r.GetType().Name.Replace("RewardListItem", "")));

            BlueprintRewardListItem ship = (BlueprintRewardListItem)rewards.rewardListItems[1];
            // Index 1 is saved as the first ship in ShipData.list that can be unlocked.
            ship.blueprintDropDown.value = 1;
            ship.showRewardBefore.isOn = true;
            ResourceRewardListItem resource = (ResourceRewardListItem)rewards.rewardListItems[3];
            resource.resourceAmount.text = "250";
            resource.showRewardBefore.isOn = true;
            // Links the resource reward to the ambush's only objective, "Survive".
            resource.objectiveSelectorController.setValue(manager.missionData.objectives[0].refName);
            ShipRewardListItem specific = (ShipRewardListItem)rewards.rewardListItems[6];
            // A specific-ship reward defaults to a frigate.
            Assert.Equal("frigate", specific.missionRewardData.shipPresetData.shipPrefabName);
            files.saveHandler();
            // Removes the turret reward through its row's only button. Seven rewards leave six,
            // and the ship, resource and specific rows move to indices 0, 2 and 5.
            rewards.rewardListItems[0].GetComponentsInChildren<Button>().Single().onClick.Invoke();
            Assert.True(files.dirtyIcon.activeSelf);
            files.saveHandler();

            // New and then load, so every check below reads the saved file.
            files.newHandler();
            files.loadHandler();
            pick("ambush.json");
            List<MissionData.MissionRewardData> saved = manager.missionData.rewards;
            Assert.Equal(6, saved.Count);
            Assert.Equal(AwardFactory.AwardType.Ship, saved[0].rewardType);
            Assert.Equal(ShipData.list.Values.First(s => s.canBeUnlocked).prefabName, saved[0].rewardPrefabName);
            Assert.Equal(250, saved[2].value);
            Assert.Equal(manager.missionData.objectives[0].refName, saved[2].objectiveLink);
            // After the reload, the objective selector shows the link as index 1.
            Assert.Equal(1, ((ResourceRewardListItem)rewards.rewardListItems[2]).objectiveSelectorController.dropDownField.value);
            // Only the ship and resource rows, now at 0 and 2, were set to show before.
            Assert.Equal(new[] { true, false, true, false, false, false }, rewards.rewardListItems.Select(r => r.showRewardBefore.isOn));
        }

        [Fact]
        public void testRunSavesThenHandsTheRewrittenCampaignToTheSupervisor()
        {
            openNew();
            PlaySettingsController panel = manager.playSettingsController;
            files.playButton.onClick.Invoke();
            Assert.True(panel.gameObject.activeSelf);
            // Launch stays disabled until the settings are complete.
            Assert.False(panel.applyAndLaunchButton.interactable);

            // The panel has its own starmap, and Rigel is picked there.
            panel.starmapUI.hubClick(manager.state.starMap.findByRefName("rigel"), false);
            // "Please select" comes first, then Rigel's links, so index 1 is Vega.
            Assert.Equal(new[] { "Please select", "Vega", "Altair" }, panel.arriveViaDropdownField.options.Select(o => o.text));
            panel.arriveViaDropdownField.value = 1;
            panel.playerResourcesField.text = "500";
            // Setting text raises only onValueChanged, so onEndEdit is invoked by hand.
            panel.playerResourcesField.onEndEdit.Invoke("500");
            // One location row per system linked to Rigel.
            Assert.Equal(new[] { "Vega", "Altair" }, panel.locationSettingsItems.Select(l => l.locationNameField.text));
            panel.playerStartingFleetField.GetComponent<Button>().onClick.Invoke();
            // The panel hides while the fleet editor is open and returns after the submit.
            Assert.False(panel.gameObject.activeSelf);
            submitFrigate();
            Assert.True(panel.gameObject.activeSelf);
            Assert.Equal("Edit... (1 ships)", panel.playerStartingFleetField.text);
            Assert.True(panel.applyAndLaunchButton.interactable);

            // The new mission is unsaved: the launch waits for Save As, then runs once.
            List<SupervisorService.MatchRequest> requests = Service<SupervisorService>.GetInstance().requests;
            int before = requests.Count;
            // The mission is unsaved, so the click closes the panel and opens the Save As box
            // instead of sending a request.
            panel.applyAndLaunchButton.onClick.Invoke();
            Assert.False(panel.gameObject.activeSelf);
            Assert.Equal(before, requests.Count);
            box.fileNameField.text = "run";
            submit();
            // Submitting the name "run" saves the mission and sends exactly one request.
            Assert.Equal(before + 1, requests.Count);
            files.saveHandler();
            // A later plain save does not launch again.
            Assert.Equal(before + 1, requests.Count);

            SupervisorService.MatchRequest run = requests.Last();
            Assert.Equal(SupervisorService.GameMode.Tactical, run.gameMode);
            Assert.Equal(GameType.Solo, run.gameType);
            Assert.True(run.runningFromEditor);
            CampaignData campaign = run.campaignData;
            Assert.True(campaign.isRunningFromEditor());
            Assert.Equal(GameOptions.StartLocation.MissionTestRun, campaign.startLocation);
            // The run starts at Rigel, arriving from Vega (index 1 of the arrival dropdown), with
            // the 500 resources typed above.
            Assert.Equal(("rigel", "vega", 500), (campaign.startLocationSystem, campaign.startingFleetArrivedFrom, campaign.playerStartingValue));
            Assert.Equal("frigate", campaign.startingFleet.Single().shipPrefabName);
            Assert.Empty(campaign.objectives);
            TriggerData start = campaign.triggers.Single();
            // The only trigger fires at campaign start, and its single output executes a
            // SpawnMission command for this mission at Rigel.
            Assert.Equal(("CampaignStart", true), (start.conditionType, start.activeAtStart));
            CommandData spawnMission = campaign.commands.Single(c => c.refName == start.onActivate.Single().targetRefName);
            Assert.Equal("execute", start.onActivate.Single().targetInputName);
            Assert.Equal("SpawnMission", spawnMission.command);
            Assert.Equal(manager.missionData.refName, spawnMission.parameterData.getValue("mission"));
            Assert.Equal("rigel", spawnMission.parameterData.getValue("starSystem"));
            // Rigel's owner is not among the Enemy faction's enemies: it keeps its ships; Vega, linked, takes its override (none).
            StarmapData starmap = campaign.getCampaignPackage().starmapData;
            Assert.Equal("carrier", starmap.findStarSystem("rigel").populateItems.Single().shipPrefabName);
            Assert.Empty(starmap.findStarSystem("vega").populateItems);
            // Left set, so the next open can return to the tested file.
            Assert.Equal(file("run.json"), SupervisorService.recoverToMission);

            // Coming back from the run, the editor reopens the tested file.
            string refName = manager.missionData.refName;
            TestScene.reset();
            open();
            // The reopened editor loads run.json by itself and clears the recovery path. The test
            // overrides, with their Rigel start, are kept.
            Assert.Equal(refName, manager.missionData.refName);
            Assert.Equal(file("run.json"), files.loadedFile.FullName);
            Assert.Equal("", SupervisorService.recoverToMission);
            Assert.Equal("rigel", manager.missionData.testOverrides.startLocationSystem);
        }

        [Fact]
        public void dotDecimalPositionsAndColoursReadTheSameUnderACommaLocale()
        {
            writeAmbush();
            open();
            files.loadHandler();
            pick("ambush.json");
            CommandData spawn = manager.missionData.commands.Single();
            spawn.parameterData.setValue("position", "1.5,0,-50.25");
            CultureInfo culture = CultureInfo.CurrentCulture;
            try
            {
                // Under de-DE, a culture-sensitive float.Parse reads "1.5" as 15, so matching
                // values show the text is parsed invariantly.
                CultureInfo.CurrentCulture = new CultureInfo("de-DE");
                form.triggersListController.openEventEditor(spawn);
                CommandEditorController editor = Object.FindObjectsOfType<CommandEditorController>().Single(e => e.commandData == spawn);
                // The position field is found by parameter name and must give (1.5, 0, -50.25).
                Assert.Equal(new Vector3(1.5f, 0, -50.25f), editor.vector3Fields.Single(f => f.Key.Name == "position").Value.getValue());
                ColorPickerFormController colour = UIController.createFromTemplate<ColorPickerFormController>(editor.formRefs.colorPickerFieldTemplate.gameObject);
                // The components are dot decimals separated by ", ", and they must parse to 0.25,
                // 0.5, 0.75 and 1 under de-DE.
                colour.setValue("RGBA(0.250, 0.500, 0.750, 1.000)");
                Assert.Equal(new Color(0.25f, 0.5f, 0.75f, 1f), colour.getValue());
            }
            finally
            {
                // Restored in finally, so a failed assertion does not leave de-DE as the culture
                // for later code.
                CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public void mapSpawnsEachGroupAtItsCommandAndWritesTheDraggedHandleBack()
        {
            writeAmbush();
            open();
            files.loadHandler();
            pick("ambush.json");
            MissionMapEditorManager map = manager.mapEditorController;
            CommandData spawn = manager.missionData.commands.Single();
            // Spawned groups are keyed by the command that spawns them.
            GameObject handle = map.spawnedItemGroups[spawn];
            Assert.Equal(new Vector3(100, 0, -50), handle.transform.position);
            Assert.Equal(Quaternion.Euler(0, 90, 0), handle.transform.rotation);
            // Count 2 in writeAmbush gives two frigate units under the handle.
            Assert.Equal(new[] { "frigate", "frigate" }, handle.GetComponentsInChildren<UnitPrefabInfo>().Select(u => u.prefabName));
            // Rigel links Vega and Altair.
            Assert.Equal(new[] { "Vega", "Altair" }, map.spawnedWormholes.Select(w => w.name));

            // The command editor's select-spawn button selects it and shows its trigger's events.
            form.triggersListController.openEventEditor(spawn);
            // The select button is found by its function name, "selectSpawn".
            EditorFunctionController select = Object.FindObjectsOfType<EditorFunctionController>()
                .Single(f => f.editorFunctionAttribute.functionInternalName == "selectSpawn");
            select.onActivate();
            Assert.Same(spawn, map.selectedSpawn);
            Assert.True(map.positionerHandle.gameObject.activeSelf);
            Assert.Equal(new Vector3(100, 0, -50), map.positionerHandle.transform.position);
            // Selecting a spawn does not mark the mission dirty.
            Assert.False(files.dirtyIcon.activeSelf);

            map.positionerHandle.transform.position = new Vector3(10, 5, 20);
            map.positionerHandle.rotationReadout = new Vector3(0, 45, 0);
            EngineHost.step();
            // A moved handle is written back as comma-separated numbers, with whole values given
            // without decimals. The rotation comes from rotationReadout.
            Assert.Equal("10,5,20", spawn.parameterData.getValue("position"));
            Assert.Equal("0,45,0", spawn.parameterData.getValue("rotation"));
            Assert.True(files.dirtyIcon.activeSelf);
            EngineHost.step();
            // After a further step, both frigates stand at the dragged position. FindObjectsOfType
            // also proves they are the only units in the scene.
            Assert.Equal(new[] { new Vector3(10, 5, 20), new Vector3(10, 5, 20) },
                Object.FindObjectsOfType<UnitPrefabInfo>().Select(u => u.transform.position));

            // Under a comma-decimal locale a fractional drag is still stored as three invariant numbers.
            CultureInfo culture = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                map.positionerHandle.transform.position = new Vector3(10.5f, 5, -2.25f);
                EngineHost.step();
                // Even under de-DE, 10.5 and -2.25 are written with dots, and the group is moved
                // to match.
                Assert.Equal("10.5,5,-2.25", spawn.parameterData.getValue("position"));
                Assert.Equal(new Vector3(10.5f, 5, -2.25f), map.spawnedItemGroups[spawn].transform.position);
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }

            // Removing the selected command in its editor drops the selection: a drag no longer writes to it or respawns it.
            CommandEditorController editor = Object.FindObjectsOfType<CommandEditorController>().Single(c => c.commandData == spawn);
            // Only a Remove button directly under the editor is taken, so Remove buttons nested
            // deeper inside it are not matched.
            editor.GetComponentsInChildren<Button>().Single(b => b.name == "Remove" && b.transform.parent == editor.transform).onClick.Invoke();
            Assert.Null(map.selectedSpawn);
            map.positionerHandle.transform.position = new Vector3(1, 1, 1);
            EngineHost.step();
            // Once the selection is gone, a drag leaves the stored position at its last value, and
            // no units remain in the scene.
            Assert.Equal("10.5,5,-2.25", spawn.parameterData.getValue("position"));
            Assert.Empty(Object.FindObjectsOfType<UnitPrefabInfo>());
        }
    }
}
