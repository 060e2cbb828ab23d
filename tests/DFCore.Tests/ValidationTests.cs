/*
 * Builds missions in memory, either complete or with a fixed set of omissions, runs
 * MissionValidator over them and compares the resulting error codes and descriptions with expected
 * rows in order. The list tests first reset the engine and build a mission-editor scene, fill
 * ValidationMessageListController through init, step the engine once, then read back the active
 * row controllers. Exception events fired through the EditorEvents service before init are kept by
 * the list across later init calls, while validation rows are replaced each time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EditorHost;
using JALNERO;
using JALNERO.Core.Common.DropAwards;
using JALNERO.Data;
using JALNERO.Editors.Events;
using JALNERO.Editors.Mission.Validation;
using JALNERO.Editors.UI.Common.Validation;
using JALNERO.Editors.UI.Mission.NodeEditor;
using JALNERO.UI.WindowTools.Window;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static JALNERO.Data.DFScript.DFScriptController;

namespace DFCore.Tests
{
    /// <summary>
    /// Mission validation and the validation message list.
    /// </summary>
    public class ValidationTests
    {
        /// <summary>
        /// Expected rows for mission(true), in the order the validator reports them, formatted as
        /// code, colon, description. The text must match the validator's output exactly, since the
        /// sequences are compared element by element.
        /// </summary>
        static readonly string[] faultyRows =
        {
            "MissionDataError: No star system has been selected. Select a star system in MISSION DETAILS.",
            "MissingInfo: Objective is missing a display name.",
            "ItemGroupError: Item group does not contain any items.",
            "ItemGroupError: Item group does not have a display name.",
            "MissingInfo: Timer is missing a display name.",
            "MissingInfo: Unspecified source wormhole.",
            "RewardError: Mission resource reward is set to zero.",
            "RewardError: Mission ship reward is missing ship type.",
            "Nodes: No objectives/truggers are active at start. At least one objective/trigger should be active at the start of a mission."
        };

        /// <summary>
        /// A mission as the editors write it; faulty leaves out a star system, every name, the group's
        /// ship, the source wormhole, the resource amount, the reward ship and anything active at start.
        /// </summary>
        static MissionData mission(bool faulty)
        {
            // One empty name is shared by the objective, the item group and the timer, which
            // yields three separate missing-name rows.
            string name = faulty ? "" : "Name";
            MissionData m = new MissionData { starSystem = faulty ? "" : "sol" };
            // With nothing active at start, the faulty mission produces the final Nodes row.
            m.objectives.Add(new ObjectiveData { conditionType = "Timer", displayName = name, activeAtStart = !faulty });
            ItemGroupData group = new ItemGroupData { displayName = name };
            // The faulty group gets no items, which gives the empty-group row alongside the
            // missing-name row.
            if (!faulty) group.items.Add(new ItemGroupData.ItemData { shipPresetData = new ShipPresetData { shipPrefabName = "Frigate" } });
            m.itemGroups.Add(group);
            m.missionTimers.Add(new MissionData.MissionTimerData { displayName = name });
            CommandData spawn = new CommandData { command = "SpawnItemGroup" };
            // The spawn command points at the group through its refName, so the group and the
            // command stay linked.
            spawn.parameterData.setValue("itemGroup", group.refName);
            spawn.parameterData.setValue("spawnMethod", "Wormhole");
            // Wormhole spawning with an empty source gives the Unspecified source wormhole row;
            // this command is the item that row carries.
            spawn.parameterData.setValue("sourceWormhole", faulty ? "" : "alpha");
            m.commands.Add(spawn);
            // A resource reward of 0 is reported as zero; 100 passes.
            m.rewards.Add(new MissionData.MissionRewardData { rewardType = AwardFactory.AwardType.Resource, value = faulty ? 0 : 100 });
            MissionData.MissionRewardData ship = new MissionData.MissionRewardData { rewardType = AwardFactory.AwardType.SpecificShip };
            // An empty prefab name on a SpecificShip reward gives the missing ship type row.
            ship.shipPresetData.shipPrefabName = faulty ? "" : "Frigate";
            m.rewards.Add(ship);
            // A ship blueprint, as the rewards editor makes it: a prefab name and no preset ship.
            m.rewards.Add(new MissionData.MissionRewardData { rewardType = AwardFactory.AwardType.Ship, rewardPrefabName = "Frigate" });
            return m;
        }

        /// <summary>
        /// Uses the same code, colon, description form as a list row, so one set of expected
        /// strings serves both the validator tests and the list tests.
        /// </summary>
        static List<string> describe(List<ValidationError> errors)
        {
            return errors.Select(e => e.ErrorCode + ": " + e.Description).ToList();
        }

        /// <summary>The list as the mission editor holds it, its row template wired to the editor's windows.</summary>
        static ValidationMessageListController scene()
        {
            // A fresh engine scene and temporary data path per call, so no objects from an earlier
            // test remain.
            TestScene.reset();
            GameObject root = SceneKit.createObject("MissionEditor", null, false);
            ValidationMessageListController list = ValidationListScene.build(root.transform);
            // The windows are set on the row template; shown rows use them, as the click test does
            // through rewardsWindow.
            ValidationMessageController row = list.validationMessageControllerTemplate;
            row.nodeEditorWindow = SceneKit.create<WindowController>("NodeEditorWindow", root.transform);
            row.nodeEditorWindow.windowHelper = SceneKit.create<NodeEditorHelper>("NodeEditorHelper", row.nodeEditorWindow.transform);
            row.missionDetailsWindow = SceneKit.create<WindowController>("MissionDetailsWindow", root.transform);
            row.rewardsWindow = SceneKit.create<WindowController>("RewardsWindow", root.transform);
            row.itemGroupsWindow = SceneKit.create<WindowController>("ItemGroupsWindow", root.transform);
            root.SetActive(true);
            return list;
        }

        static List<ValidationMessageController> shownRows(ValidationMessageListController list)
        {
            // One engine step runs before the rows are read. GetComponentsInChildren with true
            // also returns inactive objects, so only active rows are kept.
            EngineHost.step();
            return list.messagesList.GetComponentsInChildren<ValidationMessageController>(true).Where(r => r.gameObject.activeSelf).ToList();
        }

        [Fact]
        public void faultyMissionShowsEachProblemOnceInTheList()
        {
            ValidationMessageListController list = scene();
            MissionData m = mission(true);

            list.init(new MissionValidator().validate(m));

            List<ValidationMessageController> rows = shownRows(list);
            // Nine rows in exactly the order of faultyRows, each row's code and text joined as
            // describe joins them.
            Assert.Equal(faultyRows, rows.Select(r => r.code + ": " + r.messageText.text));
            Assert.Equal("9", list.countText.text);
            Assert.True(list.newMessages.gameObject.activeSelf);
            // The node editor scrolls to the item a MissingInfo row carries.
            Assert.Same(m.objectives[0], rows[1].item);
            // Index 5 is the wormhole row, which carries the spawn command rather than the
            // objective.
            Assert.Same(m.commands[0], rows[5].item);
        }

        [Fact]
        public void cleanMissionGivesNoErrors()
        {
            // Includes the blueprint reward with a prefab name and no preset ship, so that form
            // must pass validation.
            Assert.Empty(new MissionValidator().validate(mission(false)));
        }

        [Fact]
        public void unknownCommandGivesOneUncategorisedRowAndTheOtherSectionsAreStillChecked()
        {
            MissionData m = mission(true);
            // Appended after the spawn command, so it is the second command in the section.
            m.commands.Add(new CommandData { command = "NoSuchCommand" });

            List<ValidationError> errors = new MissionValidator().validate(m);

            List<string> rows = describe(errors);
            // Index 5 is where the commands section reports. Only the leading text is compared
            // because the exception text goes on past it.
            Assert.StartsWith("Uncategorised: ERROR when validating Commands. Exception: JALNERO.Core.DFScript.Exceptions.UnknownCommandException: Unknown command: JALNERO.Core.DFScript.Missions.Commands.NoSuchCommand, DFCore", rows[5]);
            rows.RemoveAt(5);
            // The unknown command ends the commands section; the sections around it are all checked.
            Assert.Equal(faultyRows.Where(r => !r.Contains("wormhole")), rows);
        }

        [Fact]
        public void listKeepsExceptionRowsWhenFilledAgainAndARowClickRestoresItsWindow()
        {
            ValidationMessageListController list = scene();
            // Fired before init, so the list must already hold this row when init runs: 9
            // validation rows plus 1 gives 10.
            Service<EditorEvents>.GetInstance().FireEditorException("Cannot load mission.json", new InvalidOperationException("bad json"));
            list.init(new MissionValidator().validate(mission(true)));
            Assert.Equal(10, shownRows(list).Count);

            // Refilling with a clean mission clears the validation rows but not the exception row.
            list.init(new MissionValidator().validate(mission(false)));

            ValidationMessageController kept = Assert.Single(shownRows(list));
            // The row text is the event message and the exception message joined by a colon and a
            // space.
            Assert.Equal("Cannot load mission.json: bad json", kept.messageText.text);
            Assert.Equal(ValidationError.ErrorCodes.Exception, kept.code);
            Assert.Equal("1", list.countText.text);

            list.init(new MissionValidator().validate(mission(true)));
            ValidationMessageController reward = shownRows(list).First(r => r.code == ValidationError.ErrorCodes.RewardError);
            Transform rewardsWindow = reward.rewardsWindow.transform;
            // The window must not start as the last sibling; otherwise the check after the click
            // would prove nothing.
            Assert.NotEqual(rewardsWindow.parent.childCount - 1, rewardsWindow.GetSiblingIndex());

            // Clicking a reward row should bring its window to the front, as the last sibling
            // draws on top in Unity UI.
            reward.GetComponent<Button>().onClick.Invoke();

            Assert.Equal(rewardsWindow.parent.childCount - 1, rewardsWindow.GetSiblingIndex());
            Assert.True(rewardsWindow.gameObject.activeSelf);
            // After the click, the message list is shown and the new-messages marker is hidden.
            Assert.True(list.messagesList.activeSelf);
            Assert.False(list.newMessages.gameObject.activeSelf);
        }
    }
}
