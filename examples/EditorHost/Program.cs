using System;
using UnityEngine;
using JALNERO.Editors.UI.Launcher;

namespace EditorHost
{
    /// <summary>
    /// Does Unity's part for the editors: builds the scene, runs the frame steps and opens the campaign
    /// package named on the command line (or the last one). Each input line names an editor to open
    /// ("mission", "campaign", "techtree", "starmap", "launcher"); the program ends with its input.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            EditorLauncherManager launcher = EditorScene.build();
            EngineHost.step();
            launcher.openCampaignPackage(args.Length > 0 ? args[0] : null);
            EngineHost.step();
            string line;
            while (launcher.campaignPackage != null && (line = Console.ReadLine()) != null)
            {
                switch (line.Trim())
                {
                    case "mission": launcher.launchMissionEditor(); break;
                    case "campaign": launcher.launchCampaignEditor(); break;
                    case "techtree": launcher.launchTechTreeEditor(); break;
                    case "starmap": launcher.launchStarmapEditor(); break;
                    case "launcher": launcher.launchLauncher(); break;
                    case "": break;
                    default: Debug.Log("Unknown editor: " + line); break;
                }
                EngineHost.step();
            }
            return launcher.campaignPackage != null ? 0 : 1;
        }
    }
}
