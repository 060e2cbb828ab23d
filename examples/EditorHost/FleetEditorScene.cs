using UnityEngine;
using JALNERO.Editors.UI.Fleet;

namespace EditorHost
{
    /// <summary>
    /// The fleet editor modal, shared by the editors that edit fleets.
    /// </summary>
    public static class FleetEditorScene
    {
        public static FleetEditorController build(Transform parent)
        {
            return SceneKit.create<FleetEditorController>("FleetEditorController", parent, false);
        }
    }
}
