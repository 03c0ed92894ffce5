namespace JuryApp.Core.Common
{
    /// <summary>
    /// Invitation status filters.
    /// </summary>
    public enum InvitationStatusFilters
    {
        /// <summary>
        /// The open.
        /// </summary>
        Open,

        /// <summary>
        /// The accepted.
        /// </summary>
        Accepted,

        /// <summary>
        /// The declined.
        /// </summary>
        Declined,

        /// <summary>
        /// The all.
        /// </summary>
        All = 4
    }
}
