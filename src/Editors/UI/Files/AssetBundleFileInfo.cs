namespace JALNERO.Editors.UI.Files
{
    /// <summary>
    /// An entry of an asset bundle, picked in the file box.
    /// </summary>
    public class AssetBundleFileInfo
    {
        /// <summary>
        /// The asset's name in the bundle.
        /// </summary>
        public string FullName { get; }

        public AssetBundleFileInfo(string fullName)
        {
            FullName = fullName;
        }
    }
}
