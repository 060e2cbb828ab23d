/*
 * Handles new, load, save and save-as for the tech tree editor, and receives file choices back
 * from a shared file box as its IFileRequester. The loaded or last saved file is remembered so
 * Save can write to it directly; TechTreeEditorManager sets it on load and clears it on createNew.
 * Start must run before loadHandler, since it creates the paths used there.
 */
using JALNERO.Data.GameState.StateData;
using JALNERO.Editors.UI.Campaign;
using JALNERO.Editors.UI.Files;
using JALNERO.Sys;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

namespace JALNERO.Editors.UI.TechTree
{
    public class FileManagerController:MonoBehaviour,IFileRequester
    {
        public TechTreeEditorManager techTreeEditorManager;
        public LoadBoxController loadBoxController;
        public FileInfo loadedFile;
        public GameObject dirtyIcon;
        Paths paths;
        public Button saveButton, saveAsButton;

        void Start()
        {
            paths = new Paths();
        }

        public void newHandler()
        {
            this.techTreeEditorManager.createNew();
            this.updateButtonStates();
        }

        public void loadHandler()
        {
            // Makes sure the custom campaigns folder exists before the file box opens; creating a
            // folder that already exists does nothing.
            Directory.CreateDirectory(paths.getCampaignPaths(true)["Custom campaigns"]);

            loadBoxController.init("Load tech tree", techTreeEditorManager.editorLauncherManager.campaignPackage.techTreePath, this, "*." + JALNERO.Data.GameData.extension);
        }

        public void updateDirtyIcon(bool dirtyState)
        {
            dirtyIcon.SetActive(dirtyState);
        }

        public void saveHandler()
        {
            // With no file yet, for example after createNew, Save falls through to Save As.
            if (this.loadedFile != null)
            {
                techTreeEditorManager.save(this.loadedFile.FullName);
                return;
            }
            saveAsHandler();
        }

        public void saveAsHandler()
        {
            // Opens the same file box in save mode; the chosen name comes back through
            // receiveSaveFilename.
            loadBoxController.init("Save tech tree", techTreeEditorManager.editorLauncherManager.campaignPackage.techTreePath, this, "*." + JALNERO.Data.GameData.extension, null, LoadBoxController.FileboxMode.Save);
            
        }

        public void receiveLoadedFile(FileInfo file)
        {
            techTreeEditorManager.loadFile(file);
            this.updateButtonStates();
        }

        /// <summary>
        /// The saved file becomes the loaded one, so a later Save writes to it.
        /// </summary>
        public void receiveSaveFilename(string fileName)
        {
            techTreeEditorManager.save(fileName);
            this.loadedFile = new FileInfo(fileName);
        }

        /// <summary>
        /// Asset bundle and folder results are ignored by this editor.
        /// </summary>
        public void receiveLoadedFile(AssetBundleFileInfo file)
        {
        }

        public void receiveLoadedFile(DirectoryInfo file)
        {
        }

        public void updateButtonStates()
        {
            // Both buttons are enabled only while a tree is open.
            if (this.techTreeEditorManager.techTreeData != null)
            {
                saveButton.interactable = true;
                saveAsButton.interactable = true;
            }
            else
            {
                saveButton.interactable = false;
                saveAsButton.interactable = false;
            }
        }
    }
}
