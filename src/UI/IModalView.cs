using UnityEngine;

namespace JALNERO.UI
{
    /// <summary>
    /// A view shown as a modal: the object that slides in and the object of the view itself.
    /// </summary>
    public interface IModalView
    {
        GameObject getModalGameObject();
        GameObject getMyGameObject();
    }
}
