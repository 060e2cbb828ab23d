/*
 * Lets a mission form pick a cutscene file from the campaign's asset bundle, filtered by
 * "playable". loadHandler creates the "Custom campaigns" folder if it is missing and opens the
 * load box on the bundle. The choice returns through receiveLoadedFile(AssetBundleFileInfo), which
 * stores and shows the mission-relative path and raises the change event. Unlike the audio
 * selector, nothing is loaded; only the path is kept.
 */
using System.IO;

using TMPro;
using UnityEngine;
using UnityEngine.UI;

using JALNERO.Editors.UI.Files;
using JALNERO.Editors.UI.Launcher;

using JALNERO.Sys;
using JALNERO.Core.DFScript.Missions;

namespace JALNERO.Editors.UI.Mission.Forms {
	public class CutsceneSelectorController : BaseFormElementAsset, IFileRequester {
		[Header("External")]
		public LoadBoxController loadBoxController;

		[Space]
		public TextMeshProUGUI formName;
		public Button loadButton;
		public TextMeshProUGUI filename;

		private string cutsceneFileName = "";
		private Paths paths;



		public void Awake() {
			paths = new Paths();
		}

		public string getValue() {
			return cutsceneFileName;
		}

		public void setValue(string stringVersion) {
			filename.text = stringVersion;
			cutsceneFileName = stringVersion;
		}

		public void loadHandler() {
			// Without a loaded asset bundle the button does nothing.
			if (editorLauncherManager.campaignPackage.assetBundle != null) {
				Directory.CreateDirectory(paths.getCampaignPaths(true)["Custom campaigns"]);

				loadBoxController.init(
					"Load cutscene file",
					"",
					this,
					"playable",
					null,
					LoadBoxController.FileboxMode.DirectoriesFiles,
					true,
					editorLauncherManager.campaignPackage.assetBundle
				);
			}
		}

		public void receiveLoadedFile(FileInfo file) { }

		public void receiveSaveFilename(string fileName) { }

		public void receiveLoadedFile(AssetBundleFileInfo file) {
			filename.text = MissionAssetPath.FromRealPath(file.FullName);

			cutsceneFileName = MissionAssetPath.FromRealPath(file.FullName);

			fireValueChangedEvent();
		}

		public void receiveLoadedFile(DirectoryInfo file) { }
	}
}
