using System.Collections.Generic;
using UnityEngine;
using JALNERO.Core.GameState;
using JALNERO.Core.Starmap;
using JALNERO.Data;
using JALNERO.UI.Common.Hubs;
using JALNERO.UI.Common.Starmap;

namespace JALNERO.UI.CampaignManager.Starmap
{
    /// <summary>
    /// Draws a state's starmap: one hub per star system and a line per link. Clicks go to the
    /// hub data displayer; in Edit mode a secondary click goes to secondaryAction.
    /// </summary>
    public class StarmapUI : MonoBehaviour
    {
        public enum Mode
        {
            Play,
            Edit
        }

        public HubUI hubTemplate;
        public GameObject linkTemplate;
        /// <summary>
        /// The panel told about clicked systems; it implements IHubDataDisplayer.
        /// </summary>
        public MonoBehaviour hubDataDisplayer;
        public System.Action<StarSystem> secondaryAction;

        public GameStarmap starMapObject;
        public StarmapLinks links;
        public Mode mode;

        List<HubUI> hubs = new List<HubUI>();
        StarSystem highlighted;

        public void init(State state, Mode mode)
        {
            this.hubTemplate.gameObject.SetActive(false);
            this.linkTemplate.SetActive(false);
            this.cleanUp();
            this.links = new StarmapLinks(this.linkTemplate);
            this.mode = mode;
            this.starMapObject = state.starMap;
            foreach (StarSystem starSystem in this.starMapObject.starSystems)
            {
                this.findHub(starSystem);
            }
            foreach (HubUI hub in this.hubs)
            {
                hub.updateLinkLines();
            }
        }

        void cleanUp()
        {
            foreach (HubUI hub in this.hubs)
            {
                Destroy(hub.gameObject);
            }
            this.hubs.Clear();
            if (this.links != null)
            {
                this.links.clear();
            }
            this.highlighted = null;
        }

        /// <summary>
        /// The hub of a system, made on first use.
        /// </summary>
        public HubUI findHub(StarSystem starSystem)
        {
            HubUI hub = this.hubs.Find(x => x.starSystem == starSystem);
            if (hub == null)
            {
                hub = UIController.createFromTemplate<HubUI>(this.hubTemplate.gameObject);
                hub.init(this, starSystem);
                this.hubs.Add(hub);
            }
            return hub;
        }

        /// <summary>
        /// Redraws the system's hub and its link lines, and the lines of the systems it links to.
        /// </summary>
        public void updateStarSystem(StarSystem starSystem)
        {
            HubUI hub = this.findHub(starSystem);
            hub.updateState();
            hub.updateLinkLines();
        }

        /// <summary>
        /// Removes the system's hub and its lines.
        /// </summary>
        public void removeStarSystem(StarSystem starSystem)
        {
            foreach (StarSystem link in starSystem.links)
            {
                this.links.remove(starSystem, link);
            }
            HubUI hub = this.findHub(starSystem);
            this.hubs.Remove(hub);
            Destroy(hub.gameObject);
        }

        public void highlightStarSystem(StarSystem starSystem)
        {
            this.highlighted = starSystem;
            foreach (HubUI hub in this.hubs)
            {
                hub.setHighlight(hub.starSystem == starSystem);
            }
        }

        /// <summary>
        /// Shows only the systems marked visible on the starmap.
        /// </summary>
        public void updateVisiblityUI(Faction faction)
        {
            foreach (HubUI hub in this.hubs)
            {
                hub.gameObject.SetActive(hub.starSystem.isVisibleOnStarmap);
            }
        }

        public void hubClick(StarSystem starSystem, bool secondary)
        {
            if (!secondary)
            {
                ((IHubDataDisplayer)this.hubDataDisplayer).selectStarSystem(starSystem, starSystem != this.highlighted);
            }
            else if (this.mode == Mode.Edit && this.secondaryAction != null)
            {
                this.secondaryAction(starSystem);
            }
        }
    }
}
