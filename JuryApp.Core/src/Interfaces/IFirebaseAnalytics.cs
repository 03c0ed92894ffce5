using System.Collections.Generic;

namespace JuryApp.Core.Interfaces
{
    /// <summary>
    /// Analytics events come in three shapes: no parameters, one name/value pair, or a dictionary
    /// of string pairs.
    /// </summary>
    public interface IFirebaseAnalytics
    {
        /// <summary>
        /// Sends the event.
        /// </summary>
        /// <param name="eventId">Event identifier.</param>
        void SendEvent(string eventId);

        /// <summary>
        /// Sends the event.
        /// </summary>
        /// <param name="eventId">Event identifier.</param>
        /// <param name="paramName">Parameter name.</param>
        /// <param name="value">Value.</param>
        void SendEvent(string eventId, string paramName, string value);

        /// <summary>
        /// Sends the event.
        /// </summary>
        /// <param name="eventId">Event identifier.</param>
        /// <param name="parameters">Parameters.</param>
        void SendEvent(string eventId, IDictionary<string, string> parameters);
    }
}
