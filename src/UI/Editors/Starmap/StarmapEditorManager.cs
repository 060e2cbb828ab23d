using System.IO;
using System.Linq;
using UnityEngine;
using JALNERO.Core.GameState;
using JALNERO.Core.Starmap;
using JALNERO.Data;
using JALNERO.Editors.UI.Launcher;
using JALNERO.UI.CampaignManager.Starmap;

namespace JALNERO.UI.Editors.Starmap
{
    /// <summary>
    /// Loads the open package's starmap into a state's star systems for editing, and writes
    /// them back to the package's starmap file.
    /// </summary>
    public class StarmapEditorManager : MonoBehaviour
    {
        public EditorLauncherManager editorLauncherManager;
        public HubEditorController hubEditorController;
        public StarmapUI starmapUI;
        public GameObject dirtyIcon;
        public State state;
        bool dirty = false;

        /// <summary>
        /// The state is made before the hub editor's OnEnable lists its factions; a selection
        /// from an earlier opening is dropped.
        /// </summary>
        void OnEnable()
        {
            this.state = State.fromCampaignPackage(this.editorLauncherManager.campaignPackage);
            this.starmapUI.secondaryAction = this.hubEditorController.secondaryAction;
            this.starmapUI.init(this.state, StarmapUI.Mode.Edit);
            this.hubEditorController.selectStarSystem(null);
            this.setFileDirty(false);
        }

        public void setFileDirty(bool newState)
        {
            this.dirty = newState;
            this.dirtyIcon.SetActive(newState);
        }

        public StarSystem getStart()
        {
            return this.state.starMap.startingSystem;
        }

        public void setStart(StarSystem starSystem)
        {
            this.state.starMap.startingSystem = starSystem;
        }

        /// <summary>
        /// Removes the system with its hub, its link lines and the links on both sides.
        /// </summary>
        public void deleteStarSystem(StarSystem starSystem)
        {
            this.starmapUI.removeStarSystem(starSystem);
            foreach (StarSystem link in starSystem.links.ToList())
            {
                starSystem.removeLink(link);
            }
            this.state.starMap.starSystems.Remove(starSystem);
            if (this.getStart() == starSystem)
            {
                this.setStart(null);
            }
        }

        /// <summary>
        /// Writes the star systems into the package's starmap data, keeping what the editor does
        /// not show, and saves it to the package's starmap file.
        /// </summary>
        public void save()
        {
            CampaignPackage campaignPackage = this.editorLauncherManager.campaignPackage;
            StarmapData starmapData = campaignPackage.starmapData;
            starmapData.starSystems = this.state.starMap.starSystems.Select(s =>
            {
                StarmapData.StarSystemData sd = starmapData.findStarSystem(s.refName) ?? new StarmapData.StarSystemData { refName = s.refName };
                sd.displayName = s.name;
                sd.coords = s.coords;
                sd.mapSize = s.mapSize;
                sd.isVisibleOnStarmap = s.isVisibleOnStarmap;
                sd.isUsable = s.isUsable;
                sd.shipsCanSpawnHere = s.shipsCanSpawnHere;
                sd.canBuildStationHere = s.canBuildStationHere;
                sd.spacePrefabName = s.spaceData.prefabName;
                sd.locationEffects = s.locationEffects.Select(x => x.prefabName).ToList();
                sd.links = s.links.Select(x => x.refName).ToList();
                sd.populateItems = s.populateItems;
                sd.populateItemsOwnerId = s.populateItemsOwnerId;
                sd.missionData = s.missionData;
                return sd;
            }).ToList();
            starmapData.startingSystem = this.getStart() == null ? "" : this.getStart().refName;
            File.WriteAllText(campaignPackage.starmapDataPath, starmapData.getJSONObject(false).ToString());
            this.setFileDirty(false);
        }
    }
}
