using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Defective.JSON;
using JALNERO.Core.GameState;
using JALNERO.Data;
using JALNERO.Editors.Events;
using JALNERO.Editors.UI.Launcher;
using JALNERO.Editors.UI.Mission.Play;
using JALNERO.Editors.Unity.Mission;
using JALNERO.UI.CampaignManager.Starmap;

namespace JALNERO.Editors.UI.Mission
{
    /// <summary>
    /// Owns the mission being edited and tracks whether it has unsaved changes. A mission is
    /// shown only through missionDataEditorController.init, which sets missionData.
    /// </summary>
    public class MissionEditorManager : MonoBehaviour
    {
        public EditorLauncherManager editorLauncherManager;
        public MissionDataEditorController missionDataEditorController;
        public FileManagerController fileManagerController;
        public PlaySettingsController playSettingsController;
        public MissionMapEditorManager mapEditorController;
        public GameObject missionEditorUi;
        public GameObject starmapUIContainer;
        /// <summary>The starmap in starmapUIContainer, where the mission's star system is picked.</summary>
        public StarmapUI starmapUI;
        public MissionData missionData;
        public State state;
        bool dirty = false;

        /// <summary>
        /// The state is made from the open package before any panel's Start reads it.
        /// </summary>
        void OnEnable()
        {
            this.state = State.fromCampaignPackage(this.editorLauncherManager.campaignPackage);
            this.starmapUI.init(this.state, StarmapUI.Mode.Play);
        }

        public void setFileDirty(bool newState)
        {
            this.dirty = newState;
            this.fileManagerController.updateDirtyIcon(this.dirty);
        }

        public bool getDirtyState()
        {
            return this.dirty;
        }

        /// <summary>
        /// A new mission counts as unsaved, and has no file to save to until Save As names one.
        /// </summary>
        public void createNew()
        {
            this.open(new MissionData());
            this.fileManagerController.loadedFile = null;
            this.setFileDirty(true);
        }

        /// <summary>
        /// Only the first mission in the file is used, and the file becomes the save target. A file
        /// that cannot be read is reported and leaves the current mission and file as they were.
        /// </summary>
        public void loadFile(FileInfo file)
        {
            MissionData md = new MissionData();
            try
            {
                List<JSONObject> jsons = GameData.load<MissionData>(file);
                if (jsons.Count == 0)
                {
                    throw new InvalidDataException("No mission in " + file.Name);
                }
                if (jsons.Count > 1)
                {
                    Debug.LogWarning("Multiple missions in " + file.Name + ", the first is used");
                }
                md.parse(jsons[0]);
            }
            catch (Exception e)
            {
                Service<EditorEvents>.GetInstance().FireEditorException("Cannot load " + file.FullName, e);
                return;
            }
            this.open(md);
            this.fileManagerController.loadedFile = file;
            // Cleared after the panels' init, which fire change events that mark the file dirty.
            this.setFileDirty(false);
        }

        public void save(string path)
        {
            File.WriteAllText(path, this.missionData.getJSONObject(false).ToString());
            this.editorLauncherManager.campaignPackage.refreshMissions();
            this.setFileDirty(false);
        }

        /// <summary>
        /// Sets up the 3D map for the mission's star system, or clears it when the mission has
        /// none in this campaign.
        /// </summary>
        public void refreshMapEditor()
        {
            StarmapData.StarSystemData starSystemData = this.editorLauncherManager.campaignPackage.starmapData.findStarSystem(this.missionData.starSystem);
            if (starSystemData != null)
            {
                this.mapEditorController.setupStarSystem(this.state, this.missionData, starSystemData);
            }
            else
            {
                this.mapEditorController.cleanUp();
            }
        }

        void open(MissionData md)
        {
            md.setCampaignPackage(this.editorLauncherManager.campaignPackage);
            this.missionDataEditorController.init(md);
            this.missionDataEditorController.objectivesListController.init(md, this.state);
            this.missionDataEditorController.triggersListController.init(md, this.state);
            this.missionDataEditorController.timersListController.init(md, this.state);
            this.refreshMapEditor();
        }
    }
}
