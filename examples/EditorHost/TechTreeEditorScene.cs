using UnityEngine;
using JALNERO.Editors.UI.Launcher;

namespace EditorHost
{
    /// <summary>
    /// The tech tree editor's scene objects, hidden until the launcher opens it.
    /// </summary>
    public static class TechTreeEditorScene
    {
        public static GameObject build(EditorLauncherManager launcher, Transform parent)
        {
            GameObject root = SceneKit.createObject("TechTreeEditor", parent, false);
            return root;
        }
    }
}
