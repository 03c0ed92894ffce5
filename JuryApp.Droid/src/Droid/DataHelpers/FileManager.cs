/*
 * Appends a line to a named log file in a Library folder beside the documents folder. Once a file
 * reaches the size limit, it rolls over to a uniquely named backup. The method works synchronously
 * despite its name.
 */
using System;
using System.IO;
using JuryApp.Core.Interfaces;

[assembly: Xamarin.Forms.Dependency(typeof(JuryApp.Droid.DataHelpers.FileManager))]

namespace JuryApp.Droid.DataHelpers
{
    public class FileManager : IFileManager
    {
        #region Methods

        public void WriteToLogFileAsync(string filename, string content)
        {
            var path = String.Empty;
            // Any failure is swallowed, so logging never throws.
            try
            {
                var folder = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
                // Logs go to a Library folder beside the documents folder, made when missing.
                path = Path.Combine(folder, "..", "Library");
                Directory.CreateDirectory(path);

                // Spaces become underscores: "jury log" gives jury_log.log, and a backup such as a
                // GUID plus _jury_log.log.bak, so every rollover keeps its own backup.
                var fname = filename.Replace(" ", "_") + ".log";
                var bname = Guid.NewGuid().ToString() + "_" + filename.Replace(" ", "_") + ".log.bak";


                var fpath = Path.Combine(path, fname);
                var bpath = Path.Combine(path, bname);
                if (File.Exists(fpath))
                {
                    System.IO.FileInfo fi = new System.IO.FileInfo(fpath);
                    // At 1,000,000 bytes or more the file is copied to the backup and deleted. The
                    // check runs before writing, so a file can exceed the limit by one entry.
                    if (fi.Length >= 1000000)
                    {
                        File.Copy(fpath, bpath, true);
                        File.Delete(fpath);
                    }

                }
                // AppendText creates the file when it is absent.
                using (StreamWriter outputFile = File.AppendText(fpath))
                {
                    outputFile.WriteLine(content);
                }
            }
            catch (Exception)
            {
            }
        }
        #endregion
    }
}
