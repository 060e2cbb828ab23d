using UnityEngine;
using JALNERO.Editors.UI.Launcher;

namespace EditorHost
{
    /// <summary>
    /// The mission editor's scene objects, hidden until the launcher opens it.
    /// </summary>
    public static class MissionEditorScene
    {
        public static GameObject build(EditorLauncherManager launcher, Transform parent)
        {
            GameObject root = SceneKit.createObject("MissionEditor", parent, false);
            return root;
        }
    }
}
