using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using JALNERO.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace JALNERO.Editors.UI.Files
{
    /// <summary>
    /// The file box: lists a folder's files (or an asset bundle's entries) that match the filter.
    /// A row click selects a name into the name field; submit hands the pick to the requester.
    /// </summary>
    public class LoadBoxController : MonoBehaviour
    {
        public enum FileboxMode { Open, Save, DirectoriesFiles, SELECT }
        public enum SortMode { ALPHABETICAL }
        public enum SortOrder { ASCENDING }

        public TextMeshProUGUI titleText;
        public TMP_InputField fileNameField;
        public Button fileItemTemplate;

        public string path;
        public FileboxMode mode;
        public List<string> entries = new List<string>();

        private IFileRequester requester;
        private List<string> extensions;
        private Dictionary<string, string> quickPaths;
        private AssetBundle assetBundle;
        private List<GameObject> rows = new List<GameObject>();

        /// <summary>
        /// filter is "*.ext" or a comma list of extensions ("mp3,wav"). With useAssetBundle the
        /// bundle's entries are listed instead of the folder. The preview flags are taken for the
        /// callers; this box shows no previews.
        /// </summary>
        public void init(string title, string startPath, IFileRequester requester, string filter, Dictionary<string, string> quickPaths = null,
            FileboxMode mode = FileboxMode.Open, bool useAssetBundle = false, AssetBundle assetBundle = null,
            SortMode sortMode = SortMode.ALPHABETICAL, SortOrder sortOrder = SortOrder.ASCENDING, bool showPreview = false, bool loadCustomPreview = false)
        {
            this.requester = requester;
            this.mode = mode;
            this.quickPaths = quickPaths;
            this.assetBundle = useAssetBundle ? assetBundle : null;
            extensions = filter.Split(',').Select(x => x.Trim().TrimStart('*').TrimStart('.').ToLowerInvariant()).ToList();
            titleText.text = title;
            fileItemTemplate.gameObject.SetActive(false);
            gameObject.SetActive(true);
            openFolder(startPath);
        }

        public void openQuickPath(string name)
        {
            openFolder(quickPaths[name]);
        }

        /// <summary>
        /// Lists the folder's (or the bundle's) matching entries, sorted by name, one row each.
        /// </summary>
        public void openFolder(string folder)
        {
            path = folder;
            fileNameField.text = "";
            IEnumerable<string> names = assetBundle != null
                ? assetBundle.GetAllAssetNames()
                : new DirectoryInfo(path).GetFiles().Select(f => f.Name);
            entries = names.Where(n => extensions.Contains(Path.GetExtension(n).TrimStart('.').ToLowerInvariant()))
                .OrderBy(n => n, StringComparer.OrdinalIgnoreCase).ToList();

            for (int i = 0; i < rows.Count; i++)
            {
                Destroy(rows[i]);
            }
            rows.Clear();
            foreach (string entry in entries)
            {
                Button row = UIController.createFromTemplate<Button>(fileItemTemplate.gameObject);
                row.GetComponentInChildren<TextMeshProUGUI>().text = entry;
                row.onClick.AddListener(() => selectFile(entry));
                rows.Add(row.gameObject);
            }
        }

        public void selectFile(string name)
        {
            fileNameField.text = name;
        }

        /// <summary>
        /// Save hands the folder path of the typed name (the filter's extension added when
        /// missing); the other modes hand the listed entry named in the field. The box closes.
        /// </summary>
        public void submit()
        {
            string name = fileNameField.text.Trim();
            if (mode == FileboxMode.Save)
            {
                if (name == "")
                {
                    return;
                }
                if (extensions.Count == 1 && Path.GetExtension(name).TrimStart('.').ToLowerInvariant() != extensions[0])
                {
                    name += "." + extensions[0];
                }
                gameObject.SetActive(false);
                requester.receiveSaveFilename(Path.Combine(path, name));
            }
            else if (entries.Contains(name))
            {
                gameObject.SetActive(false);
                if (assetBundle != null)
                {
                    requester.receiveLoadedFile(new AssetBundleFileInfo(name));
                }
                else
                {
                    requester.receiveLoadedFile(new FileInfo(Path.Combine(path, name)));
                }
            }
        }

        public void cancel()
        {
            gameObject.SetActive(false);
        }
    }
}
