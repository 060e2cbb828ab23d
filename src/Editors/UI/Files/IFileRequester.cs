using System.IO;

namespace JALNERO.Editors.UI.Files
{
    /// <summary>
    /// Receives what the file box picked: a file, an asset bundle entry or a name to save to.
    /// </summary>
    public interface IFileRequester
    {
        void receiveLoadedFile(FileInfo file);
        void receiveLoadedFile(AssetBundleFileInfo file);
        void receiveSaveFilename(string fileName);
    }
}
