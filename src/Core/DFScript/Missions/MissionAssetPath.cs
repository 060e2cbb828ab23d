namespace JALNERO.Core.DFScript.Missions
{
    /// <summary>
    /// The path a mission stores for an asset of the campaign bundle.
    /// </summary>
    public static class MissionAssetPath
    {
        /// <summary>
        /// The asset's name in the bundle, with forward slashes, as AssetBundle.LoadAsset takes it.
        /// </summary>
        public static string FromRealPath(string realPath)
        {
            return realPath.Replace('\\', '/');
        }
    }
}
