using UnityEngine;
using UnityEngine.UI;
using JALNERO.UI.CampaignManager.Starmap;

namespace JALNERO.Editors.UI.Campaign.Starmap
{
    /// <summary>
    /// The campaign editor's starmap window. Its starmap reports a clicked system to the
    /// campaign data editor's selectStarSystem.
    /// </summary>
    public class StarmapModalController : MonoBehaviour
    {
        public CampaignEditorManager campaignEditorManager;
        public Text titleText;
        public StarmapUI starmapUI;

        public void init(string title)
        {
            this.titleText.text = title;
            this.starmapUI.init(this.campaignEditorManager.state, StarmapUI.Mode.Play);
        }
    }
}
