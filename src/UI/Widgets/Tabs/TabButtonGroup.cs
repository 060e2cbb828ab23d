using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace JALNERO.UI.Widgets.Tabs
{
    /// <summary>
    /// A row of tabs: each tab is a panel named after its tab, and one is shown at a time.
    /// </summary>
    public class TabButtonGroup : MonoBehaviour
    {
        public List<GameObject> tabs;
        public UnityEvent<string> onTabActivated;

        /// <summary>
        /// Shows the named tab and hides the others; notify raises onTabActivated.
        /// </summary>
        public void activateTab(string tabName, bool notify)
        {
            for (int i = 0; i < tabs.Count; i++)
            {
                tabs[i].SetActive(tabs[i].name == tabName);
            }
            if (notify)
            {
                onTabActivated.Invoke(tabName);
            }
        }
    }
}
