namespace JuryApp.Core.Common
{
    /// <summary>
    /// Case filters.
    /// </summary>
    public enum CaseFilters
    {
        /// <summary>
        /// The all.
        /// </summary>
        All,

        /// <summary>
        /// The ongoing.
        /// </summary>
        Ongoing,

        /// <summary>
        /// The past.
        /// </summary>
        Past,

        /// <summary>
        /// The plaintiff.
        /// </summary>
        Plaintiff,

        /// <summary>
        /// The defendant.
        /// </summary>
        Defendant,

        /// <summary>
        /// The juror.
        /// </summary>
        Juror
    }
}
