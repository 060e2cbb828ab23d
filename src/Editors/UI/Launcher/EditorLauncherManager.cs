/*
 * Boots the shared game data when the object wakes. openCampaignPackage opens a campaign package
 * from a folder, or from the last folder opened, records that folder in the editor settings and
 * then shows the launcher. Every launch method goes through showOnly, which hides the launcher and
 * all four editor roots and then enables the chosen one. The mission editor reads campaignPackage
 * when it is enabled, so a package should be opened before that editor is launched.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using JALNERO.Data;
using JALNERO.Editors.Settings;
using JALNERO.Sys;

namespace JALNERO.Editors.UI.Launcher
{
    /// <summary>
    /// The program's start: opens a campaign package, shows the launcher, and switches to each
    /// editor by enabling its root object.
    /// </summary>
    public class EditorLauncherManager : MonoBehaviour
    {
        public CampaignPackage campaignPackage;
        public GameObject launcher;
        public GameObject missionEditor;
        public GameObject campaignEditor;
        public GameObject techTreeEditor;
        public GameObject starmapEditor;

        void Awake()
        {
            // SystemService.boot guards itself with a flag, so a second Awake does not reload the
            // game data lists.
            Service<SystemService>.GetInstance().boot();
        }

        /// <summary>
        /// Opens the package in folder, or the last one opened when folder is null or "", records
        /// it as the last one and shows the launcher.
        /// </summary>
        public void openCampaignPackage(string folder)
        {
            EditorSettingsService settingsService = Service<EditorSettingsService>.GetInstance();
            if (string.IsNullOrEmpty(folder))
            {
                folder = settingsService.editorSettings.lastCampaignPath;
            }
            // This is reached with "" when no folder was given and the saved path is also empty,
            // meaning no package has been recorded yet.
            if (folder == "")
            {
                Debug.Log("No campaign package given, and none was opened before.");
                return;
            }
            // The path is made absolute so the saved lastCampaignPath does not depend on the
            // current working directory.
            folder = Path.GetFullPath(folder);
            try
            {
                this.campaignPackage = new CampaignPackage(folder);
            }
            catch (FileNotFoundException e)
            {
                // Only a missing file is caught here, and it leaves the previous package and the
                // saved path unchanged. Any other exception propagates to the caller.
                Debug.LogError(e.Message);
                return;
            }
            // The path is saved only after the package loads, so a folder that failed is never
            // used as the fallback.
            settingsService.editorSettings.lastCampaignPath = folder;
            settingsService.save();

            Debug.Log("Campaign package " + folder + ": campaign \"" + this.campaignPackage.campaignData.displayName + "\""
                + "; missions: " + string.Join(", ", this.campaignPackage.missionData.Values.Select(x => x.displayName))
                + "; star systems: " + string.Join(", ", this.campaignPackage.starmapData.starSystems.Select(x => x.displayName))
                + "; factions: " + string.Join(", ", this.campaignPackage.factionData.factions.Select(x => x.name)));
            this.launchLauncher();
        }

        public void launchLauncher()
        {
            this.showOnly(this.launcher);
        }

        public void launchMissionEditor()
        {
            this.showOnly(this.missionEditor);
        }

        public void launchCampaignEditor()
        {
            this.showOnly(this.campaignEditor);
        }

        public void launchTechTreeEditor()
        {
            this.showOnly(this.techTreeEditor);
        }

        public void launchStarmapEditor()
        {
            this.showOnly(this.starmapEditor);
        }

        void showOnly(GameObject root)
        {
            this.missionEditor.SetActive(false);
            this.campaignEditor.SetActive(false);
            this.techTreeEditor.SetActive(false);
            this.starmapEditor.SetActive(false);
            this.launcher.SetActive(false);
            // The root is enabled after all five are hidden, so passing the launcher itself, or
            // any one of the editors, leaves exactly that root active.
            root.SetActive(true);
        }
    }
}
