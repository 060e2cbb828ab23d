/*
 * Form element that stores a sprite as a mission asset path and previews it from the campaign
 * package's asset bundle. loadHandler opens the file box over that bundle with this element as
 * requester. The AssetBundleFileInfo callback turns the chosen file's real path into an asset
 * path, previews it, stores it and raises the value-changed event. setValue does the same without
 * raising the event. Nothing loads when the package has no asset bundle.
 */
using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using JALNERO.Core;
using JALNERO.Core.DFScript.Missions;
using JALNERO.Sys;
using JALNERO.Editors.UI.Files;

namespace JALNERO.Editors.UI.Mission.Forms
{
    public class SpriteSelectorController : BaseFormElementAsset, IFileRequester
    {
        [Header("External")]
        public LoadBoxController loadBoxController;

        [Space]
        public TextMeshProUGUI formName;
        public Button          loadButton;
        public TextMeshProUGUI filename;

        private Paths   paths;
        private Sprite  sprite;
        public  Image   spritePreview;
        
        /// <summary>
        /// An empty string means no sprite; getValue returns the name as it is.
        /// </summary>
        private string  spriteFileName = "";


        public void Awake()
        {
            paths = new Paths();
        }

        public string getValue()
        {
            return spriteFileName;
        }
        public void setValue(string stringVersion)
        {
            filename.text   = stringVersion;
            spriteFileName  = stringVersion;
            // An empty value only clears the label and the stored name; the preview image already
            // shown is kept.
            if (stringVersion != "")
            {
                loadAsset(stringVersion);
            }
        }

        public void loadHandler()
        {
            if (editorLauncherManager.campaignPackage.assetBundle != null)
            {
                // The custom campaigns folder is created before the box opens;
                // Directory.CreateDirectory does nothing when the folder already exists.
                Directory.CreateDirectory(paths.getCampaignPaths(true)["Custom campaigns"]);
    
                loadBoxController.init
                (
                    "Load sprite file",
                    "",
                    this,
                    "png,jpg,jpeg,tiff,tif,tga,bmp,psd",
                    null,
                    LoadBoxController.FileboxMode.SELECT,
                    true,
                    editorLauncherManager.campaignPackage.assetBundle,
                    LoadBoxController.SortMode.ALPHABETICAL,
                    LoadBoxController.SortOrder.ASCENDING,
                    true,
                    false
                );
            }
        }

        /// <summary>
        /// Only the AssetBundleFileInfo overload does anything; the plain file, directory and
        /// save-name callbacks are empty here.
        /// </summary>
        public void receiveLoadedFile(FileInfo file) { }
        public void receiveSaveFilename(string fileName) { }
        public void loadAsset(string fileName)
        {
            if (editorLauncherManager.campaignPackage.assetBundle != null)
            {
                // LoadAsset<Sprite> returns null for a name that is not in the bundle, which
                // leaves the preview blank.
                sprite              = editorLauncherManager.campaignPackage.assetBundle.LoadAsset<Sprite>(fileName);
                spritePreview.sprite = sprite;
            }
        }
        public void receiveLoadedFile(AssetBundleFileInfo file)
        {
            // The same path conversion feeds the preview, the label and the stored value, so all
            // three hold the same asset path.
            loadAsset(MissionAssetPath.FromRealPath(file.FullName));
            filename.text               = MissionAssetPath.FromRealPath(file.FullName);
            spriteFileName              = MissionAssetPath.FromRealPath(file.FullName);   
            fireValueChangedEvent();
        }
        public void receiveLoadedFile(DirectoryInfo file) { }
    }
}
