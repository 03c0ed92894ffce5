// Shared by the Plugin.Media and Plugin.FilePicker stand-ins: the file a user would take or pick is
// the one JURYAPP_PICK_FILE names; no file (the user cancels) when it is unset.
using System;
using System.IO;

namespace Plugin
{
    static class PickedFile
    {
        public static string Path
        {
            get
            {
                var path = Environment.GetEnvironmentVariable("JURYAPP_PICK_FILE");
                return string.IsNullOrEmpty(path) || !File.Exists(path) ? null : System.IO.Path.GetFullPath(path);
            }
        }
    }
}
