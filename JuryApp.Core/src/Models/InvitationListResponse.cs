/*
 * Invitation replies. InvitationListResponse carries a page of Invitations together with the
 * overall "Total", while InvitationItemResponse carries a single Invitations object in "Data".
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace JuryApp.Core.Models
{
    public class InvitationListResponse : BaseResponse
    {
        [JsonProperty("Data")]
        public List<Invitations> Data { get; set; }

        [JsonProperty("Total")]
        public int Total { get; set; }
    }

    public class InvitationItemResponse : BaseResponse
    {
        [JsonProperty("Data")]
        public Invitations Data { get; set; }
    }
}
