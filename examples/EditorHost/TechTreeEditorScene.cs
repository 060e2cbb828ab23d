/*
 * Builds the tech tree editor's objects under a hidden root and points each controller back to the
 * manager. The manager in turn holds the file menu, the data form, the drawn tree, the form panel
 * and the back modal. The tech picker is built first because the item form's field templates need
 * it. Buttons are created with listeners that call handler methods on these controllers.
 */
using System.Reflection;
using UnityEngine;
using JALNERO.Editors.UI.CommonFormElements.DFScript;
using JALNERO.Editors.UI.Launcher;
using JALNERO.Editors.UI.Tech;
using JALNERO.Editors.UI.TechTree;
using JALNERO.UI.CampaignManager.TechTree;
using JALNERO.UI.WindowTools.ModalDialog;

namespace EditorHost
{
    /// <summary>
    /// The tech tree editor's scene objects, hidden until the launcher opens it: the manager and its
    /// Back button, the file menu and its file box, the tree's name and order form, the drawn tree,
    /// the item panel's move and delete buttons, the item form template with its field templates,
    /// the tech picker and the unsaved-changes modal.
    /// </summary>
    public static class TechTreeEditorScene
    {
        public static GameObject build(EditorLauncherManager launcher, Transform parent)
        {
            GameObject root = SceneKit.createObject("TechTreeEditor", parent, false);
            TechTreeEditorManager manager = SceneKit.create<TechTreeEditorManager>("TechTreeEditorManager", root.transform);
            manager.editorLauncherManager = launcher;
            // Built before the form panel, since formReferences receives this picker for the tech
            // field template.
            TechEditorController picker = TechEditorScene.build(root.transform);

            FileManagerController files = SceneKit.create<FileManagerController>("FileManagerController", root.transform);
            files.techTreeEditorManager = manager;
            // The load box goes under the root rather than under the file menu.
            files.loadBoxController = SceneKit.loadBox(root.transform);
            SceneKit.button("NewButton", files.transform, files.newHandler);
            SceneKit.button("LoadButton", files.transform, files.loadHandler);
            files.saveButton.onClick.AddListener(files.saveHandler);
            files.saveAsButton.onClick.AddListener(files.saveAsHandler);
            manager.fileManagerController = files;

            TechTreeDataEditorController dataEditor = SceneKit.create<TechTreeDataEditorController>("TechTreeDataEditorController", root.transform);
            dataEditor.techTreeEditorManager = manager;
            // SetParent with worldPositionStays false keeps the fields' local layout values when
            // they move into the form container.
            dataEditor.nameField.transform.SetParent(dataEditor.formContainer.transform, false);
            dataEditor.orderField.transform.SetParent(dataEditor.formContainer.transform, false);
            manager.techTreeDataEditorController = dataEditor;

            TechTreeUIEditor uiEditor = SceneKit.create<TechTreeUIEditor>("TechTreeUIEditor", root.transform);
            uiEditor.itemTemplate = SceneKit.create<TechTreeUIItem>("itemTemplate", uiEditor.transform, false);
            manager.techTreeUiEditor = uiEditor;

            TechTreeFormPanelController formPanel = SceneKit.create<TechTreeFormPanelController>("TechTreeFormPanelController", root.transform);
            formPanel.techTreeEditorManager = manager;
            // Created hidden (false) as a template, then given the same manager and field
            // templates a shown form would need.
            formPanel.techTreeEditorTemplate = SceneKit.create<TechTreeEditorController>("techTreeEditorTemplate", formPanel.transform, false);
            formPanel.techTreeEditorTemplate.techTreeEditorManager = manager;
            formPanel.techTreeEditorTemplate.formRefs = formReferences(formPanel.techTreeEditorTemplate.contents, picker);
            // The argument is the step: -1 moves the item up and 1 moves it down.
            SceneKit.button("MoveUpButton", formPanel.transform, () => formPanel.reorder(-1));
            SceneKit.button("MoveDownButton", formPanel.transform, () => formPanel.reorder(1));
            SceneKit.button("DeleteButton", formPanel.transform, formPanel.deleteClick);
            manager.formPanelController = formPanel;

            manager.backConfirmModal = SceneKit.create<BackConfirmModal>("BackConfirmModal", root.transform, false);
            // Confirming the modal leads to backToHomeConfirmed, while BackButton calls
            // backToHome.
            manager.backConfirmModal.onConfirm.AddListener(manager.backToHomeConfirmed);
            SceneKit.button("ConfirmButton", manager.backConfirmModal.transform, manager.backConfirmModal.confirm);
            SceneKit.button("CancelButton", manager.backConfirmModal.transform, manager.backConfirmModal.cancel);
            SceneKit.button("BackButton", manager.transform, manager.backToHome);
            return root;
        }

        /// <summary>
        /// A form's field templates, hidden, inside the form so that each form clone fills its own
        /// contents; the tech field opens the given picker.
        /// </summary>
        static BaseEditorFormReferences formReferences(Transform contents, TechEditorController picker)
        {
            BaseEditorFormReferences refs = SceneKit.create<BaseEditorFormReferences>("formRefs", contents);
            // Every public field of BaseEditorFormReferences gets a hidden child object named
            // after the field.
            foreach (FieldInfo field in typeof(BaseEditorFormReferences).GetFields())
            {
                GameObject template = SceneKit.createObject(field.Name, refs.transform, false);
                // GameObject fields receive that object itself; any other field receives a new
                // component of the field's type, passed through SceneKit.wire.
                field.SetValue(refs, field.FieldType == typeof(GameObject) ? template : SceneKit.wire(template.AddComponent(field.FieldType)));
            }
            // techTreeItemFieldTemplate was already filled by the loop above, so only its picker
            // is still to be set here.
            refs.techTreeItemFieldTemplate.techEditorController = picker;
            // This overload binds the button to the template's method by its name,
            // "selectTechButtonHandler", rather than by a delegate.
            SceneKit.button("SelectTech", refs.techTreeItemFieldTemplate.transform, refs.techTreeItemFieldTemplate, "selectTechButtonHandler");
            return refs;
        }
    }
}
