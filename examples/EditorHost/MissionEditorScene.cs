/*
 * Builds the mission editor under one inactive root. The manager and its UI object come first,
 * then the shared fleet and tech editors and one file box used by the details form and the file
 * manager. The script lists are built by ScriptEditorScene into the UI object; the 3D map manager
 * is then handed to their command editor template, and the validation list's row template gets the
 * windows it restores. The play settings panel is built last because it takes the file manager.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using TMPro;
using JALNERO.Data;
using JALNERO.Editors.UI.Common.Validation;
using JALNERO.Editors.UI.CommonFormElements;
using JALNERO.Editors.UI.CommonFormElements.Replacements;
using JALNERO.Editors.UI.Files;
using JALNERO.Editors.UI.Fleet;
using JALNERO.Editors.UI.Launcher;
using JALNERO.Editors.UI.Mission;
using JALNERO.Editors.UI.Mission.Forms;
using JALNERO.Editors.UI.Mission.NodeEditor;
using JALNERO.Editors.UI.Mission.Play;
using JALNERO.Editors.UI.Mission.RewardsList;
using JALNERO.Editors.UI.Tech;
using JALNERO.Editors.UI.ThreeD;
using JALNERO.Editors.UI.ThreeD.Axis;
using JALNERO.Editors.Unity.Mission;
using JALNERO.UI.Animation;
using JALNERO.UI.CampaignManager.Starmap;
using JALNERO.UI.Common.Hubs;
using JALNERO.UI.Widgets.Tabs;
using JALNERO.UI.WindowTools.Window;

namespace EditorHost
{
    /// <summary>
    /// The mission editor's scene objects, hidden until the launcher opens it: the manager, the file
    /// toolbar with its file box, the details form and its starmap, the script lists in their tabs,
    /// the rewards list, the validation list, the play settings panel, the 3D map, and the fleet and
    /// tech pickers. The manager comes first, so its OnEnable makes the state the panels read.
    /// </summary>
    public static class MissionEditorScene
    {
        public static GameObject build(EditorLauncherManager launcher, Transform parent)
        {
            // Inactive, so nothing below wakes while the references are being set.
            GameObject root = SceneKit.createObject("MissionEditor", parent, false);
            // Added with AddComponent rather than create, so none of its engine-typed fields get
            // blank children; the ones used are assigned below.
            MissionEditorManager manager = SceneKit.createObject("MissionEditorManager", root.transform).AddComponent<MissionEditorManager>();
            manager.editorLauncherManager = launcher;
            manager.missionEditorUi = SceneKit.createObject("MissionEditorUi", root.transform);
            Transform ui = manager.missionEditorUi.transform;

            FleetEditorController fleetEditor = FleetEditorScene.build(root.transform);
            TechEditorController techEditor = TechEditorScene.build(root.transform);
            // One file box shared by the details form and the file manager; the script lists build
            // their own.
            LoadBoxController loadBox = SceneKit.loadBox(root.transform);

            MissionDataEditorController form = details(root.transform, fleetEditor, techEditor);
            form.missionEditorManager = manager;
            form.loadBoxController = loadBox;
            manager.missionDataEditorController = form;

            // The mission's star system is picked on this starmap.
            manager.starmapUIContainer = SceneKit.createObject("StarmapUIContainer", root.transform, false);
            // The container is inactive, so this starmap stays hidden until the container is
            // activated; the details form is its hub displayer.
            manager.starmapUI = starmap(manager.starmapUIContainer.transform, form);

            // The script lists are the tabs, by their names; their command editors work on this map.
            ScriptEditorScene.Parts scripts = ScriptEditorScene.build(ui, fleetEditor, launcher);
            form.objectivesListController = scripts.objectivesList;
            form.triggersListController = scripts.triggersList;
            form.timersListController = scripts.timersList;
            form.itemGroupsListController = scripts.itemGroupsList;
            // Only the objectives, triggers and timers lists are tabs, in that order; the item
            // groups list is not among them.
            form.actuatorTabButtonGroup = SceneKit.createObject("ActuatorTabs", ui).AddComponent<TabButtonGroup>();
            form.actuatorTabButtonGroup.tabs = new List<GameObject> { scripts.objectivesList.gameObject, scripts.triggersList.gameObject, scripts.timersList.gameObject };
            // The map manager must exist before the next step, which gives the command editor
            // template a reference to it that its clones carry.
            manager.mapEditorController = map(root.transform);
            scripts.eventGroupList.eventGroupTemplate.commandEditorTemplate.mapManager = manager.mapEditorController;

            // The rewards list lives inside its own window under the UI object; that same window
            // is what validation rows restore for rewards.
            WindowController rewardsWindow = SceneKit.create<WindowController>("RewardsWindow", ui);
            form.rewardsListController = rewards(rewardsWindow.transform, fleetEditor);

            // The validation list sits by the file toolbar, so it also reports a file that fails to
            // load while no mission is open. Its rows restore the window holding what they report:
            // the script lists (scrolled to the item), the details form, the rewards or the item groups.
            form.validationMessageList = ValidationListScene.build(root.transform);
            // Windows set on this row template are the ones each row cloned from it restores.
            ValidationMessageController row = form.validationMessageList.validationMessageControllerTemplate;
            // The parent of the objectives list is the Lists panel of the sliding panel that
            // ScriptEditorScene built.
            GameObject lists = scripts.objectivesList.transform.parent.gameObject;
            // The window, the node editor helper and the scroll rect all go on that one Lists
            // object.
            row.nodeEditorWindow = lists.AddComponent<WindowController>();
            NodeEditorHelper nodeEditor = lists.AddComponent<NodeEditorHelper>();
            nodeEditor.scrollRect = lists.AddComponent<ScrollRect>();
            // The cast throws unless the Lists transform is a RectTransform by now; the scroll
            // rect scrolls the Lists panel's own transform.
            nodeEditor.scrollRect.content = (RectTransform)lists.transform;
            row.nodeEditorWindow.windowHelper = nodeEditor;
            // formWindow must already be set when create returns the form; it gains a new window
            // component here.
            row.missionDetailsWindow = form.formWindow.AddComponent<WindowController>();
            row.rewardsWindow = rewardsWindow;
            row.itemGroupsWindow = scripts.itemGroupsList.gameObject.AddComponent<WindowController>();

            FileManagerController fileManager = SceneKit.create<FileManagerController>("FileManagerController", root.transform);
            fileManager.missionEditorManager = manager;
            fileManager.loadBoxController = loadBox;
            manager.fileManagerController = fileManager;
            SceneKit.button("NewButton", fileManager.transform, fileManager.newHandler);
            SceneKit.button("LoadButton", fileManager.transform, fileManager.loadHandler);
            // These four buttons are the file manager's own fields, not created here, so they must
            // be non-null after create; their listeners are added at run time.
            fileManager.saveButton.onClick.AddListener(fileManager.saveHandler);
            fileManager.saveAsButton.onClick.AddListener(fileManager.saveAsHandler);
            fileManager.playSettingsButton.onClick.AddListener(fileManager.showPlaySettings);
            fileManager.playButton.onClick.AddListener(fileManager.launchMission);

            // Built last since it needs both the form and the file manager.
            manager.playSettingsController = playSettings(root.transform, form, fileManager, fleetEditor, techEditor);
            return root;
        }

        /// <summary>
        /// The details form; its controls sit in formContainer, where the form looks for them.
        /// </summary>
        static MissionDataEditorController details(Transform parent, FleetEditorController fleetEditor, TechEditorController techEditor)
        {
            // create wires the form's engine-typed fields as blank children directly under it.
            MissionDataEditorController form = SceneKit.create<MissionDataEditorController>("MissionDataEditorController", parent);
            Transform fields = form.formContainer.transform;
            // Passing true includes inactive controls; every Selectable found at this point,
            // however deep, is moved under formContainer, and the fields made after the loop are
            // created there directly.
            foreach (Selectable field in form.GetComponentsInChildren<Selectable>(true))
            {
                field.transform.SetParent(fields, false);
            }
            form.missionPopulateModeField = SceneKit.create<GBDropdown>("missionPopulateModeField", fields);
            // Options are the enum's names in the order Enum.GetNames returns, which is by
            // underlying value, so an option's index is that name's position in that order.
            form.missionPopulateModeField.AddOptions(new List<string>(Enum.GetNames(typeof(MissionData.PopulateMode))));
            form.starSystemField = SceneKit.create<ButtonWithData>("starSystemField", fields);
            // The local button helper adds a Button to the existing object and binds a runtime
            // listener.
            button(form.starSystemField.gameObject, form.selectMissionSystemClick);

            form.itemGroupsInPreview = SceneKit.create<ItemGroupSelectorController>("itemGroupsInPreview", fields);
            form.itemGroupsInPreview.itemGroupsDropDown = SceneKit.create<GBDropdown>("itemGroupsDropDown", form.itemGroupsInPreview.transform);
            // The lambda drops the selected index and calls itemGroupOnSelect without it.
            form.itemGroupsInPreview.itemGroupsDropDown.onValueChanged.AddListener(value => form.itemGroupsInPreview.itemGroupOnSelect());
            // Hidden row template for the preview's item group list; its Remove button is bound by
            // name to the template, so each clone's button calls that clone's remove.
            form.itemGroupsInPreview.itemGroupListItemTemplate = SceneKit.template<ItemGroupListItem>("ItemGroupListItem", form.itemGroupsInPreview.transform).GetComponent<ItemGroupListItem>();
            SceneKit.button("Remove", form.itemGroupsInPreview.itemGroupListItemTemplate.transform, form.itemGroupsInPreview.itemGroupListItemTemplate, "remove");
            form.itemGroupsFactionPreview = selector<FactionSelectorController>("itemGroupsFactionPreview", fields);
            form.techInPreview = SceneKit.create<TechTreeMultipleItemSelectFormController>("techInPreview", fields);
            // The tech selector opens the same tech editor that the play settings panel gets.
            form.techInPreview.techEditorController = techEditor;
            button(form.techInPreview.gameObject, form.techInPreview.selectTechButtonHandler);

            form.gsFleetField = SceneKit.create<ButtonWithData>("gsFleetField", fields);
            // The fleet field's click is handled by the form, which also holds the shared fleet
            // editor.
            button(form.gsFleetField.gameObject, form.fleetEditorButtonClickHandler);
            form.gsFactionField = selector<FactionSelectorController>("gsFactionField", fields);
            form.fleetEditorController = fleetEditor;

            // Both camera buttons are form fields that must be non-null when create returns, since
            // listeners go straight onto them.
            form.missionStartCameraSetField.onClick.AddListener(form.setStartingCameraPositionHandler);
            form.missionStartCameraRecallField.onClick.AddListener(form.recallStartingCameraPositionHandler);
            // formButton is a GameObject field on the form; clicking it runs toggleForm.
            button(form.formButton, form.toggleForm);
            return form;
        }

        /// <summary>
        /// Used for both the details form and the play settings panel, each passing itself as hub
        /// displayer. The hub template is hidden under the starmap, and wire runs last so the two
        /// fields set here are kept.
        /// </summary>
        static StarmapUI starmap(Transform parent, MonoBehaviour hubDataDisplayer)
        {
            StarmapUI starmapUI = SceneKit.createObject("StarmapUI", parent).AddComponent<StarmapUI>();
            starmapUI.hubDataDisplayer = hubDataDisplayer;
            starmapUI.hubTemplate = SceneKit.template<HubUI>("Hub", starmapUI.transform).GetComponent<HubUI>();
            return SceneKit.wire(starmapUI);
        }

        /// <summary>
        /// The rewards list with a hidden row template per reward kind; each row links to an
        /// objective through its own objective selector.
        /// </summary>
        static RewardsListController rewards(Transform parent, FleetEditorController fleetEditor)
        {
            RewardsListController list = SceneKit.create<RewardsListController>("RewardsListController", parent);
            // Each template comes from rewardRow, which adds the selector and handlers every
            // reward kind shares; kind-specific parts are added afterwards.
            list.resourceRewardTemplate = rewardRow<ResourceRewardListItem>("ResourceReward", list.transform).gameObject;
            list.researchRewardTemplate = rewardRow<ResearchRewardListItem>("ResearchReward", list.transform).gameObject;
            list.protomatterRewardTemplate = rewardRow<ProtomatterRewardListItem>("ProtomatterReward", list.transform).gameObject;
            list.shipRewardTemplate = rewardRow<ShipRewardListItem>("ShipReward", list.transform).gameObject;
            // Only the ship reward row gets the fleet editor and an Edit button bound by name to
            // it.
            ShipRewardListItem ship = list.shipRewardTemplate.GetComponent<ShipRewardListItem>();
            ship.fleetEditorController = fleetEditor;
            SceneKit.create<Button>("EditButton", ship.transform).onClick.addPersistentListener(ship, "fleetEditorButtonClickHandler");
            BlueprintRewardListItem blueprint = rewardRow<BlueprintRewardListItem>("BlueprintReward", list.transform);
            blueprint.blueprintDropDown = SceneKit.create<GBDropdown>("blueprintDropDown", blueprint.transform);
            // Stored as a template only after its drop-down is added.
            list.blueprintRewardTemplate = blueprint.gameObject;
            // Moves the add-reward container after the five row templates just created under the
            // list.
            list.addRewardButtonContainer.transform.SetAsLastSibling();
            // A runtime listener on the container itself, which is not a row template.
            button(list.addRewardButtonContainer, list.addRewardButtonClick);
            return list;
        }

        /// <summary>A hidden reward row whose controls call it through inspector listeners, kept by its clones.</summary>
        static T rewardRow<T>(string name, Transform parent) where T : BaseRewardListItem
        {
            T row = SceneKit.template<T>(name, parent).GetComponent<T>();
            // Each row gets its own objective selector child, built by selector.
            row.objectiveSelectorController = selector<ObjectiveSelectorController>("objectiveSelectorController", row.transform);
            row.objectiveSelectorController.onValueChanged.addPersistentListener(row, "objectiveLinkSetHandler");
            // showRewardBefore must already be set when create returns, since it is used directly.
            row.showRewardBefore.onValueChanged.addPersistentListener(row, "showRewardBeforeChangeHandler");
            SceneKit.create<Button>("RemoveButton", row.transform).onClick.addPersistentListener(row, "removeButtonHandler");
            return row;
        }

        /// <summary>A drop-down selector: its label, then its drop-down, as init looks them up.</summary>
        static T selector<T>(string name, Transform parent) where T : DropDownController
        {
            T selector = SceneKit.create<T>(name, parent);
            // Any children that create's wiring added come before this one in sibling order.
            selector.dropDownField = SceneKit.create<GBDropdown>("dropDownField", selector.transform);
            return selector;
        }

        /// <summary>
        /// The play settings panel (hidden until shown) with its own starmap and the hidden row
        /// template for the systems linked to the start.
        /// </summary>
        static PlaySettingsController playSettings(Transform parent, MissionDataEditorController form, FileManagerController fileManager,
            FleetEditorController fleetEditor, TechEditorController techEditor)
        {
            // Inactive on creation, so the panel stays hidden after the editor root is activated.
            PlaySettingsController panel = SceneKit.create<PlaySettingsController>("PlaySettingsController", parent, false);
            panel.missionDataEditorController = form;
            panel.fileManagerController = fileManager;
            panel.fleetEditorController = fleetEditor;
            panel.techEditorController = techEditor;
            // A second starmap, inside the panel, with the panel as hub displayer.
            panel.starmapUI = starmap(panel.transform, panel);
            panel.playerStartingFleetField = SceneKit.create<TextPrinter>("playerStartingFleetField", panel.transform);
            button(panel.playerStartingFleetField.gameObject, panel.playerFleetEditorButtonClickHandler);
            SceneKit.button("StartingTechButton", panel.transform, panel.techEditorButtonClickHandler);
            SceneKit.button("ApplyButton", panel.transform, panel.applyButtonHandler);
            // The panel's own fields get runtime listeners; the lambdas drop the new value, and
            // resources are read only when editing ends, not on each keystroke.
            panel.applyAndLaunchButton.onClick.AddListener(panel.applyAndPlayButtonHandler);
            panel.locationDropdownField.onValueChanged.AddListener(value => panel.locationChangeHandler());
            panel.arriveViaDropdownField.onValueChanged.AddListener(value => panel.arriveViaChangeHandler());
            panel.playerResourcesField.onEndEdit.AddListener(value => panel.resourcesChangeHandler());

            // Hidden row template for linked systems; its fleet field gets a Button bound by name,
            // so each clone calls its own handler.
            LocationSettingsController location = SceneKit.template<LocationSettingsController>("LocationSettings", panel.transform).GetComponent<LocationSettingsController>();
            location.playSettingsController = panel;
            location.fleetEditorController = fleetEditor;
            location.locationNameField = SceneKit.create<TextPrinter>("locationNameField", location.transform);
            location.locationFleetField = SceneKit.create<TextPrinter>("locationFleetField", location.transform);
            location.locationFleetField.gameObject.AddComponent<Button>().onClick.addPersistentListener(location, "starSystemFleetEditorButtonClickHandler");
            panel.locationSettingsControllerTemplate = location;
            return panel;
        }

        /// <summary>The 3D map: its camera, the move handle (hidden until a spawn is selected) and the label template.</summary>
        static MissionMapEditorManager map(Transform parent)
        {
            // Added with AddComponent rather than create, so its own engine-typed fields are not
            // auto-wired; the four parts below are set by hand.
            MissionMapEditorManager map = SceneKit.createObject("MissionMapEditorManager", parent).AddComponent<MissionMapEditorManager>();
            map.cameraPosition = SceneKit.create<CameraPosition>("CameraPosition", map.transform);
            // Created inactive; its own engine-typed fields are still wired by create.
            map.positionerHandle = SceneKit.create<ThreeDAxisHandle>("PositionerHandle", map.transform, false);
            map.threeDEditorController = SceneKit.create<ThreeDEditorController>("ThreeDEditorController", map.transform);
            map.mapLabelTemplate = SceneKit.template<MapLabel>("MapLabel", map.transform).GetComponent<MapLabel>();
            return map;
        }

        /// <summary>
        /// Adds a Button to an existing object with a runtime listener; every caller here passes an
        /// object that is not a row template, since such listeners are not copied to clones.
        /// </summary>
        static void button(GameObject holder, UnityAction onClick)
        {
            holder.AddComponent<Button>().onClick.AddListener(onClick);
        }
    }
}
