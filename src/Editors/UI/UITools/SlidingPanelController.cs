using UnityEngine;

namespace JALNERO.Editors.UI.UITools
{
    /// <summary>
    /// Two panels sharing one place: the root list and the sub panel opened from it (an item's
    /// events). Only one of them is shown.
    /// </summary>
    public class SlidingPanelController : MonoBehaviour
    {
        public GameObject rootPanel;
        public GameObject subPanel;

        public void slideToRootPanel()
        {
            subPanel.SetActive(false);
            rootPanel.SetActive(true);
        }

        public void slideToSubPanel()
        {
            rootPanel.SetActive(false);
            subPanel.SetActive(true);
        }
    }
}
