/*
 * Drives the script editor scene end to end. Each test builds the editors under one root, opens a
 * copy of the sample package, and then works the widgets by invoking button handlers and setting
 * field text or drop-down values. It then checks the MissionData or CampaignData those widgets
 * write to. open and openMission fill the fields parts, fleet, package and state, so the tests
 * that read those fields call one of them first. EngineHost.step advances the engine a frame
 * wherever a check depends on work that takes effect later, such as a removed editor reading as
 * destroyed or a panel being built. The helpers find a widget by member name in an editor's
 * per-member dictionaries and read drop-down option labels.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using EditorHost;
using JALNERO.Core.Attributes;
using JALNERO.Core.GameState;
using JALNERO.Data;
using JALNERO.Editors.UI.Common.ItemGroups;
using JALNERO.Editors.UI.CommonFormElements.DFScript;
using JALNERO.Editors.UI.Files;
using JALNERO.Editors.UI.Fleet;
using JALNERO.Editors.UI.Launcher;
using JALNERO.Editors.UI.Mission;
using JALNERO.Editors.UI.Mission.Forms;
using JALNERO.Editors.UI.TechTree;
using JALNERO.UI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static JALNERO.Data.DFScript.DFScriptController;

namespace DFCore.Tests
{
    /// <summary>
    /// The script lists, editors and form widgets of ScriptEditorScene, on a mission
    /// script and on the sample campaign's script.
    /// </summary>
    public class ScriptEditingTests
    {
        /// <summary>
        /// Set by open and read by the tests and helpers. xUnit makes a new instance of the class
        /// for each test, so these fields never carry over from one test to another.
        /// </summary>
        ScriptEditorScene.Parts parts;
        FleetEditorController fleet;
        CampaignPackage package;
        State state;

        /// <summary>
        /// Builds the fleet editor and the script editor under one root object and activates the
        /// root only after both are built. It then hands the package to the launcher, derives the
        /// game state from that package, and steps one frame.
        /// </summary>
        void open(string folder = null)
        {
            // With no folder given, each call works on a fresh copy of the sample package. The
            // asset picker test passes a copy it has already filled with files.
            folder = folder ?? TestScene.copySamplePackage();
            GameObject root = SceneKit.createObject("Scene", null, false);
            EditorLauncherManager launcher = SceneKit.create<EditorLauncherManager>("EditorLauncherManager", root.transform);
            fleet = FleetEditorScene.build(root.transform);
            parts = ScriptEditorScene.build(root.transform, fleet, launcher);
            root.SetActive(true);
            // The same package object goes to the launcher and to the field, so the state built on
            // the next line reads the package the launcher holds.
            launcher.campaignPackage = package = new CampaignPackage(folder);
            state = State.fromCampaignPackage(package);
            EngineHost.step();
        }

        /// <summary>
        /// Gives a new, empty mission the opened package and points all four lists at that mission.
        /// The item groups list takes no state.
        /// </summary>
        MissionData openMission()
        {
            open();
            MissionData mission = new MissionData();
            mission.setCampaignPackage(package);
            parts.objectivesList.init(mission, state);
            parts.triggersList.init(mission, state);
            parts.timersList.init(mission, state);
            parts.itemGroupsList.init(mission);
            return mission;
        }

        /// <summary>Opens the objective's events and adds a command of that class to its first event.</summary>
        CommandEditorController addCommand(ObjectiveEditorController objective, string command)
        {
            // Relies on the first event group of an objective being onActivate, as the commands
            // test asserts.
            click(objective, "EditEvents");
            EngineHost.step();
            CommandListController onActivate = parts.eventGroupList.eventGroupList[0];
            // Selects the command by its position in addCommandDropDownOptionValue, so the name
            // must match one of those values exactly.
            onActivate.addCommandDropDown.value = onActivate.addCommandDropDownOptionValue.IndexOf(command);
            click(onActivate, "AddCommand");
            // The newest editor is taken as the one just added.
            return onActivate.commandEditors.Last();
        }

        /// <summary>Clicks the owner's button of that name, as the scene wires it.</summary>
        static void click(Component owner, string name)
        {
            // GetComponentsInChildren searches every descendant, so the parent check keeps only
            // the owner's direct child buttons. Without it, a same-named button of a nested
            // editor, such as a command's Remove button inside an event list, would also match.
            // Single fails the test if no button matches or if more than one does.
            owner.GetComponentsInChildren<Button>().Single(x => x.transform.parent == owner.transform && x.gameObject.name == name).onClick.Invoke();
        }

        static T field<T>(Dictionary<MemberInfo, T> fields, string name)
        {
            // Looks up a widget by the name of the data member it edits. It fails if no entry, or
            // more than one entry, has that name.
            return fields.Single(x => x.Key.Name == name).Value;
        }

        static string[] options(DropDownController dropDown)
        {
            // Returns the option labels in display order, so checks can include the placeholder
            // entry at index 0.
            return dropDown.dropDownField.options.Select(x => x.text).ToArray();
        }

        [Fact]
        public void objectivesAndTriggersOfMissionAndCampaignAreAddedEditedAndRemoved()
        {
            MissionData mission = openMission();
            CampaignData campaign = package.campaignData;
            // Re-inits the triggers list with the campaign, so triggers added below go to
            // campaign.triggers, while objectives still go to the mission.
            parts.triggersList.init(campaign, state);
            // The add menus here offer exactly one objective type and one trigger type.
            Assert.Equal(new[] { "Timer" }, parts.objectivesList.addObjectiveDropDown.options.Select(x => x.text));
            Assert.Equal(new[] { "CampaignStart" }, parts.triggersList.addTriggerDropDown.options.Select(x => x.text));

            click(parts.objectivesList, "AddObjective");
            ObjectiveEditorController objective = Assert.Single(parts.objectivesList.objectiveEditors);
            Assert.Same(Assert.Single(mission.objectives), objective.objectiveData);
            Assert.Equal("Timer", objective.objectiveData.conditionType);
            // The keys are sorted so the check does not depend on the order the fields were built
            // in.
            Assert.Equal(new[] { "activeAtStart", "displayName", "timer" }, objective.allFieldGameObjects.Keys.Select(x => x.Name).OrderBy(x => x));

            // The sample campaign may already hold triggers, so the test compares counts and takes
            // the last editor instead of expecting a single one.
            int before = campaign.triggers.Count;
            click(parts.triggersList, "AddTrigger");
            TriggerEditorController trigger = parts.triggersList.triggerEditors.Last();
            Assert.Same(campaign.triggers.Last(), trigger.triggerData);
            Assert.Equal("CampaignStart", trigger.triggerTypeName.text);
            Assert.True(trigger.triggerData.activeAtStart);
            // The trigger's activeAtStart value is true, but the widget for that field is hidden.
            Assert.False(field(trigger.allFieldGameObjects, "activeAtStart").activeSelf);
            // Changing the text alone writes displayName back, with no submit step.
            field(trigger.textInputFields, "displayName").textField.text = "Opening";
            Assert.Equal("Opening", trigger.triggerData.displayName);

            click(objective, "Remove");
            click(trigger, "Remove");
            // One frame is stepped so the two removals take effect before the checks.
            EngineHost.step();
            Assert.Empty(mission.objectives);
            Assert.Empty(parts.objectivesList.objectiveEditors);
            // Unity's bool conversion on a Component is false once the object is destroyed, so
            // this checks that the removed editor was destroyed, not just dropped from the list.
            Assert.False(objective);
            Assert.Equal(before, campaign.triggers.Count);
            Assert.DoesNotContain(trigger, parts.triggersList.triggerEditors);
        }

        [Fact]
        public void commandsAreAddedLinkedEditedSummarisedAndRemovedPerEvent()
        {
            MissionData mission = openMission();
            click(parts.objectivesList, "AddObjective");
            ObjectiveEditorController objective = parts.objectivesList.objectiveEditors[0];
            List<JALNERO.Data.DFScript.DFScriptController> changed = new List<JALNERO.Data.DFScript.DFScriptController>();
            // Records every script controller named by ScriptControllerDataChange. The handler
            // stays attached to the service instance until it is removed after the Remove click,
            // so it sees both the add and the remove.
            System.EventHandler<JALNERO.Core.Events.Args.EditorEventArgsScriptControllerData> record = (s, e) => changed.Add(e.scriptController);
            JALNERO.Service<JALNERO.Editors.Events.EditorEvents>.GetInstance().ScriptControllerDataChange += record;
            CommandEditorController editor = addCommand(objective, "SpawnItemGroupAtPosition");
            Assert.Contains(mission, changed);

            Assert.Equal(new[] { "onActivate", "onComplete" }, parts.eventGroupList.eventGroupList.Select(x => x.eventTitle.text));
            // Only the two item-group spawn commands are offered for an objective event. They are
            // sorted so the check ignores menu order.
            Assert.Equal(new[] { "SpawnItemGroup", "SpawnItemGroupAtPosition" }, parts.eventGroupList.eventGroupList[0].addCommandDropDownOptionValue.OrderBy(x => x));
            CommandData command = Assert.Single(mission.commands);
            Assert.Same(command, editor.commandData);
            // A new SpawnItemGroupAtPosition command starts with its position stored as "0,0,0".
            Assert.Equal("0,0,0", command.parameterData.getValue("position"));
            Output link = Assert.Single(objective.objectiveData.onActivate);
            // Adding the command links it in two places: the command goes into mission.commands,
            // and onActivate gets one Output that targets the command's refName on its "execute"
            // input.
            Assert.Equal((command.refName, "execute"), (link.targetRefName, link.targetInputName));

            field(editor.textInputFields, "delay").textField.text = "2.5";
            // Typing "4" into X alone changes the stored text from "0,0,0" to "4,0,0". Y and Z
            // keep their values.
            field(editor.vector3Fields, "position").inputX.text = "4";
            Assert.Equal(2.5f, command.delay);
            Assert.Equal("4,0,0", command.parameterData.getValue("position"));
            // After a frame the editor is closed. Its header summary shows the delay as "2.5" and
            // the position as "(4,0,0)".
            EngineHost.step();
            Assert.False(editor.isOpen());
            Assert.True(editor.delayContainer.activeSelf);
            Assert.Equal("2.5", editor.delayText.text);
            Assert.True(editor.descriptionContainer.activeSelf);
            Assert.Equal("(4,0,0)", editor.description.text);
            // Clicking the header opens the editor again and shows its contents.
            click(editor, "Header");
            EngineHost.step();
            Assert.True(editor.isOpen() && editor.contents.gameObject.activeSelf);

            // Under a comma-decimal culture the stored text still reads back as the shown vector.
            CultureInfo culture = CultureInfo.CurrentCulture;
            try
            {
                // de-DE uses a comma as its decimal separator. The check does not fix what X
                // becomes. It needs the stored text to split on commas into exactly three
                // invariant-culture numbers equal to the shown vector: an X of 4.5 must be stored
                // as "4.5,0,0". A comma decimal would split into four parts and fail.
                CultureInfo.CurrentCulture = new CultureInfo("de-DE");
                Vector3FormController position = field(editor.vector3Fields, "position");
                position.inputX.text = "4,5";
                Vector3 shown = position.getValue();
                Assert.Equal(new[] { shown.x, shown.y, shown.z }, command.parameterData.getValue("position").Split(',').Select(x => float.Parse(x, CultureInfo.InvariantCulture)));
            }
            finally
            {
                // CurrentCulture is per thread, so it is restored in finally, even when an assert
                // fails, to keep de-DE from reaching later code on the same thread.
                CultureInfo.CurrentCulture = culture;
            }

            // Clearing the list lets the removal's change event be checked on its own.
            changed.Clear();
            click(editor, "Remove");
            JALNERO.Service<JALNERO.Editors.Events.EditorEvents>.GetInstance().ScriptControllerDataChange -= record;
            Assert.Contains(mission, changed);
            Assert.Empty(mission.commands);
            // Removing the command also removes the onActivate link that pointed to it.
            Assert.Empty(objective.objectiveData.onActivate);
            Assert.Empty(parts.eventGroupList.eventGroupList[0].commandEditors);

            click(parts.eventGroupList, "Close");
            // A campaign trigger's events are a single group whose only command type is
            // SpawnMission.
            parts.triggersList.init(package.campaignData, state);
            click(parts.triggersList, "AddTrigger");
            click(parts.triggersList.triggerEditors[0], "EditEvents");
            EngineHost.step();
            Assert.Equal(new[] { "SpawnMission" }, Assert.Single(parts.eventGroupList.eventGroupList).addCommandDropDownOptionValue);
        }

        [Fact]
        public void sourceWormholeIsShownOnlyForTheWormholeSpawnMethod()
        {
            openMission();
            click(parts.objectivesList, "AddObjective");
            CommandEditorController editor = addCommand(parts.objectivesList.objectiveEditors[0], "SpawnItemGroup");
            GameObject wormhole = field(editor.allFieldGameObjects, "sourceWormhole");
            DropDownController spawnMethod = field(editor.dropDownFields, "spawnMethod");
            Assert.False(wormhole.activeSelf);

            // Index 1 of spawnMethod is stored as "Wormhole" and shows sourceWormhole. Index 0
            // hides it again.
            spawnMethod.dropDownField.value = 1;
            Assert.Equal("Wormhole", editor.commandData.parameterData.getValue("spawnMethod"));
            Assert.True(wormhole.activeSelf);
            spawnMethod.dropDownField.value = 0;
            Assert.False(wormhole.activeSelf);
        }

        [Fact]
        public void timersAreAddedNamedGivenEventsListedByTimerConditionsAndRemoved()
        {
            MissionData mission = openMission();
            click(parts.timersList, "AddTimer");
            click(parts.timersList, "AddTimer");
            TimerEditorController first = parts.timersList.timerEditors[0];
            TimerEditorController second = parts.timersList.timerEditors[1];
            field(first.textInputFields, "displayName").textField.text = "Alarm";
            field(second.textInputFields, "displayName").textField.text = "Reinforcements";
            // The duration text "30" is stored as the float 30, and the timer's title follows its
            // displayName.
            field(second.textInputFields, "duration").textField.text = "30";
            Assert.Equal("Alarm", mission.missionTimers[0].displayName);
            Assert.Equal("Alarm", first.timerNameTitle.text);
            Assert.Equal(30f, mission.missionTimers[1].duration);

            click(second, "EditEvents");
            // A timer's events panel is labelled "Timer" and has a single onComplete group.
            Assert.Equal("Timer", parts.eventGroupList.typeLabel.text);
            Assert.Equal("onComplete", Assert.Single(parts.eventGroupList.eventGroupList).eventTitle.text);
            click(parts.eventGroupList, "Close");

            click(parts.objectivesList, "AddObjective");
            ObjectiveEditorController objective = parts.objectivesList.objectiveEditors[0];
            DropDownController timer = field(objective.dropDownFields, "timer");
            // The timer drop-down lists the placeholder first, then the timers in mission order.
            // Value 2 therefore selects the second timer, and the objective stores that timer's
            // refName, not its name.
            Assert.Equal(new[] { "<none selected>", "Alarm", "Reinforcements" }, options(timer));
            timer.dropDownField.value = 2;
            Assert.Equal(mission.missionTimers[1].refName, objective.objectiveData.parameterData.getValue("timer"));

            // Renaming a timer updates the options of a drop-down that is already open.
            field(second.textInputFields, "displayName").textField.text = "Backup";
            Assert.Equal(new[] { "<none selected>", "Alarm", "Backup" }, options(timer));
            // After the first timer is removed, the options shrink to two. The selection follows
            // the timer object, which moves from index 2 to index 1, and the stored refName stays
            // the same.
            click(first, "Remove");
            Assert.Same(second.missionTimerData, Assert.Single(mission.missionTimers));
            Assert.Equal(new[] { "<none selected>", "Backup" }, options(timer));
            Assert.Same(second.missionTimerData, timer.getValue<MissionData.MissionTimerData>());
            Assert.Equal(second.missionTimerData.refName, objective.objectiveData.parameterData.getValue("timer"));
        }

        [Fact]
        public void itemGroupsAreAddedThroughTheFleetEditorShownListedAndRemoved()
        {
            MissionData mission = openMission();
            click(parts.objectivesList, "AddObjective");
            CommandEditorController editor = addCommand(parts.objectivesList.objectiveEditors[0], "SpawnItemGroup");
            DropDownController groupField = field(editor.dropDownFields, "itemGroup");
            click(parts.eventGroupList, "Close");

            click(parts.itemGroupsList, "AddItemGroup");
            // AddItemGroup adds the group to the mission and opens the fleet editor before
            // anything is submitted.
            ItemGroupData group = Assert.Single(mission.itemGroups);
            Assert.True(fleet.fleetEditorUI.activeSelf);
            fleet.displayNameField.text = "Raiders";
            // Adds a ship row and steps a frame before the row is used. It then picks ship option
            // 1 with a count of 3 and submits the fleet as "Raiders".
            fleet.addShipButtonClickHandler();
            EngineHost.step();
            fleet.ships[0].shipDropDown.value = 1;
            fleet.ships[0].countChangeHandler("3");
            fleet.submitFleet();

            ItemGroupsListItem row = Assert.Single(parts.itemGroupsList.itemGroupListItems);
            Assert.Equal("Raiders", row.displayNameText.text);
            Assert.Equal("3", Assert.Single(row.thumbnails).count.text);
            // The new group shows up at once in the drop-down of a command editor that was already
            // built.
            Assert.Equal(new[] { "<none selected>", "Raiders" }, options(groupField));
            groupField.dropDownField.value = 1;
            Assert.Equal(group.refName, editor.commandData.parameterData.getValue("itemGroup"));

            // Removing the row also clears the command's stored item group to an empty string and
            // leaves only the placeholder option.
            click(row, "Remove");
            Assert.Empty(mission.itemGroups);
            Assert.Empty(parts.itemGroupsList.itemGroupListItems);
            Assert.Equal(new[] { "<none selected>" }, options(groupField));
            Assert.Equal("", editor.commandData.parameterData.getValue("itemGroup"));
        }

        [Fact]
        public void assetPickersStoreTheBundlePathOfThePickedFile()
        {
            string folder = TestScene.copySamplePackage();
            // Writes empty files under the package's assets folder. pick requires each file box to
            // list exactly one entry, so each picker must list only its own kind of file;
            // notes.txt must appear in none of them.
            foreach (string file in new[] { "sounds/alarm.wav", "sounds/notes.txt", "sprites/logo.png", "cutscenes/intro.playable" })
            {
                Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(folder, "assets", file)));
                File.WriteAllText(Path.Combine(folder, "assets", file), "");
            }
            open(folder);
            MissionData mission = new MissionData();
            parts.objectivesList.init(mission, state);
            click(parts.objectivesList, "AddObjective");
            // The pickers are created standalone from the templates the objective editor's form
            // references hold.
            BaseEditorFormReferences refs = parts.objectivesList.objectiveEditors[0].formRefs;

            AudioSelectorController audio = UIController.createFromTemplate<AudioSelectorController>(refs.audioSelectorTemplate.gameObject);
            // The stored value is the file's path relative to the assets folder, with forward
            // slashes.
            Assert.Equal("sounds/alarm.wav", pick(audio, audio.loadButton, audio.loadBoxController, audio.getValue));
            Assert.Equal("sounds/alarm.wav", audio.filename.text);
            SpriteSelectorController sprite = UIController.createFromTemplate<SpriteSelectorController>(refs.spriteSelectorTemplate.gameObject);
            Assert.Equal("sprites/logo.png", pick(sprite, sprite.loadButton, sprite.loadBoxController, sprite.getValue));
            // The preview sprite is named after the file without its extension.
            Assert.Equal("logo", sprite.spritePreview.sprite.name);
            CutsceneSelectorController cutscene = UIController.createFromTemplate<CutsceneSelectorController>(refs.cutsceneSelectorTemplate.gameObject);
            Assert.Equal("cutscenes/intro.playable", pick(cutscene, cutscene.loadButton, cutscene.loadBoxController, cutscene.getValue));
        }

        /// <summary>Opens the picker's file box, which must list one file, picks it and returns the stored value.</summary>
        static string pick(BaseFormElement picker, Button load, LoadBoxController box, System.Func<string> value)
        {
            // The listener is added before the box opens and counts value changes. The check below
            // requires exactly one change for the whole open, select and submit sequence.
            int changes = 0;
            picker.onValueChanged.AddListener(() => changes++);
            load.onClick.Invoke();
            Assert.True(box.gameObject.activeSelf);
            box.selectFile(Assert.Single(box.entries));
            // Unlike click, this matches a Submit button anywhere inside the box.
            box.GetComponentsInChildren<Button>().First(b => b.name == "Submit").onClick.Invoke();
            Assert.False(box.gameObject.activeSelf);
            Assert.Equal(1, changes);
            return value();
        }

        [Fact]
        public void plainFieldsAndParametersAreWrittenBackAndShownAgainOnReopen()
        {
            MissionData mission = openMission();
            click(parts.timersList, "AddTimer");
            click(parts.objectivesList, "AddObjective");
            ObjectiveEditorController objective = parts.objectivesList.objectiveEditors[0];
            field(objective.textInputFields, "displayName").textField.text = "Hold out";
            field(objective.checkboxFields, "activeAtStart").toggleField.isOn = true;
            // Value 1 is the only timer, since index 0 is the placeholder.
            field(objective.dropDownFields, "timer").dropDownField.value = 1;
            ObjectiveData data = mission.objectives[0];
            Assert.Equal(("Hold out", true), (data.displayName, data.activeAtStart));
            // Only the timer is stored as a parameter. displayName and activeAtStart are written
            // to plain fields of the objective.
            KVPData timer = Assert.Single(data.parameterData.parameters);
            Assert.Equal(("timer", mission.missionTimers[0].refName), (timer.key, timer.value));

            // Re-initing the list rebuilds the editors from the data, so the values read next come
            // from the objective data.
            parts.objectivesList.init(mission, state);
            objective = Assert.Single(parts.objectivesList.objectiveEditors);
            Assert.Equal("Hold out", field(objective.textInputFields, "displayName").textField.text);
            Assert.True(field(objective.checkboxFields, "activeAtStart").toggleField.isOn);
            Assert.Same(mission.missionTimers[0], field(objective.dropDownFields, "timer").getValue<MissionData.MissionTimerData>());

            // Fields exposed by the class's name list, with two attributes or none, on a timer
            // whose named note starts empty and whose group list is read from the field.
            ItemGroupData raiders = new ItemGroupData { displayName = "Raiders" };
            mission.itemGroups.Add(raiders);
            NotedTimer noted = new NotedTimer();
            noted.groups.Add(raiders);
            mission.missionTimers.Add(noted);
            // Re-initing puts the noted timer's editor at index 1, after the timer added earlier.
            parts.timersList.init(mission, state);
            TimerEditorController notedEditor = parts.timersList.timerEditors[1];
            // The groups widget reads its list from the field, so it shows the group added before
            // the editor was built.
            Assert.Same(raiders, Assert.Single(field(notedEditor.itemGroupFields, "groups").getValue()));
            field(notedEditor.textInputFields, "note").textField.text = "Hold the gate";
            field(notedEditor.textInputFields, "code").textField.text = "X7";
            Assert.Equal(("Hold the gate", "X7"), (noted.note, noted.code));
            parts.timersList.init(mission, state);
            // After a rebuild, the timer's description line shows its note.
            Assert.Equal("Hold the gate", parts.timersList.timerEditors[1].description.text);
            Assert.Equal("X7", field(parts.timersList.timerEditors[1].textInputFields, "code").textField.text);
        }

        [Fact]
        public void techTreeItemFieldsListedByTheClassAreWrittenBack()
        {
            string folder = TestScene.copySamplePackage();
            // Builds the whole editor scene through the launcher instead of open, so this test
            // sets none of the shared fields.
            EditorLauncherManager launcher = EditorScene.build();
            EngineHost.step();
            launcher.openCampaignPackage(folder);
            launcher.launchTechTreeEditor();
            EngineHost.step();
            TechTreeEditorManager manager = launcher.techTreeEditor.GetComponentInChildren<TechTreeEditorManager>();
            System.Action<string> press = name => launcher.techTreeEditor.GetComponentsInChildren<Button>().First(b => b.name == name).onClick.Invoke();
            press("LoadButton");
            // Loads sample.json through the file box before any tech tree item form is shown.
            manager.fileManagerController.loadBoxController.selectFile("sample.json");
            press("Submit");
            EngineHost.step();

            NotedTechItem noted = new NotedTechItem();
            // The form is shown for a new item that does not come from the loaded tree.
            manager.formPanelController.showTechTreeEditor(noted);
            TechTreeEditorController form = manager.formPanelController.currentTechTreeItemEditor;
            field(form.textInputFields, "note").textField.text = "Hold the gate";
            field(form.textInputFields, "code").textField.text = "X7";
            Assert.Equal(("Hold the gate", "X7"), (noted.note, noted.code));
        }

        /// <summary>A tech tree item whose class lists a field with two attributes and ones with none.</summary>
        [ExposeInEditor("note", "code", "groups")]
        public class NotedTechItem : TechTreeItemData
        {
            /// <summary>
            /// Only note carries attributes: a display name and the multi-line option. code and
            /// groups have none and are still exposed because the class lists them by name. note
            /// starts as an empty string here.
            /// </summary>
            [EditorFieldName("Note"), EditorFieldOptions(EditorFieldOptions.EditorFieldOption.MultiLine)]
            public string note = "";
            public string code = "";
            public List<ItemGroupData> groups = new List<ItemGroupData>();
        }

        /// <summary>A timer whose class lists a named field with two attributes and ones with none.</summary>
        [ExposeInEditor("note", "code", "groups")]
        public class NotedTimer : MissionData.MissionTimerData
        {
            /// <summary>
            /// Same members as the tech tree item, but note starts null; the timer test shows its
            /// description once a note has been typed.
            /// </summary>
            [EditorFieldName("Note"), EditorFieldOptions(EditorFieldOptions.EditorFieldOption.MultiLine)]
            public string note;
            public string code = "";
            public List<ItemGroupData> groups = new List<ItemGroupData>();
        }

        [Fact]
        public void unknownConditionAndCommandTypesKeepTheirEditorsAndParameters()
        {
            MissionData mission = new MissionData();
            CommandData command = new CommandData { command = "Reinforce" };
            // "Reinforce" and "Escort" are not among the types the add menus offer, yet their
            // editors must still be built and their parameters kept.
            command.parameterData.setValue("wave", "2");
            mission.commands.Add(command);
            ObjectiveData escort = new ObjectiveData { conditionType = "Escort", displayName = "Escort" };
            escort.parameterData.setValue("ship", "freighter");
            // This link puts the command into the first event group of the escort objective.
            escort.onActivate.Add(new Output { targetRefName = command.refName, targetInputName = "execute" });
            mission.objectives.Add(escort);
            mission.objectives.Add(new ObjectiveData { conditionType = "Timer" });
            open();
            parts.objectivesList.init(mission, state);

            // Both objectives get an editor, the unknown type as well as the Timer.
            Assert.Equal(2, parts.objectivesList.objectiveEditors.Count);
            ObjectiveEditorController objective = parts.objectivesList.objectiveEditors[0];
            field(objective.textInputFields, "displayName").textField.text = "Escort the freighter";
            Assert.Equal("Escort the freighter", escort.displayName);
            // Editing displayName leaves the unknown type's parameter unchanged.
            Assert.Equal("freighter", escort.parameterData.getValue("ship"));

            click(objective, "EditEvents");
            CommandEditorController editor = Assert.Single(parts.eventGroupList.eventGroupList[0].commandEditors);
            Assert.Equal("Reinforce", editor.commandTypeName.text);
            field(editor.textInputFields, "delay").textField.text = "5";
            Assert.Equal(5f, command.delay);
            // Editing the delay leaves the command's unknown parameter unchanged.
            Assert.Equal("2", command.parameterData.getValue("wave"));
        }

        [Fact]
        public void aCommandAnotherEventStillTargetsIsKeptUntilItsLastLinkIsRemoved()
        {
            MissionData mission = new MissionData();
            CommandData command = new CommandData { command = "SpawnItemGroup" };
            mission.commands.Add(command);
            ObjectiveData objective = new ObjectiveData { conditionType = "Timer" };
            objective.onActivate.Add(new Output { targetRefName = command.refName, targetInputName = "execute" });
            // Both events link to the same command, so it has two incoming links.
            objective.onComplete.Add(new Output { targetRefName = command.refName, targetInputName = "execute" });
            mission.objectives.Add(objective);
            open();
            parts.objectivesList.init(mission, state);
            click(parts.objectivesList.objectiveEditors[0], "EditEvents");
            CommandListController onActivate = parts.eventGroupList.eventGroupList[0];
            CommandListController onComplete = parts.eventGroupList.eventGroupList[1];

            // Both event lists show the same CommandData object.
            Assert.Same(command, Assert.Single(onComplete.commandEditors).commandData);
            // Removing the command from onActivate drops only that link. The command stays in the
            // mission because onComplete still targets it.
            click(Assert.Single(onActivate.commandEditors), "Remove");
            Assert.Empty(objective.onActivate);
            Assert.Same(command, Assert.Single(mission.commands));

            click(onComplete.commandEditors[0], "Remove");
            Assert.Empty(objective.onComplete);
            // Removing the last link also removes the command from the mission.
            Assert.Empty(mission.commands);
        }
    }
}
