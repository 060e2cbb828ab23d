/*
 * Owns the tech tree being edited and keeps the editor's panels, file handling and dirty state in
 * step with it. Loading or creating a tree sets the data, initialises the data editor, the form
 * panel and the tree view, and closes any open item editor. Saving writes the tree as JSON and
 * clears the dirty flag. Tech tree item change events set that flag, and leaving for the launcher
 * asks for confirmation while it is set. A static helper turns a tree into faction tech data.
 */
using JALNERO.Data;
using JALNERO.Data.GameState.StateData;
using JALNERO.Editors.Events;
using JALNERO.Editors.UI.Campaign;
using JALNERO.Editors.UI.CommonFormElements.DFScript;
using JALNERO.Editors.UI.Files;
using JALNERO.Editors.UI.Launcher;
using JALNERO.Sys;
using JALNERO.UI;
using JALNERO.UI.CampaignManager.TechTree;
using JALNERO.UI.WindowTools.ModalDialog;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;


namespace JALNERO.Editors.UI.TechTree
{
    public class TechTreeEditorManager:MonoBehaviour
    {
        public TechTreeData techTreeData;
        public TechTreeDataEditorController techTreeDataEditorController;
        public TechTreeFormPanelController formPanelController;
        public TechTreeUIEditor techTreeUiEditor;
        public FileManagerController fileManagerController;
        public EditorLauncherManager editorLauncherManager;
        public BackConfirmModal backConfirmModal;
        bool dirty=false;
        public FileInfo currentFile;


        void Awake()
        {
            // Any tech tree item change marks the file dirty, including reorder and delete.
            Service<EditorEvents>.GetInstance().EditorTechTreeItemDataChange += techTreeDataChangeHandler;
        }

        void OnDestroy()
        {
            Service<EditorEvents>.GetInstance().EditorTechTreeItemDataChange -= techTreeDataChangeHandler;
        }

        void techTreeDataChangeHandler(object sender,JALNERO.Core.Events.Args.EditorEventArgsTechTreeItemData e)
        {
            setFileDirty(true);
        }



        void OnEnable()
        {
            // Each time the editor is shown it starts empty and clean, with no tree, no selection
            // and the save buttons disabled.
            Service<SystemService>.GetInstance().boot();
            techTreeData = null;
            techTreeDataEditorController.init(null);
            techTreeUiEditor.cleanUp();
            formPanelController.removeEditor();
            setFileDirty(false);
            fileManagerController.updateButtonStates();

        }

        public void setFileDirty(bool newState)
        {
            dirty = newState;
            fileManagerController.updateDirtyIcon(dirty);
        }

        public bool getDirtyState()
        {
            return dirty;
        }

        public void backToHome()
        {
            // A clean tree leaves at once; a dirty one only shows the confirmation modal.
            if (!dirty)
            {
                backToHomeConfirmed();
                return;
            }
            backConfirmModal.gameObject.SetActive(true);
        }

        public void backToHomeConfirmed()
        {
            editorLauncherManager.launchLauncher();
        }

        public void loadFile(FileInfo newFile)
        {
            currentFile = newFile;
            // Returns the JSON objects of tree data found in the file. With none, the load stops
            // and the previous tree stays in place; with more than one, an error is logged but
            // only the first is used.
            List<Defective.JSON.JSONObject> jsons = GameData.load<TechTreeData>(currentFile);

            if (jsons.Count == 0)
            {
                UnityEngine.Debug.LogError("No data found in this file");
                return;
            }else if (jsons.Count > 1)
            {
                UnityEngine.Debug.LogError("Multiple items were found in this file");
            }

            TechTreeData techTreeData = new TechTreeData();
            techTreeData.parse(jsons[0]);
            // The campaign package is set on the tree after parsing, as createNew does for an
            // empty tree.
            techTreeData.setCampaignPackage(editorLauncherManager.campaignPackage);
            this.techTreeData = techTreeData;
            // Only a file that held a tree becomes the save target.
            fileManagerController.loadedFile = newFile;

            this.techTreeDataEditorController.init(this.techTreeData);
            formPanelController.init(this);
            // An editor left open from the previous tree is removed before the view is rebuilt.
            this.formPanelController.removeEditor();
            setFileDirty(false);
            this.techTreeUiEditor.init(this.techTreeData,formPanelController);
        }

        public void createNew()
        {
            techTreeData = new TechTreeData();
            techTreeData.setCampaignPackage(editorLauncherManager.campaignPackage);
            this.techTreeDataEditorController.init(techTreeData);
            formPanelController.init(this);
            this.formPanelController.removeEditor();
            // A new tree counts as unsaved until it is written, and with no loaded file the first
            // Save goes through Save As.
            setFileDirty(true);
            this.techTreeUiEditor.init(this.techTreeData,formPanelController);
            fileManagerController.loadedFile = null;
        }

        public void save(string fullName)
        {
            // Serialises the whole tree with getJSONObject(false) and overwrites any existing file
            // at fullName.
            string ContentForFile = techTreeData.getJSONObject(false).ToString();
            System.IO.File.WriteAllText(fullName, ContentForFile);
            Debug.Log(fullName);
            setFileDirty(false);
        }

        public static List<TechFactionData>convertTechTreeToTechFactionData(TechTreeData currentTechTree)
        {
            List<TechFactionData> techFactionDatas = new List<TechFactionData>();
            for(int i = 0; i < currentTechTree.techTreeItems.Count; i++)
            {
                if (!currentTechTree.techTreeItems[i].isSpacer)
                {
                    // Example: items A, a spacer and B give two entries, each with faction id 0
                    // and a single level naming A or B.
                    techFactionDatas.Add(new TechFactionData { levelData = new List<TechLevelData> { new TechLevelData { techPrefabName= currentTechTree.techTreeItems[i].techReference.gameDataPrefabName } }, factionId = 0 });
                }
            }
            return techFactionDatas;
        }
    }
}
