using UnityEngine;
using JALNERO.Editors.UI.Tech;

namespace EditorHost
{
    /// <summary>
    /// The tech picker modal, shared by the editors that pick techs.
    /// </summary>
    public static class TechEditorScene
    {
        public static TechEditorController build(Transform parent)
        {
            return SceneKit.create<TechEditorController>("TechEditorController", parent, false);
        }
    }
}
