/*
 * Connects the campaign editor's save action to the manager. saveHandler passes the campaign
 * package's data path to receiveSaveFilename, which calls campaignEditorManager.save with it, and
 * updateDirtyIcon shows or hides dirtyIcon to match the dirty state.
 */
using System.IO;
using UnityEngine.UI;
using UnityEngine;
using JALNERO.Editors;
using JALNERO.Editors.UI;
using JALNERO.Editors.UI.Files;
using JALNERO.Sys;


namespace JALNERO.Editors.UI.Campaign
{
    public class FileManagerController : MonoBehaviour
	{
		
		public CampaignEditorManager campaignEditorManager;
		public LoadBoxController loadBoxController;
		public FileInfo loadedFile;
		public GameObject dirtyIcon;

		private Paths paths;

		// Use this for initialization
		void Start()
		{
			paths = new Paths();
		}


		public void updateDirtyIcon(bool dirtyState)
		{
			dirtyIcon.SetActive(dirtyState);
		}


		public void saveHandler()
		{
			receiveSaveFilename(campaignEditorManager.editorLauncherManager.campaignPackage.campaignDataPath);
		}


		public void receiveSaveFilename(string fileName)
		{
			campaignEditorManager.save(fileName);
		}

		

	}
}
