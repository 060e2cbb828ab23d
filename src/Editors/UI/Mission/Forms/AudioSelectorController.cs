/*
 * Lets a mission form pick an audio clip from the campaign's asset bundle and preview it.
 * loadHandler opens the load box on that bundle. The chosen file comes back through
 * receiveLoadedFile(AssetBundleFileInfo), which stores the mission-relative path, loads the clip
 * and raises the form's change event. setValue restores a saved path, and playSample loads the
 * clip lazily before playing it through the AudioSource on the same GameObject.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

using JALNERO.Editors.UI.Files;
using JALNERO.Editors.UI.Launcher;

using JALNERO.Sys;
using JALNERO.Core.DFScript.Missions;
using System.IO;

namespace JALNERO.Editors.UI.Mission.Forms {
	public class AudioSelectorController : BaseFormElementAsset, IFileRequester {
		[Header("External")]
		public LoadBoxController loadBoxController;

		[Space]
		public TextMeshProUGUI formName;
		public Button loadButton;
		public Button playButton;
		public TextMeshProUGUI filename;

		private string audioFileName = "";
		private Paths paths;


		private AudioClip audioClip;
		private AudioSource audioSource;



		public void Awake() {
			paths = new Paths();

			audioSource = gameObject.GetComponent<AudioSource>();
		}

		public string getValue() {
			return audioFileName;
		}

		public void setValue(string stringVersion) {
			filename.text = stringVersion;
			audioFileName = stringVersion;
			// Drops the clip of the previous value so playSample cannot play stale audio; with no
			// asset bundle loaded the clip stays null.
			audioClip = null;

			if (stringVersion != "") {
				loadAsset(stringVersion);
			}
		}

		public void loadHandler() {
			if (editorLauncherManager.campaignPackage.assetBundle != null) {
				Directory.CreateDirectory(paths.getCampaignPaths(true)["Custom campaigns"]);

				loadBoxController.init(
					"Load audio file",
					"",
					this,
					"mp3,wav",
					null,
					LoadBoxController.FileboxMode.DirectoriesFiles,
					true,
					editorLauncherManager.campaignPackage.assetBundle
				);
			}
		}

		public void playSample() {
			if (audioClip == null && audioFileName != "") {
				loadAsset(audioFileName);
			}
			if (audioClip != null) {
				audioSource.PlayOneShot(audioClip);
			}
		}




		public void receiveLoadedFile(FileInfo file) { }

		public void receiveSaveFilename(string fileName) { }

		public void loadAsset(string fileName) {
			if (editorLauncherManager.campaignPackage.assetBundle != null) {
				audioClip = editorLauncherManager.campaignPackage.assetBundle.LoadAsset<AudioClip>(fileName);
			}
		}

		public void receiveLoadedFile(AssetBundleFileInfo file) {
			// The real path is converted to the mission-relative form, which is both the bundle
			// lookup key and the stored value.
			loadAsset(MissionAssetPath.FromRealPath(file.FullName));
			filename.text = MissionAssetPath.FromRealPath(file.FullName);

			audioFileName = MissionAssetPath.FromRealPath(file.FullName);

			fireValueChangedEvent();
		}

		public void receiveLoadedFile(DirectoryInfo file) { }
	}
}
