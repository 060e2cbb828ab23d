/*
 * Builds one sliding panel holding the script lists, and an event panel with one command list
 * template shared by the objective, trigger and timer editors. Each item editor template gets its
 * own set of form widget templates through the forms delegate, and all sets share one file box,
 * the fleet editor and the launcher. References between templates are set before SceneKit.wire
 * runs, and handlers on templates are bound by name, so clones call their own copies.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using JALNERO.Editors.UI.CommonFormElements.DFScript;
using JALNERO.Editors.UI.CommonFormElements.Replacements;
using JALNERO.Editors.UI.Common.ItemGroups;
using JALNERO.Editors.UI.Files;
using JALNERO.Editors.UI.Fleet;
using JALNERO.Editors.UI.Launcher;
using JALNERO.Editors.UI.Mission;
using JALNERO.Editors.UI.Mission.Forms;
using JALNERO.Editors.UI.Mission.Forms.GenericMultiSelectors;
using JALNERO.Editors.UI.UITools;

namespace EditorHost
{
    /// <summary>
    /// The script lists of an editor (objectives, triggers, timers, item groups) with their item
    /// editors, event panel and form templates, as the mission and campaign editors hold them.
    /// A sliding panel shows either the lists or the event panel of one item.
    /// </summary>
    public static class ScriptEditorScene
    {
        /// <summary>
        /// The controllers a caller links into its form; the mission editor also uses the event
        /// group list to give its command editor template a map.
        /// </summary>
        public class Parts
        {
            public ObjectivesListController objectivesList;
            public TriggersListController triggersList;
            public TimersListController timersList;
            public ItemGroupsListController itemGroupsList;
            public EventGroupListController eventGroupList;
        }

        /// <summary>
        /// launcher gives the asset pickers the campaign package's asset bundle.
        /// </summary>
        public static Parts build(Transform parent, FleetEditorController fleetEditor, EditorLauncherManager launcher)
        {
            Parts parts = new Parts();
            SlidingPanelController sliding = SceneKit.createObject("ScriptEditor", parent).AddComponent<SlidingPanelController>();
            sliding.rootPanel = SceneKit.createObject("Lists", sliding.transform);
            sliding.subPanel = SceneKit.createObject("Events", sliding.transform);
            Transform lists = sliding.rootPanel.transform;
            // One file box for every asset picker in these lists, separate from the editor's own.
            LoadBoxController loadBox = SceneKit.loadBox(sliding.transform);
            // Each call builds a fresh set of form templates inside the given contents area; all
            // sets share the fleet editor, the launcher and this file box.
            System.Func<Transform, BaseEditorFormReferences> forms = contents => formReferences(contents, fleetEditor, launcher, loadBox);

            // The event panel is built first, since each item editor template below needs it.
            EventGroupListController events = component<EventGroupListController>("EventGroupList", sliding.subPanel.transform);
            events.slidingPanelController = sliding;
            // Hidden command list template; its command editor and add button are set before wire,
            // so wire only fills what is left.
            events.eventGroupTemplate = component<CommandListController>("CommandList", events.transform, false);
            events.eventGroupTemplate.commandEditorTemplate = editor<CommandEditorController>("CommandEditor", events.eventGroupTemplate.transform, forms);
            events.eventGroupTemplate.addCommandButtonContainer = button("AddCommand", events.eventGroupTemplate, "addCommandButtonClick");
            SceneKit.wire(events.eventGroupTemplate);
            // Close calls the event list's closeButton method by name.
            button("Close", events, "closeButton");
            parts.eventGroupList = SceneKit.wire(events);

            ObjectivesListController objectives = component<ObjectivesListController>("Objectives", lists);
            objectives.objectiveEditorTemplate = editor<ObjectiveEditorController>("ObjectiveEditor", objectives.transform, forms);
            // Set on the template, so clones point at the same event panel and sliding panel.
            objectives.objectiveEditorTemplate.eventGroupListController = events;
            objectives.objectiveEditorTemplate.slidingPanelController = sliding;
            button("EditEvents", objectives.objectiveEditorTemplate, "editEventsButtonClick");
            // The list keeps the add button's GameObject, not its Button.
            objectives.addObjectiveButtonContainer = button("AddObjective", objectives, "addObjectiveButtonClick");
            parts.objectivesList = SceneKit.wire(objectives);

            // Triggers and timers follow the same steps as the objectives, with their own editor
            // types and add handlers.
            TriggersListController triggers = component<TriggersListController>("Triggers", lists);
            triggers.triggerEditorTemplate = editor<TriggerEditorController>("TriggerEditor", triggers.transform, forms);
            triggers.triggerEditorTemplate.eventGroupListController = events;
            triggers.triggerEditorTemplate.slidingPanelController = sliding;
            button("EditEvents", triggers.triggerEditorTemplate, "editEventsButtonClick");
            triggers.addTriggerButtonContainer = button("AddTrigger", triggers, "addTriggerButtonClick");
            parts.triggersList = SceneKit.wire(triggers);

            TimersListController timers = component<TimersListController>("Timers", lists);
            timers.timerEditorTemplate = editor<TimerEditorController>("TimerEditor", timers.transform, forms);
            timers.timerEditorTemplate.eventGroupListController = events;
            timers.timerEditorTemplate.slidingPanelController = sliding;
            button("EditEvents", timers.timerEditorTemplate, "editEventsButtonClick");
            timers.addTimerButtonContainer = button("AddTimer", timers, "addTimerButtonClick");
            parts.timersList = SceneKit.wire(timers);

            ItemGroupsListController itemGroups = component<ItemGroupsListController>("ItemGroups", lists);
            // The item group row is a plain hidden component, not an item editor, so it gets no
            // form templates.
            ItemGroupsListItem row = component<ItemGroupsListItem>("ItemGroup", itemGroups.transform, false);
            // Inactive thumbnail template inside the row.
            row.thumbnailTemplate = SceneKit.create<ItemGroupsListItemThumbnail>("Thumbnail", row.transform, false);
            row.fleetEditorController = fleetEditor;
            button("Edit", row, "editButtonClick");
            button("Remove", row, "removeButtonHandler");
            // Wired after its fields and buttons are set; the list holds the row's GameObject.
            itemGroups.itemGroupTemplate = SceneKit.wire(row).gameObject;
            itemGroups.addItemGroupButton = button("AddItemGroup", itemGroups, "addItemGroupButtonClick");
            parts.itemGroupsList = itemGroups;
            return parts;
        }

        /// <summary>
        /// One hidden template per form widget, under the panel the forms are built in (the clones
        /// go next to their template).
        /// </summary>
        public static BaseEditorFormReferences formReferences(Transform contents, FleetEditorController fleetEditor, EditorLauncherManager launcher, LoadBoxController loadBox)
        {
            // The references component sits on the contents object itself, and every template is a
            // hidden child of it.
            BaseEditorFormReferences refs = contents.gameObject.AddComponent<BaseEditorFormReferences>();
            refs.editorFunctionTemplate = SceneKit.create<EditorFunctionController>("EditorFunction", contents, false);
            // The function template gets a Button bound by name to its onActivate.
            refs.editorFunctionTemplate.gameObject.AddComponent<Button>().onClick.addPersistentListener(refs.editorFunctionTemplate, "onActivate");
            refs.textFieldTemplate = SceneKit.create<TextFieldFormController>("TextField", contents, false);
            refs.checkboxTemplate = SceneKit.create<CheckboxController>("Checkbox", contents, false);
            refs.vector3FieldTemplate = SceneKit.create<Vector3FormController>("Vector3Field", contents, false);
            refs.colorPickerFieldTemplate = SceneKit.create<ColorPickerFormController>("ColorPickerField", contents, false);
            // Both picker buttons live under the color picker template and call it by name.
            button("TogglePicker", refs.colorPickerFieldTemplate, "togglePicker");
            button("HidePicker", refs.colorPickerFieldTemplate, "hidePicker");
            refs.techTreeItemFieldTemplate = SceneKit.create<TechTreeItemSelectFormController>("TechTreeItemField", contents, false);
            button("SelectTech", refs.techTreeItemFieldTemplate, "selectTechButtonHandler");
            refs.shipDataMultiSelectorFieldTemplate = SceneKit.create<ShipDataMultiSelectFormController>("ShipDataMultiSelectorField", contents, false);
            // The ship multi-selector opens the fleet editor passed in.
            refs.shipDataMultiSelectorFieldTemplate.fleetEditorController = fleetEditor;
            button("SelectShips", refs.shipDataMultiSelectorFieldTemplate, "selectShipsButtonHandler");

            // Dropdown widgets are added to a clone of this: its first text is the label.
            refs.dropDownTemplate = SceneKit.createObject("DropDown", contents, false);
            SceneKit.createObject("Label", refs.dropDownTemplate.transform).AddComponent<TextMeshProUGUI>();
            // A Label with text, then a GBDropdown named Field; this template holds no controller
            // of its own.
            SceneKit.create<GBDropdown>("Field", refs.dropDownTemplate.transform);

            // Added with component, so the drop-down and row set here are in place before wire
            // fills the rest.
            refs.multiSelectorTemplate = component<MultiSelectorReferences>("MultiSelector", contents, false);
            refs.multiSelectorTemplate.dropDown = SceneKit.create<GBDropdown>("DropDown", refs.multiSelectorTemplate.transform);
            refs.multiSelectorTemplate.multiSelectorListItemReferences = SceneKit.create<MultiSelectorListItemReferences>("Row", refs.multiSelectorTemplate.transform);
            SceneKit.wire(refs.multiSelectorTemplate);

            refs.itemGroupTemplate = component<ItemGroupSelectorController>("ItemGroupSelector", contents, false);
            refs.itemGroupTemplate.itemGroupsDropDown = SceneKit.create<GBDropdown>("DropDown", refs.itemGroupTemplate.transform);
            refs.itemGroupTemplate.itemGroupListItemTemplate = SceneKit.create<ItemGroupListItem>("Row", refs.itemGroupTemplate.transform);
            // Bound by name on the template, so each cloned selector's drop-down calls that
            // clone's handler.
            refs.itemGroupTemplate.itemGroupsDropDown.onValueChanged.addPersistentListener(refs.itemGroupTemplate, "itemGroupOnSelect");
            button("Remove", refs.itemGroupTemplate.itemGroupListItemTemplate, "remove");
            SceneKit.wire(refs.itemGroupTemplate);

            // The faction multi-selector follows the same steps as the item group selector.
            refs.factionMultiSelectorFieldTemplate = component<FactionMultiSelectorController>("FactionMultiSelectorField", contents, false);
            refs.factionMultiSelectorFieldTemplate.factionsDropDown = SceneKit.create<GBDropdown>("DropDown", refs.factionMultiSelectorFieldTemplate.transform);
            refs.factionMultiSelectorFieldTemplate.factionListItemTemplate = SceneKit.create<FactionMultiSelectorListItem>("Row", refs.factionMultiSelectorFieldTemplate.transform);
            refs.factionMultiSelectorFieldTemplate.factionsDropDown.onValueChanged.addPersistentListener(refs.factionMultiSelectorFieldTemplate, "factionOnSelect");
            button("Remove", refs.factionMultiSelectorFieldTemplate.factionListItemTemplate, "remove");
            SceneKit.wire(refs.factionMultiSelectorFieldTemplate);

            // The AudioSource goes on the selector's object before the controller is added and
            // wired.
            GameObject audio = SceneKit.createObject("AudioSelector", contents, false);
            audio.AddComponent<AudioSource>();
            refs.audioSelectorTemplate = SceneKit.wire(audio.AddComponent<AudioSelectorController>());
            refs.spriteSelectorTemplate = SceneKit.create<SpriteSelectorController>("SpriteSelector", contents, false);
            refs.cutsceneSelectorTemplate = SceneKit.create<CutsceneSelectorController>("CutsceneSelector", contents, false);
            // Chained assignment: all three pickers get the same file box and launcher.
            refs.audioSelectorTemplate.loadBoxController = refs.spriteSelectorTemplate.loadBoxController = refs.cutsceneSelectorTemplate.loadBoxController = loadBox;
            refs.audioSelectorTemplate.editorLauncherManager = refs.spriteSelectorTemplate.editorLauncherManager = refs.cutsceneSelectorTemplate.editorLauncherManager = launcher;
            // loadButton and playButton must be non-null after wiring, as listeners go straight
            // onto them.
            refs.audioSelectorTemplate.loadButton.onClick.addPersistentListener(refs.audioSelectorTemplate, "loadHandler");
            refs.audioSelectorTemplate.playButton.onClick.addPersistentListener(refs.audioSelectorTemplate, "playSample");
            refs.spriteSelectorTemplate.loadButton.onClick.addPersistentListener(refs.spriteSelectorTemplate, "loadHandler");
            refs.cutsceneSelectorTemplate.loadButton.onClick.addPersistentListener(refs.cutsceneSelectorTemplate, "loadHandler");
            return refs;
        }

        /// <summary>
        /// A hidden item editor template: its header button expands and collapses it, and its
        /// contents area (with its layout group, collapsed as a whole) holds the form templates.
        /// </summary>
        static T editor<T>(string name, Transform parent, System.Func<Transform, BaseEditorFormReferences> forms) where T : BaseEditor
        {
            // Created hidden; Contents is added first so the form templates are built inside it.
            T editor = component<T>(name, parent, false);
            GameObject contents = SceneKit.createObject("Contents", editor.transform);
            // The layout group is added before the cast, which throws unless Contents has a
            // RectTransform by then; contents and collapsibleArea are the same object.
            contents.AddComponent<VerticalLayoutGroup>();
            editor.contents = editor.collapsibleArea = (RectTransform)contents.transform;
            editor.formRefs = forms(contents.transform);
            // Remove and Header are bound by name to the template, so each cloned editor calls its
            // own removeSelf and toggleExpand.
            button("Remove", editor, "removeSelf");
            button("Header", editor, "toggleExpand");
            // Wired last, keeping the fields set above.
            return SceneKit.wire(editor);
        }

        /// <summary>T on a new object, its references left for the caller to set before wiring.</summary>
        static T component<T>(string name, Transform parent, bool active = true) where T : Component
        {
            return SceneKit.createObject(name, parent, active).AddComponent<T>();
        }

        /// <summary>
        /// A button under target that calls target's method, set as in the inspector, so that
        /// clones of a template call their own copy.
        /// </summary>
        static GameObject button(string name, Component target, string method)
        {
            // Returns the GameObject, which the lists store as their add-button containers.
            return SceneKit.button(name, target.transform, target, method).gameObject;
        }
    }
}
