using SQLite;

namespace JuryApp.Core.Models
{
	/// <summary>
	/// A SQLite row joining a juror to a case, with that juror's vote.
	/// </summary>
	public class CaseJuror:BaseModel
    {
        #region PublicPropertie
        /// <summary>
        /// Gets or sets the case juror identifier.
        /// </summary>
        /// <value>The case juror identifier.</value>
        [PrimaryKey, AutoIncrement]
        public int CaseJurorID { get; set; }
        /// <summary>
        /// Gets or sets the user identifier.
        /// </summary>
        /// <value>The user identifier.</value>
        public int UserID { get; set; }

        /// <summary>
        /// Gets or sets the juror identifier.
        /// </summary>
        /// <value>The juror identifier.</value>
        public int JurorID { get; set; }

        /// <summary>
        /// Gets or sets the juror mobile.
        /// </summary>
        /// <value>The juror mobile.</value>
        public string JurorMobile { get; set; }
        /// <summary>
        /// Gets or sets the name of the juror.
        /// </summary>
        /// <value>The name of the juror.</value>
        public string JurorName { get; set; }
        /// <summary>
        /// Gets or sets the status.
        /// </summary>
        /// <value>The status.</value>
        public int Status { get; set; }
        /// <summary>
        /// Gets or sets the vote for.
        /// </summary>
        /// <value>The vote for.</value>
        public int VoteFor { get; set; }

        /// <summary>
        /// Gets or sets the vote for remarks.
        /// </summary>
        /// <value>The vote for remarks.</value>
        public string VoteForRemarks { get; set; }
        #endregion PublicPropertie
    }
}
