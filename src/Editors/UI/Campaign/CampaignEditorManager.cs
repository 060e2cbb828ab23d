using System.IO;
using UnityEngine;
using JALNERO.Core.Events.Args;
using JALNERO.Core.GameState;
using JALNERO.Core.Starmap;
using JALNERO.Data;
using JALNERO.Editors.Events;
using JALNERO.Editors.Mission.Validation;
using JALNERO.Editors.UI.Campaign.Starmap;
using JALNERO.Editors.UI.Common.Validation;
using JALNERO.Editors.UI.Launcher;

namespace JALNERO.Editors.UI.Campaign
{
    /// <summary>
    /// Owns the open package's campaign while it is edited, tracks unsaved changes, and checks
    /// the package's factions when the editor opens.
    /// </summary>
    public class CampaignEditorManager : MonoBehaviour
    {
        public EditorLauncherManager editorLauncherManager;
        public CampaignDataEditorController campaignDataEditorController;
        public FileManagerController fileManagerController;
        public StarmapModalController starmapModalContainer;
        public ValidationMessageListController factionValidationList;
        public CampaignData campaignData;
        public GameStarmap campaignStarmap;
        public State state;
        bool dirty = false;

        void Awake()
        {
            Service<EditorEvents>.GetInstance().ScriptControllerDataChange += this.scriptControllerDataChangeHandler;
        }

        void OnDestroy()
        {
            Service<EditorEvents>.GetInstance().ScriptControllerDataChange -= this.scriptControllerDataChangeHandler;
        }

        /// <summary>
        /// Objective, trigger, command and item group edits of the campaign mark it dirty.
        /// </summary>
        void scriptControllerDataChangeHandler(object sender, EditorEventArgsScriptControllerData e)
        {
            if (e.scriptController == this.campaignData)
            {
                this.setFileDirty(true);
            }
        }

        void OnEnable()
        {
            CampaignPackage campaignPackage = this.editorLauncherManager.campaignPackage;
            this.state = State.fromCampaignPackage(campaignPackage);
            this.campaignStarmap = this.state.starMap;
            // Unsaved edits of the same campaign stay marked when the editor is opened again.
            bool unsaved = this.dirty && this.campaignData == campaignPackage.campaignData;
            this.campaignData = campaignPackage.campaignData;
            this.campaignDataEditorController.init(this.campaignData);
            // Set after the init, whose script lists report their items as changes.
            this.setFileDirty(unsaved);
            this.factionValidationList.init(new FactionCollectionValidator().validate(campaignPackage.factionData));
        }

        public void setFileDirty(bool newState)
        {
            this.dirty = newState;
            this.fileManagerController.updateDirtyIcon(this.dirty);
        }

        public void save(string path)
        {
            File.WriteAllText(path, this.campaignData.getJSONObject(false).ToString());
            this.setFileDirty(false);
        }
    }
}
