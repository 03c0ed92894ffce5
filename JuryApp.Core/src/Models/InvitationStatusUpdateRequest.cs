/*
 * Request body that sets the status of one invitation, sending its id as "invitation_id" and the
 * new status as an int.
 */
using JuryApp.Core.Common;
using Newtonsoft.Json;

namespace JuryApp.Core.Models
{
    public class InvitationStatusUpdateRequest : BaseRequest
    {
        /// <summary>
        ///  id of table InvitationResponses
        /// </summary>
        /// <value>The identifier.</value>
        [JsonProperty("invitation_id")]
        public int Id { get; set; }

        [JsonProperty("status")]
        public int InvitationStatus { get; set; }
    }
}
