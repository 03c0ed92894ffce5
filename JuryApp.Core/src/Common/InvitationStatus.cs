namespace JuryApp.Core.Common
{
    /// <summary>
    /// Invitation status.
    /// </summary>
    public enum InvitationStatus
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
        /// The rejected.
        /// </summary>
        Rejected
    }
}
