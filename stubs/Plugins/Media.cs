// Stand-in for Plugin.Media (camera and photo gallery): the photo taken or picked is the file that
// JURYAPP_PICK_FILE names; without it there is no camera and no gallery.
using System.IO;
using System.Threading.Tasks;
using Plugin.Media.Abstractions;

namespace Plugin.Media.Abstractions
{
    public class MediaFile
    {
        public MediaFile(string path)
        {
            Path = path;
        }

        public string Path { get; }

        public Stream GetStream() => File.OpenRead(Path);
    }

    public class StoreCameraMediaOptions
    {
        public string Directory { get; set; }

        public string Name { get; set; }

        public bool SaveMetaData { get; set; }
    }

    public class PickMediaOptions
    {
        public bool SaveMetaData { get; set; }
    }
}

namespace Plugin.Media
{
    public static class CrossMedia
    {
        public static MediaImplementation Current { get; } = new MediaImplementation();
    }

    public class MediaImplementation
    {
        public Task<bool> Initialize() => Task.FromResult(true);

        public bool IsCameraAvailable => PickedFile.Path != null;

        public bool IsTakePhotoSupported => PickedFile.Path != null;

        public bool IsPickPhotoSupported => PickedFile.Path != null;

        /// <summary>
        /// No camera opens and options are ignored: this returns the picked file, where the plugin
        /// saves a new photo under options.Directory and options.Name.
        /// </summary>
        public Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options) => Task.FromResult(Pick());

        public Task<MediaFile> PickPhotoAsync(PickMediaOptions options = null) => Task.FromResult(Pick());

        static MediaFile Pick()
        {
            var path = PickedFile.Path;
            return path == null ? null : new MediaFile(path);
        }
    }
}
