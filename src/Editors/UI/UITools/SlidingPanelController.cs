using UnityEngine;

namespace JALNERO.Editors.UI.UITools
{
    /// <summary>
    /// Two panels side by side in one place: the root list and the sub panel opened from it (an
    /// item's events). Sliding moves them by this panel's width; both stay active, so the sub
    /// panel is filled before it slides in.
    /// </summary>
    public class SlidingPanelController : MonoBehaviour
    {
        public GameObject rootPanel;
        public GameObject subPanel;

        public void slideToRootPanel()
        {
            slide(0);
        }

        public void slideToSubPanel()
        {
            slide(-1);
        }

        /// <summary>The root panel goes offset widths across, the sub panel one width to its right.</summary>
        private void slide(int offset)
        {
            float width = ((RectTransform)transform).rect.width;
            rootPanel.transform.localPosition = new Vector3(offset * width, 0, 0);
            subPanel.transform.localPosition = new Vector3((offset + 1) * width, 0, 0);
        }
    }
}
