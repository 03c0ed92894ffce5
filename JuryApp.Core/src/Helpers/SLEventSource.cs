/*
 * Publishes a message string as events 1 to 5, Verbose through Critical, matching the ids and
 * levels that Logger writes into its files; Log holds a shared instance.
 */
using System.Diagnostics.Tracing;

namespace JuryApp.Core.Helpers
{
    public sealed class SLEventSource : EventSource
    {
        public static SLEventSource Log = new SLEventSource();

        [Event(1, Level = EventLevel.Verbose)]
        public void Debug(string message)
        {
            // Each WriteEvent id must equal the id in the Event attribute on its method, or
            // EventSource reports a mismatch.
            WriteEvent(1, message);
        }

        [Event(2, Level = EventLevel.Informational)]
        public void Info(string message)
        {
            WriteEvent(2, message);
        }

        [Event(3, Level = EventLevel.Warning)]
        public void Warn(string message)
        {
            WriteEvent(3, message);
        }

        [Event(4, Level = EventLevel.Error)]
        public void Error(string message)
        {
            WriteEvent(4, message);
        }


        [Event(5, Level = EventLevel.Critical)]
        public void Critical(string message)
        {
            WriteEvent(5, message);
        }
    }
}
