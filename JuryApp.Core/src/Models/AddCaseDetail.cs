/*
 * Carries case details, juror and defendant invitations, plans and plan status, each property
 * bound to a snake_case JSON key through Newtonsoft.Json attributes.
 */
using System.Collections.Generic;

using Newtonsoft.Json;
namespace JuryApp.Core.Models
{
	public class AddCaseDetail
    {
		[JsonProperty ("case_details")]
		public CaseDetails CaseDetails { get; set; }

		[JsonProperty ("juror_invitation")]
		public List<Invitation> JurorInvitation { get; set; }

		[JsonProperty("defendant_invitation")]
		public Invitation DefendantInvitation { get; set; }

        [JsonProperty("plans")]
        public List<Payment> PaymentModes { get; set; }
        
        /// <summary>
        /// The JSON key user_plan_status fills this flag.
        /// </summary>
        [JsonProperty("user_plan_status")]
        public bool PaymentDone { get; set; }
    }
}
