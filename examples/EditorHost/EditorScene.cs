/*
 * Creates the launcher first so each editor's build can take it, then hangs every editor root
 * under one inactive scene root and activates that root once, so all components wake together with
 * their references already set.
 */
using UnityEngine;
using JALNERO.Editors.UI.Launcher;

namespace EditorHost
{
    /// <summary>
    /// The editors' scene: the launcher and each editor's root object, wired to each other.
    /// </summary>
    public static class EditorScene
    {
        public static EditorLauncherManager build()
        {
            GameObject root = SceneKit.createObject("Scene", null, false);
            EditorLauncherManager launcher = SceneKit.create<EditorLauncherManager>("EditorLauncherManager", root.transform);
            launcher.launcher = SceneKit.createObject("Launcher", root.transform);
            launcher.missionEditor = MissionEditorScene.build(launcher, root.transform);
            launcher.campaignEditor = CampaignEditorScene.build(launcher, root.transform);
            launcher.techTreeEditor = TechTreeEditorScene.build(launcher, root.transform);
            launcher.starmapEditor = StarmapEditorScene.build(launcher, root.transform);
            // Activating the scene wakes the launcher; editor roots that were built inactive stay
            // hidden.
            root.SetActive(true);
            return launcher;
        }
    }
}
