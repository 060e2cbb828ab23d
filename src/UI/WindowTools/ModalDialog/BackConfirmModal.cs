using UnityEngine;
using UnityEngine.Events;

namespace JALNERO.UI.WindowTools.ModalDialog
{
    /// <summary>
    /// Asks before leaving an editor with unsaved changes; its buttons call confirm or cancel.
    /// </summary>
    public class BackConfirmModal : MonoBehaviour
    {
        /// <summary>
        /// Wired in the scene to the editor's leave method (e.g. backToHomeConfirmed).
        /// </summary>
        public UnityEvent onConfirm = new UnityEvent();

        public void confirm()
        {
            gameObject.SetActive(false);
            onConfirm.Invoke();
        }

        public void cancel()
        {
            gameObject.SetActive(false);
        }
    }
}
