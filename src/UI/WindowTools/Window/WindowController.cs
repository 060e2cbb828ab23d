using UnityEngine;

namespace JALNERO.UI.WindowTools.Window
{
    /// <summary>
    /// An editor window that can be minimised and restored; restoring brings it to the front.
    /// </summary>
    public class WindowController : MonoBehaviour
    {
        /// <summary>
        /// The component that works the window's contents (e.g. the node editor's helper).
        /// </summary>
        public MonoBehaviour windowHelper;

        public MonoBehaviour GetWindowHelper()
        {
            return windowHelper;
        }

        public void minimise()
        {
            gameObject.SetActive(false);
        }

        public void restore()
        {
            gameObject.SetActive(true);
            transform.SetAsLastSibling();
        }
    }
}
