/*
 * Tests the tech tree editor and the tech picker inside the host scene: loading, editing, saving
 * and reloading a tree; Save As and a new tree's name prompt; the Back confirmation; moving and
 * deleting items; and the picker's per-faction locking. The static helpers open the editor through
 * a fresh launcher, load a file through the load box and find tree items or picker tiles. Tree
 * items are found by their tech's prefab name and tiles by their display label. Edits made here
 * are checked through the manager's techTreeData, the dirty state and files read back from disk.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using EditorHost;
using JALNERO;
using JALNERO.Core.GameState;
using JALNERO.Data;
using JALNERO.Data.GameState.StateData;
using JALNERO.Editors.UI.Launcher;
using JALNERO.Editors.UI.Mission.Forms;
using JALNERO.Editors.UI.Tech;
using JALNERO.Editors.UI.TechTree;
using JALNERO.Sys;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace DFCore.Tests
{
    /// <summary>
    /// The tech tree editor (file, tree edits, item form) and the tech picker, through the
    /// host scene.
    /// </summary>
    public class TechTreeTests
    {
        [Fact]
        public void loadedTreeTakesItemTechLevelAndParentAndReloadsSaved()
        {
            string package = TestScene.copySamplePackage();
            TechTreeEditorManager manager = openEditor(package);
            load(manager, "sample.json");
            Assert.Equal("Sample tech tree", manager.techTreeDataEditorController.nameField.text);
            // The sample tree has seven items, and a freshly loaded tree is not dirty.
            Assert.Equal(7, manager.techTreeData.techTreeItems.Count);
            Assert.False(manager.getDirtyState());

            // Picking another tech for a parent renames the links of its children.
            click(manager, "railgun");
            // A railgun item has exactly one tech field, and Single fails the test otherwise. Its
            // display name field is expected to be hidden.
            TechTreeItemSelectFormController techField = manager.formPanelController.currentTechTreeItemEditor.techTreeItemFields.Values.Single();
            Assert.Equal("Railgun", techField.requestButtonLabel.text);
            Assert.False(manager.formPanelController.currentTechTreeItemEditor.allFieldGameObjects.Single(x => x.Key.Name == "displayName").Value.activeSelf);
            techField.GetComponentInChildren<Button>().onClick.Invoke();
            TechEditorController picker = techField.techEditorController;
            Assert.True(picker.gameObject.activeSelf);
            // Carrier's tile is locked, and clicking it leaves the picker open. Picking the
            // unlocked Armour plating closes it.
            Assert.True(tile(picker, "Carrier").lockedIcon.activeSelf);
            click(tile(picker, "Carrier"));
            Assert.True(picker.gameObject.activeSelf);
            click(tile(picker, "Armour plating"));
            Assert.False(picker.gameObject.activeSelf);
            // Carrier's parents had railgun in place of armourplating before the pick.
            Assert.Equal(new[] { "armourplating", "shieldbooster" }, item(manager, "carrier").parentItems);
            Assert.True(manager.getDirtyState());

            // A level change moves the item; a right-click on an item one level up links it as parent.
            click(manager, "heavycannon");
            // The new level only reaches the tree's UI item after a step.
            manager.formPanelController.currentTechTreeItemEditor.textInputFields.Single(x => x.Key.Name == "treeLevel").Value.textField.text = "3";
            EngineHost.step();
            Assert.Equal(3, manager.techTreeUiEditor.getUiItemForTech("heavycannon").techTreeItemData.treeLevel);
            // With heavycannon selected, a right-click on carrier, one level up at 2 after the
            // move to 3, adds carrier as a parent.
            click(manager, "carrier", true);
            Assert.Equal(new[] { "armourplating", "carrier" }, item(manager, "heavycannon").parentItems);

            manager.fileManagerController.saveButton.onClick.Invoke();
            Assert.False(manager.getDirtyState());

            // Going back to the launcher and into the editor again clears the open tree, so the
            // checks after loading read the saved file.
            reopen(manager);
            Assert.Null(manager.techTreeData);
            load(manager, "sample.json");
            // The item that held railgun now holds armourplating and keeps its level, 1.
            Assert.Equal(1, item(manager, "armourplating").treeLevel);
            Assert.Null(item(manager, "railgun"));
            Assert.Equal(3, item(manager, "heavycannon").treeLevel);
            Assert.Equal(new[] { "armourplating", "carrier" }, item(manager, "heavycannon").parentItems);
        }

        [Fact]
        public void saveAsMovesLaterSavesAndNewTreeAsksForAName()
        {
            string package = TestScene.copySamplePackage();
            string techtrees = Path.Combine(package, "techtrees");
            string original = File.ReadAllText(Path.Combine(techtrees, "sample.json"));
            TechTreeEditorManager manager = openEditor(package);
            load(manager, "sample.json");

            manager.fileManagerController.saveAsButton.onClick.Invoke();
            // After Save As under "copy", plain saves write copy.json, and sample.json keeps its
            // original text.
            submitName(manager, "copy");
            manager.techTreeDataEditorController.nameField.text = "Renamed";
            manager.fileManagerController.saveHandler();
            Assert.Equal(original, File.ReadAllText(Path.Combine(techtrees, "sample.json")));
            Assert.Equal("Renamed", readTree(Path.Combine(techtrees, "copy.json")).displayName);
            // A file with no tree keeps the open tree and its file.
            string mission = "{\"MissionData\":[{\"refName\":\"raid\"}]}";
            File.WriteAllText(Path.Combine(techtrees, "raid.json"), mission);
            // raid.json holds a mission and no tree. The editor keeps the copy tree and its file,
            // so the save below leaves raid.json as it was.
            load(manager, "raid.json");
            manager.fileManagerController.saveHandler();
            Assert.Equal(mission, File.ReadAllText(Path.Combine(techtrees, "raid.json")));

            press(manager, "NewButton");
            // A new tree starts dirty and with no items.
            Assert.True(manager.getDirtyState());
            Assert.Empty(manager.techTreeData.techTreeItems);
            manager.techTreeDataEditorController.orderField.text = "4";
            manager.fileManagerController.saveHandler();
            // The new tree has no file yet, so saving opens the load box to ask for a name. Once a
            // name is given, the save completes and clears the dirty state.
            Assert.True(manager.fileManagerController.loadBoxController.gameObject.activeSelf);
            submitName(manager, "fresh");
            Assert.False(manager.getDirtyState());
            Assert.Equal(4, readTree(Path.Combine(techtrees, "fresh.json")).order);
            // copy.json is not touched by saving the new tree.
            Assert.Equal("Renamed", readTree(Path.Combine(techtrees, "copy.json")).displayName);
        }

        [Fact]
        public void backAsksOnlyAfterRealEdits()
        {
            string package = TestScene.copySamplePackage();
            EditorLauncherManager launcher;
            TechTreeEditorManager manager = openEditor(package, out launcher);

            // Opening an item, even one with no tech yet, is not an edit.
            File.WriteAllText(Path.Combine(package, "techtrees", "blank.json"),
                "{\"TechTreeData\":[{\"displayName\":\"Blank\",\"techTreeItems\":[{\"techReference\":{\"gameDataPrefabName\":\"\"},\"treeLevel\":0}]}]}");
            load(manager, "blank.json");
            // The blank item's tech prefab name is "", so it is found and clicked by the empty
            // string, and its picker label is empty too.
            click(manager, "");
            Assert.Equal("", manager.formPanelController.currentTechTreeItemEditor.techTreeItemFields.Values.Single().requestButtonLabel.text);
            Assert.False(manager.fileManagerController.dirtyIcon.activeSelf);
            // Nothing was edited, so Back returns straight to the launcher with no confirmation.
            press(manager, "BackButton");
            Assert.True(launcher.launcher.activeSelf);

            // Unlinking by right-click is an edit: Back asks, and confirming leaves.
            reopen(manager);
            load(manager, "sample.json");
            click(manager, "railgun");
            click(manager, "lightlaser", true);
            // Right-clicking railgun's only parent, lightlaser, while railgun is selected removes
            // that link.
            Assert.Empty(item(manager, "railgun").parentItems);
            Assert.True(manager.fileManagerController.dirtyIcon.activeSelf);
            press(manager, "BackButton");
            Assert.True(manager.backConfirmModal.gameObject.activeSelf);
            // Back with unsaved edits shows the modal and stays in the editor until Confirm is
            // pressed.
            Assert.True(launcher.techTreeEditor.activeSelf);
            press(manager, "ConfirmButton");
            Assert.True(launcher.launcher.activeSelf);
            Assert.False(launcher.techTreeEditor.activeSelf);
        }

        [Fact]
        public void reorderStaysInTheLevelAndDeleteDropsLinks()
        {
            TechTreeEditorManager manager = openEditor(TestScene.copySamplePackage());
            load(manager, "sample.json");
            // Pressed before any item is selected. The order checked below is what follows from it
            // and the two moves up.
            press(manager, "MoveDownButton");

            click(manager, "shieldbooster");
            press(manager, "MoveUpButton");
            press(manager, "MoveUpButton");
            Assert.Equal(new[] { "frigate", "lightlaser", "shieldbooster", "railgun", "", "carrier", "heavycannon" },
                manager.techTreeData.techTreeItems.Select(x => x.techReference.gameDataPrefabName));
            press(manager, "MoveUpButton");
            // A third move up leaves shieldbooster at index 2, because it may not leave its level.
            Assert.Equal("shieldbooster", manager.techTreeData.techTreeItems[2].techReference.gameDataPrefabName);

            click(manager, "railgun");
            press(manager, "DeleteButton");
            // The deletion is checked only after a step.
            EngineHost.step();
            Assert.Null(manager.formPanelController.currentTechTreeItemEditor);
            Assert.Null(manager.techTreeUiEditor.getUiItemForTech("railgun"));
            // Deleting railgun removes it from its children's parent lists, so carrier keeps only
            // shieldbooster and heavycannon's list is empty.
            Assert.Equal(new[] { "shieldbooster" }, item(manager, "carrier").parentItems);
            Assert.Empty(item(manager, "heavycannon").parentItems);
        }

        [Fact]
        public void pickerLocksAndUnlocksPerFaction()
        {
            string package = TestScene.copySamplePackage();
            // The picker is built on its own here, without the launcher, from a state read from
            // the package. The system service is booted first.
            Service<SystemService>.GetInstance().boot();
            State state = State.fromCampaignPackage(new CampaignPackage(package));
            // Marks the second faction inactive, so the selector lists only the active ones.
            state.factionStates.factionDataCollection.factions[1].active = false;
            TechEditorController picker = TechEditorScene.build(SceneKit.createObject("Root").transform);
            Requester requester = new Requester();
            List<TechFactionData> tech = new List<TechFactionData>
            {
                new TechFactionData { factionId = 0, levelData = new List<TechLevelData> { new TechLevelData { techPrefabName = "frigate", level = 1 } } }
            };
            picker.init(requester, tech, state, "Set starting tech");
            // No tile labelled "Point defence" is built, so tile returns null.
            Assert.Equal(new[] { "Player fleet", "Traders" }, picker.factionSelector.options.Select(x => x.text));
            Assert.Null(tile(picker, "Point defence"));

            Assert.False(tile(picker, "Frigate").lockedIcon.activeSelf);
            click(tile(picker, "Frigate"));
            // Clicking an unlocked tile locks it again, and clicking a locked one unlocks it. The
            // change is written into the list passed to init, here faction 0's levelData.
            Assert.True(tile(picker, "Frigate").lockedIcon.activeSelf);
            click(tile(picker, "Railgun"));
            Assert.False(tile(picker, "Railgun").lockedIcon.activeSelf);
            Assert.Equal(new[] { "railgun" }, tech[0].levelData.Select(x => x.techPrefabName));

            // The second option is the second active faction.
            picker.factionSelector.value = 1;
            // Option 1 is the second active faction, factionId 2, for which railgun is locked.
            Assert.True(tile(picker, "Railgun").lockedIcon.activeSelf);
            click(tile(picker, "Carrier"));
            picker.doneButton.GetComponent<Button>().onClick.Invoke();
            Assert.False(picker.gameObject.activeSelf);
            // Done closes the picker and hands back the same list instance. It now holds a new
            // entry for faction 2 with carrier.
            Assert.Same(tech, requester.received);
            Assert.Equal(new[] { "carrier" }, tech.Single(x => x.factionId == 2).levelData.Select(x => x.techPrefabName));

            // Opening on a local faction that is not the first option shows its option; picking the first switches.
            state.factionStates.localPlayerFaction = state.factionStates.factionDataCollection.factions[2];
            picker.init(requester, tech, state, "Set starting tech");
            // With faction 2 as the local faction, init selects its option, 1, and shows its
            // carrier unlocked.
            Assert.Equal(1, picker.factionSelector.value);
            Assert.False(tile(picker, "Carrier").lockedIcon.activeSelf);
            picker.factionSelector.value = 0;
            // Switching to option 0 shows faction 0's tiles, with railgun unlocked.
            Assert.False(tile(picker, "Railgun").lockedIcon.activeSelf);
        }

        class Requester : ITechRequester
        {
            /// <summary>
            /// Holds the last list given to the picker's callback, for the identity check after
            /// Done.
            /// </summary>
            public List<TechFactionData> received;

            public void recieveTechData(List<TechFactionData> techFactionData)
            {
                received = techFactionData;
            }
        }

        static TechTreeEditorManager openEditor(string package)
        {
            EditorLauncherManager launcher;
            // For tests that don't need the launcher.
            return openEditor(package, out launcher);
        }

        static TechTreeEditorManager openEditor(string package, out EditorLauncherManager launcher)
        {
            // Each call builds a new launcher. It is stepped after the build and again after
            // launching the editor, and only then is the manager looked up.
            launcher = EditorScene.build();
            EngineHost.step();
            launcher.openCampaignPackage(package);
            launcher.launchTechTreeEditor();
            EngineHost.step();
            return launcher.techTreeEditor.GetComponentInChildren<TechTreeEditorManager>();
        }

        static void reopen(TechTreeEditorManager manager)
        {
            // Going through the launcher and back leaves the manager with no tree loaded. The same
            // manager object is checked afterwards.
            manager.editorLauncherManager.launchLauncher();
            manager.editorLauncherManager.launchTechTreeEditor();
            EngineHost.step();
        }

        static void load(TechTreeEditorManager manager, string file)
        {
            // Opens the load box, picks the file, submits and steps. The loaded tree is used only
            // after that step.
            press(manager, "LoadButton");
            manager.fileManagerController.loadBoxController.selectFile(file);
            press(manager, "Submit");
            EngineHost.step();
        }

        static void submitName(TechTreeEditorManager manager, string name)
        {
            // Names a file through the load box that Save As and the new-tree save open. Unlike
            // load, it does not step.
            manager.fileManagerController.loadBoxController.selectFile(name);
            press(manager, "Submit");
        }

        /// <summary>Clicks the tech tree editor's button of that name.</summary>
        static void press(TechTreeEditorManager manager, string name)
        {
            // The first button with that GameObject name under the tech tree editor. First throws
            // when there is none, and no step follows.
            manager.editorLauncherManager.techTreeEditor.GetComponentsInChildren<Button>().First(b => b.name == name).onClick.Invoke();
        }

        static TechTreeData readTree(string file)
        {
            TechTreeData tree = new TechTreeData();
            // Single fails unless the file holds exactly one tree entry, which is then parsed into
            // a new TechTreeData.
            tree.parse(GameData.load<TechTreeData>(new FileInfo(file)).Single());
            return tree;
        }

        static TechTreeItemData item(TechTreeEditorManager manager, string tech)
        {
            // List.Find gives null when no item has that prefab name, which the railgun check
            // after the reload relies on.
            return manager.techTreeData.techTreeItems.Find(x => x.techReference.gameDataPrefabName == tech);
        }

        static void click(TechTreeEditorManager manager, string tech, bool right = false)
        {
            // A null reference error here means no UI item has that tech. right picks the right
            // mouse button, otherwise left, and one step follows.
            manager.techTreeUiEditor.getUiItemForTech(tech).OnPointerClick(new PointerEventData(null) { button = right ? PointerEventData.InputButton.Right : PointerEventData.InputButton.Left });
            EngineHost.step();
        }

        static void click(TechUnlockItem tile)
        {
            // A new PointerEventData has the left button set by default, so this is a left click
            // with no step.
            tile.OnPointerClick(new PointerEventData(null));
        }

        static TechUnlockItem tile(TechEditorController picker, string displayName)
        {
            // Matches the tile's label, not its prefab name, and gives null when no tile has it.
            return picker.techUnlockItems.Find(x => x.nameLabel.text == displayName);
        }
    }
}
