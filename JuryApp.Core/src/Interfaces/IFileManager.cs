/*
 * Writes text content to a named log file; it returns void, so callers cannot await completion.
 */
namespace JuryApp.Core.Interfaces
{
    public interface IFileManager
    {
        void WriteToLogFileAsync(string filename, string content);
    }
}
