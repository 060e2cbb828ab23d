/*
 * Covers starting up: the launcher opening a campaign package, recording it in the editor settings
 * and reopening it when given no path; a folder that is not a package; and the QuickBoot
 * component's start request. Each test builds its own scene through TestScene and EditorScene.
 */
using System.IO;
using EditorHost;
using JALNERO.Core;
using JALNERO.Core.Supervisor;
using JALNERO.Data;
using JALNERO.Editors.Settings;
using JALNERO.Editors.UI.Launcher;
using JALNERO.Editors.Unity;
using JALNERO.Editors.Unity.Mission;
using UnityEngine;
using Xunit;

namespace DFCore.Tests
{
    public class StartTests
    {
        [Fact]
        public void launcherOpensPackageRecordsItAndReopensItWithoutArgument()
        {
            string package = TestScene.copySamplePackage();
            // A mission file with cut-off JSON next to a valid one. The check on missionData keys
            // expects only raid, so the broken file is left out rather than stopping the load.
            File.WriteAllText(Path.Combine(package, "missions", "broken.json"), "{\"MissionData\":[{");
            File.WriteAllText(Path.Combine(package, "missions", "raid.json"), "{\"MissionData\":[{\"refName\":\"raid\"}]}");
            EditorLauncherManager launcher = EditorScene.build();
            EngineHost.step();
            // Ship data is expected to be loaded by the time the launcher is built and stepped.
            Assert.NotEmpty(ShipData.list);

            launcher.openCampaignPackage(package);

            Assert.Equal("Sample campaign", launcher.campaignPackage.campaignData.displayName);
            Assert.Equal(new[] { "raid" }, launcher.campaignPackage.missionData.Keys);
            Assert.Equal(4, launcher.campaignPackage.starmapData.starSystems.Count);
            // Opening a package keeps the launcher panel in front and does not start any editor.
            Assert.True(launcher.launcher.activeSelf);
            Assert.False(launcher.missionEditor.activeSelf);
            string settingsFile = Path.Combine(Application.persistentDataPath, "editorsettings.json");
            // The settings file in the persistent data path is written as soon as a package opens,
            // and a new settings service reads the package path back from it.
            Assert.StartsWith("{\"EditorSettings\":[", File.ReadAllText(settingsFile));
            Assert.Equal(package, new EditorSettingsService().editorSettings.lastCampaignPath);

            // After the reset, a new launcher given null falls back to the recorded last path.
            EngineHost.reset();
            EditorLauncherManager next = EditorScene.build();
            next.openCampaignPackage(null);
            Assert.Equal("Sample campaign", next.campaignPackage.campaignData.displayName);
        }

        [Fact]
        public void aFolderThatIsNotAPackageIsReported()
        {
            // The reset folder holds no package, so opening it leaves campaignPackage null.
            string folder = TestScene.reset();
            EditorLauncherManager launcher = EditorScene.build();

            launcher.openCampaignPackage(folder);

            Assert.Null(launcher.campaignPackage);
        }

        [Fact]
        public void quickBootStartsAScriptMissionUnlessAHolderRunsOne()
        {
            TestScene.reset();
            SupervisorService supervisor = SupervisorService.GetInstance();
            // Counts only new requests, because the supervisor is a shared instance that may
            // already hold some.
            int before = supervisor.requests.Count;
            new GameObject("Boot").AddComponent<QuickBoot>();
            // Adding QuickBoot alone files exactly one ScriptMission request.
            Assert.Equal(before + 1, supervisor.requests.Count);
            Assert.Equal(GameType.ScriptMission, supervisor.requests[before].gameType);

            GameObject scene = new GameObject("Scene");
            // The holder is added before QuickBoot on the same object. With runMission set,
            // QuickBoot adds no request, so the count stays at before + 1.
            scene.AddComponent<MissionDataHolder>().runMission = true;
            scene.AddComponent<QuickBoot>();
            Assert.Equal(before + 1, supervisor.requests.Count);
        }
    }
}
