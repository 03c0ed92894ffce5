/*
 * Writes timestamped log lines through the IFileManager service that DependencyService resolves,
 * with one file name per severity. Each method builds the message text, wraps it in the shared
 * tab-separated pattern with the current time, an EventLevel and a numeric id from 1 for Debug to
 * 5 for Critical, and passes it to WriteToLogFileAsync. Only the string-based Error catches
 * exceptions from that call, and Error(Exception) goes through it.
 */
using System;
using System.Diagnostics.Tracing;
using System.Text;
using JuryApp.Core.Interfaces;
using Xamarin.Forms;

namespace JuryApp.Core.Helpers
{
    /// <summary>
    /// Logger.
    /// </summary>
    public static class Logger
    {
        
        static string _debugLogFilename = "JA_LogDebug";
        static string _infoLogFilename = "JA_LogInformational";
        static string _warningLogFilename = "JA_LogWarning";
        static string _errorLogFilename = "JA_LogError";
        static string _criticalLogFilename = "JA_LogCritical";

        /// <summary>
        /// The fields are the local time with four fractional-second digits, the EventLevel name,
        /// the id, and the message in single quotes, separated by tabs; the backslashes keep the
        /// time colons literal.
        /// </summary>
        static string _format = "{0:yyyy-MM-dd HH\\:mm\\:ss\\:ffff}\tType: {1}\tId: {2}\tMessage: '{3}'";

        public static void Debug(string message, params object[] args)
        {
            string messageText = message;
            // A call with no extra arguments passes an empty array, not null, so the message is
            // only run through string.Format when arguments are given.
            if (args != null && args.Length > 0)
            {
                messageText = string.Format(message, args);
            }
            var formattedDebugMessage = string.Format(_format, DateTime.Now, EventLevel.Verbose, 1, messageText);
            DependencyService.Get<IFileManager>().WriteToLogFileAsync(_debugLogFilename, formattedDebugMessage);
        }

        public static void Info(params object[] ps)
        {
            StringBuilder sb = new StringBuilder();
            foreach (var p in ps)
            {
                // Each argument is followed by one space, so Info("a", 5) logs "a 5 " with a
                // trailing space, and a null argument adds only the space.
                sb.AppendFormat("{0} ", p);
            }
            var formattedInfoMessage = string.Format(_format, DateTime.Now, EventLevel.Informational, 2, sb.ToString());
            DependencyService.Get<IFileManager>().WriteToLogFileAsync(_infoLogFilename, formattedInfoMessage);
        }

        public static void Warn(string message)
        {
            var formattedWarningMessage = string.Format(_format, DateTime.Now, EventLevel.Warning, 3, message);
            DependencyService.Get<IFileManager>().WriteToLogFileAsync(_warningLogFilename, formattedWarningMessage);
        }

        public static void Error(string message, params object[] args)
        {
            string messageText = message;
            if (args != null && args.Length > 0)
            {
                messageText = string.Format(message, args);
            }
            var formattedErrorMessage = string.Format(_format, DateTime.Now, EventLevel.Error, 4, messageText);

            // Formatting above stays outside the try, but any exception thrown while resolving or
            // calling the file service is discarded and does not reach the caller.
            try
            {
                DependencyService.Get<IFileManager>().WriteToLogFileAsync(_errorLogFilename, formattedErrorMessage);
            }
            catch (Exception)
            {               
            }

        }

        public static void Error(Exception ex)
        {
            if (ex != null)
            {
                // Passing null as the args array skips string.Format, so braces in the exception
                // text are written as they are instead of causing a format error.
                Error(ex.ToString(), null);
            }
        }

        public static void Critical(string message, params object[] args)
        {
            string messageText = message;
            if (args != null && args.Length > 0)
            {
                messageText = string.Format(message, args);
            }
            var formattedErrorMessage = string.Format(_format, DateTime.Now, EventLevel.Critical, 5, messageText);
            DependencyService.Get<IFileManager>().WriteToLogFileAsync(_criticalLogFilename, formattedErrorMessage);
        }
    }
}
