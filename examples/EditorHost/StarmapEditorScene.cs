using UnityEngine;
using JALNERO.Editors.UI.Launcher;

namespace EditorHost
{
    /// <summary>
    /// The starmap editor's scene objects, hidden until the launcher opens it.
    /// </summary>
    public static class StarmapEditorScene
    {
        public static GameObject build(EditorLauncherManager launcher, Transform parent)
        {
            GameObject root = SceneKit.createObject("StarmapEditor", parent, false);
            return root;
        }
    }
}
