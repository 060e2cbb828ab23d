using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using JALNERO.Core.Starmap;
using JALNERO.UI.CampaignManager.Starmap;

namespace JALNERO.UI.Common.Hubs
{
    /// <summary>
    /// One star system drawn on a starmap: placed at its coordinates, sized by its map size.
    /// A left click selects it, any other click is the starmap's secondary action.
    /// </summary>
    public class HubUI : MonoBehaviour, IPointerClickHandler
    {
        public StarSystem starSystem;
        public StarmapUI starmapUI;
        public Text nameText;
        public GameObject highlight;

        public void init(StarmapUI starmapUI, StarSystem starSystem)
        {
            this.starmapUI = starmapUI;
            this.starSystem = starSystem;
            this.updateState();
        }

        public void updateState()
        {
            this.nameText.text = this.starSystem.name;
            this.transform.localPosition = new Vector3(this.starSystem.coords.x, this.starSystem.coords.y, 0f);
            this.transform.localScale = Vector3.one * this.starSystem.mapSize;
        }

        /// <summary>
        /// Draws a line to each linked system and moves the lines to where both ends now are.
        /// </summary>
        public void updateLinkLines()
        {
            foreach (StarSystem link in this.starSystem.links)
            {
                this.starmapUI.links.update(this.starSystem, link);
            }
        }

        public void setHighlight(bool on)
        {
            this.highlight.SetActive(on);
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            this.starmapUI.hubClick(this.starSystem, eventData.button != PointerEventData.InputButton.Left);
        }
    }
}
