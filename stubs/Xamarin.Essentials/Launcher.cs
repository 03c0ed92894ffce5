// Stand-in for Xamarin.Essentials.Launcher: on this desktop no other app is opened; a web or file
// address counts as openable, and each open request is recorded in Opened (newest last).
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public class ReadOnlyFile
    {
        public ReadOnlyFile(string fullPath)
        {
            FullPath = fullPath;
        }

        public string FullPath { get; }
    }

    public class OpenFileRequest
    {
        public ReadOnlyFile File { get; set; }
    }

    public static class Launcher
    {
        static readonly List<string> opened = new List<string>();

        public static IReadOnlyList<string> Opened => opened;

        public static Task<bool> CanOpenAsync(string uri) =>
            Task.FromResult(Uri.TryCreate(uri, UriKind.Absolute, out var parsed)
                && (parsed.Scheme == Uri.UriSchemeHttp || parsed.Scheme == Uri.UriSchemeHttps || parsed.Scheme == Uri.UriSchemeFile));

        public static Task OpenAsync(string uri) => OpenAsync(new Uri(uri));

        public static Task OpenAsync(Uri uri)
        {
            lock (opened)
                opened.Add(uri.ToString());
            return Task.CompletedTask;
        }

        public static Task OpenAsync(OpenFileRequest request)
        {
            lock (opened)
                opened.Add(request.File.FullPath);
            return Task.CompletedTask;
        }
    }
}
