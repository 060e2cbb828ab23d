/*
 * Builds the campaign editor under one inactive root and cross-links its parts. The shared fleet
 * and tech pickers and the script lists come from their own scene classes and are stored on the
 * form. The starmap modal, the validation list and the file manager are stored on the manager. The
 * form, the file manager and the starmap modal each point back at the manager, so each part
 * holding a manager reference gets the same one.
 */
using UnityEngine;
using UnityEngine.UI;
using JALNERO.Editors.UI.Campaign;
using JALNERO.Editors.UI.Campaign.Starmap;
using JALNERO.Editors.UI.Common.Validation;
using JALNERO.Editors.UI.Fleet;
using JALNERO.Editors.UI.Launcher;
using JALNERO.UI.CampaignManager.Starmap;
using JALNERO.UI.Common.Hubs;
using JALNERO.UI.WindowTools.Window;

namespace EditorHost
{
    /// <summary>
    /// The campaign editor's scene objects, hidden until the launcher opens it: the campaign form and
    /// its buttons, the fleet and tech pickers, the script lists, the starmap window, the faction check
    /// list and the file manager. The manager comes last, so what it fills on opening is awake.
    /// </summary>
    public static class CampaignEditorScene
    {
        public static GameObject build(EditorLauncherManager launcher, Transform parent)
        {
            // Created inactive and left so, so Awake and OnEnable of everything below wait until
            // this root is activated.
            GameObject root = SceneKit.createObject("CampaignEditor", parent, false);

            CampaignDataEditorController form = SceneKit.create<CampaignDataEditorController>("CampaignDataEditorController", root.transform);
            // create wired the form's engine-typed fields as its direct children; this moves every
            // Selectable found, inactive ones included, into formContainer. Buttons added after
            // the loop stay directly under the form.
            foreach (Selectable field in form.GetComponentsInChildren<Selectable>(true))
            {
                field.transform.SetParent(form.formContainer.transform, false);
            }
            // These buttons get runtime listeners; none of them is a row template that gets
            // cloned.
            SceneKit.button("SelectStartButton", form.transform, form.selectStartingSystemClick);
            SceneKit.button("SelectArrivingButton", form.transform, form.selectArrivingSystemClick);
            SceneKit.button("ShowStarmapButton", form.transform, form.showStarmapClick);
            SceneKit.button("StartingFleetButton", form.transform, form.fleetEditorButtonClickHandler);
            SceneKit.button("StartingTechButton", form.transform, form.techEditorButtonClickHandler);

            // One fleet editor serves both the form and the script lists, so their ship pickers
            // open the same panel.
            FleetEditorController fleetEditor = FleetEditorScene.build(root.transform);
            form.fleetEditorController = fleetEditor;
            form.techEditorController = TechEditorScene.build(root.transform);
            ScriptEditorScene.Parts scripts = ScriptEditorScene.build(root.transform, fleetEditor, launcher);
            form.objectivesListController = scripts.objectivesList;
            form.triggersListController = scripts.triggersList;
            form.itemGroupsListController = scripts.itemGroupsList;

            StarmapModalController starmapModal = SceneKit.create<StarmapModalController>("StarmapModal", root.transform, false);
            StarmapUI starmapUI = SceneKit.createObject("StarmapUI", starmapModal.transform).AddComponent<StarmapUI>();
            // The form is this starmap's hub displayer, as the mission editor does with its
            // details form.
            starmapUI.hubDataDisplayer = form;
            starmapUI.hubTemplate = SceneKit.template<HubUI>("Hub", starmapUI.transform).GetComponent<HubUI>();
            starmapModal.starmapUI = SceneKit.wire(starmapUI);
            // Closing only deactivates the modal object, which was created inactive above.
            SceneKit.button("CloseButton", starmapModal.transform, () => starmapModal.gameObject.SetActive(false));

            ValidationMessageListController factionList = ValidationListScene.build(root.transform);
            // The validation rows here restore a plain window object made for them, not the script
            // lists panel.
            factionList.validationMessageControllerTemplate.nodeEditorWindow = SceneKit.createObject("CampaignWindow", root.transform).AddComponent<WindowController>();

            FileManagerController fileManager = SceneKit.create<FileManagerController>("FileManagerController", root.transform);
            SceneKit.button("SaveButton", fileManager.transform, fileManager.saveHandler);

            CampaignEditorManager manager = SceneKit.create<CampaignEditorManager>("CampaignEditorManager", root.transform);
            manager.editorLauncherManager = launcher;
            manager.campaignDataEditorController = form;
            manager.fileManagerController = fileManager;
            manager.starmapModalContainer = starmapModal;
            manager.factionValidationList = factionList;
            form.campaignEditorManager = manager;
            fileManager.campaignEditorManager = manager;
            starmapModal.campaignEditorManager = manager;
            return root;
        }
    }
}
