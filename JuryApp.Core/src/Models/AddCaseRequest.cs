/*
 * Carries case details and invitations under the same JSON keys AddCaseDetail uses, plus the
 * members inherited from BaseRequest.
 */
using System.Collections.Generic;

using Newtonsoft.Json;
namespace JuryApp.Core.Models
{
	public class AddCaseRequest:BaseRequest
    {
		[JsonProperty ("case_details")]
        public CaseDetails CaseDetails { get; set; }

		[JsonProperty ("juror_invitation")]
		public List<Invitation> JurorInvitation { get; set; }

		[JsonProperty("defendant_invitation")]
		public Invitation DefendantInvitation { get; set; }
    }
}
