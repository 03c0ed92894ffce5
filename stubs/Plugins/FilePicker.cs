// Stand-in for Plugin.FilePicker: the file picked is the one JURYAPP_PICK_FILE names; null (the
// user cancels) when it is unset.
using System.IO;
using System.Threading.Tasks;
using Plugin.FilePicker.Abstractions;

namespace Plugin.FilePicker.Abstractions
{
    public class FileData
    {
        public FileData(string filePath, string fileName, byte[] dataArray)
        {
            FilePath = filePath;
            FileName = fileName;
            DataArray = dataArray;
        }

        public string FilePath { get; }

        public string FileName { get; }

        public byte[] DataArray { get; }
    }
}

namespace Plugin.FilePicker
{
    public static class CrossFilePicker
    {
        public static FilePickerImplementation Current { get; } = new FilePickerImplementation();
    }

    public class FilePickerImplementation
    {
        /// <summary>
        /// allowedTypes is ignored here, unlike the plugin, which limits the picker to those file
        /// types.
        /// </summary>
        public Task<FileData> PickFile(string[] allowedTypes = null)
        {
            var path = PickedFile.Path;
            return Task.FromResult(path == null ? null : new FileData(path, Path.GetFileName(path), File.ReadAllBytes(path)));
        }
    }
}
