using UnityEngine;

namespace JALNERO.Editors.UI.ThreeD
{
    /// <summary>
    /// Tells whether a handle of the 3D map is being dragged, so a drag's release is not taken
    /// as a selection click.
    /// </summary>
    public class ThreeDEditorController : MonoBehaviour
    {
        public bool dragging = false;

        public bool dragInProgress()
        {
            return this.dragging;
        }
    }
}
