/*
 * Builds the starmap editor under an inactive root, so no component's Awake or OnEnable runs until
 * the launcher activates it. The three main components are linked to each other by hand first.
 * SceneKit.wire then fills only the engine-typed fields still empty, and project types such as the
 * dropdowns and row templates are made one by one.
 */
using UnityEngine;
using UnityEngine.UI;
using JALNERO.Editors.UI.CommonFormElements.Replacements;
using JALNERO.Editors.UI.Launcher;
using JALNERO.UI.CampaignManager.Starmap;
using JALNERO.UI.Common.Hubs;
using JALNERO.UI.Editors.Shared;
using JALNERO.UI.Editors.Starmap;

namespace EditorHost
{
    /// <summary>
    /// The starmap editor's scene objects, hidden until the launcher opens it: the manager, the starmap,
    /// the hub form with its buttons, the fleet editor, the file box and the save button.
    /// </summary>
    public static class StarmapEditorScene
    {
        public static GameObject build(EditorLauncherManager launcher, Transform parent)
        {
            GameObject root = SceneKit.createObject("StarmapEditor", parent, false);
            // The manager comes first, so its OnEnable makes the state before the hub editor's OnEnable lists the factions.
            StarmapEditorManager manager = SceneKit.createObject("StarmapEditorManager", root.transform).AddComponent<StarmapEditorManager>();
            StarmapUI starmapUI = SceneKit.createObject("StarmapUI", root.transform).AddComponent<StarmapUI>();
            HubEditorController hubEditor = SceneKit.createObject("HubEditorController", root.transform).AddComponent<HubEditorController>();

            manager.editorLauncherManager = launcher;
            manager.hubEditorController = hubEditor;
            manager.starmapUI = starmapUI;
            // wire skips any field that already holds an object, so the links set above are kept
            // and only null engine-typed fields get blank children.
            SceneKit.wire(manager);

            starmapUI.hubDataDisplayer = hubEditor;
            // The template is inactive, so it never shows itself; HubUI is a project type, which
            // wire would leave empty.
            starmapUI.hubTemplate = SceneKit.template<HubUI>("HubTemplate", starmapUI.transform).GetComponent<HubUI>();
            SceneKit.wire(starmapUI);

            hubEditor.starmapEditorManager = manager;
            hubEditor.starMapUI = starmapUI;
            hubEditor.fleetEditorController = FleetEditorScene.build(root.transform);
            hubEditor.loadBoxController = SceneKit.loadBox(root.transform);
            hubEditor.formContainer = SceneKit.createObject("formContainer", hubEditor.transform);
            Transform form = hubEditor.formContainer.transform;
            hubEditor.setStartButton = SceneKit.button("SetStartButton", form, hubEditor.setStart);
            SceneKit.button("LoadMissionButton", form, hubEditor.loadHandler);
            SceneKit.button("ClearMissionButton", form, hubEditor.clearMission);
            SceneKit.button("PopulateItemsButton", form, hubEditor.fleetEditorButtonClickHandler);
            hubEditor.deleteButton = SceneKit.button("DeleteButton", form, hubEditor.CheckDeleteIsSafe).gameObject;
            hubEditor.deleteButtonConfirm = SceneKit.button("DeleteConfirmButton", form, hubEditor.deleteSelectedHub).gameObject;
            hubEditor.deleteButtonCancel = SceneKit.button("DeleteCancelButton", form, hubEditor.resetDeleteButtons).gameObject;
            // Runs after the buttons are assigned, so setStartButton and the delete buttons keep
            // the ones made here rather than blank ones.
            SceneKit.wire(hubEditor);
            // The form's controls sit in formContainer, where the hub editor looks for them.
            foreach (Selectable field in hubEditor.GetComponentsInChildren<Selectable>(true))
            {
                // Passing true also finds controls on inactive children; the file box and fleet
                // editor hang under root, not the hub editor, so they are not moved.
                field.transform.SetParent(form, false);
            }
            // GBDropdown is a project type that wire skips, so these are made by hand, directly in
            // the form.
            hubEditor.spaceField = SceneKit.create<GBDropdown>("spaceField", form);
            hubEditor.itemOwnerField = SceneKit.create<GBDropdown>("itemOwnerField", form);
            hubEditor.locationEffectFormItemTemplate = SceneKit.template<LocationEffectFormItem>("LocationEffectFormItem", form).GetComponent<LocationEffectFormItem>();
            // Sits on root, outside the hub form, and its click calls the manager's save.
            SceneKit.button("SaveButton", root.transform, manager.save);
            return root;
        }
    }
}
