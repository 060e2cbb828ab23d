using UnityEngine;
using JALNERO.Editors.UI.Launcher;

namespace EditorHost
{
    /// <summary>
    /// The campaign editor's scene objects, hidden until the launcher opens it.
    /// </summary>
    public static class CampaignEditorScene
    {
        public static GameObject build(EditorLauncherManager launcher, Transform parent)
        {
            GameObject root = SceneKit.createObject("CampaignEditor", parent, false);
            return root;
        }
    }
}
