/*
 * Invitation record read from JSON, with derived properties that turn its integer status and name
 * parts into display text, flags and a colour. The status is compared with JurorStatusEnum values,
 * and the accepted or declined date strings are parsed only when the message is read. The same
 * file holds the paged juror-list request, the juror search request and the list response, whose
 * Total and sync_time come back with each page of Juror records.
 */
using System;
using System.Collections.Generic;
using JuryApp.Core.Helpers;
using Newtonsoft.Json;
using JuryApp.Core.ResourceFiles;
using JuryApp.Core.Common;
using Xamarin.Forms;

namespace JuryApp.Core.Models
{
    public class Invitations : BaseModel
    {

        #region PublicPropertie

        [JsonProperty("id")]
        public int InvitationId { get; set; }
        [JsonProperty("caseid")]
        public int CaseId { get; set; }
        [JsonProperty("case_number")]
        public string CaseNumber { get; set; }
        [JsonProperty("user_type")]
        public int UserRole { get; set; }

        /// <summary>
        /// Raw status integer; IsAccepted, IsDeclined and IsInvitationOpen each test it against one
        /// JurorStatusEnum value.
        /// </summary>
        [JsonProperty("status")]
        public int InvitationStatus { get; set; }

        [JsonProperty("accepted_on")]
        public string AcceptedOn { get; set; }

        [JsonProperty("declined_on")]
        public string DeclinedOn { get; set; }

        [JsonProperty("invited_by_id")]
        public int InvitedByUserId { get; set; }

        [JsonProperty("invitedby_first_name")]
        public string InvitedByFirstName { get; set; }

        [JsonProperty("invitedby_last_name")]
        public string InvitedByLastName { get; set; }

        [JsonProperty("invitedby_phone")]
        public string InvitedByPhone { get; set; }

        [JsonProperty("invitedby_email")]
        public string InvitedByEmail { get; set; }

        [JsonProperty("invited_by")]
        public string InvitedBy { get; set; }

        [JsonProperty("description")]
        public string InvitationMsg { get; set; }

        [JsonProperty("invited_userid")]
        public string Invitee_User_Id { get; set; }

        [JsonProperty("invited_first_name")]
        public string InviteeFirstName { get; set; }

        [JsonProperty("invited_last_name")]
        public string InviteeLastName { get; set; }

        /// <summary>
        /// string.Format turns a null part into empty text, so a missing last name leaves a
        /// trailing space rather than failing.
        /// </summary>
        public string InvitorName { get => string.Format("{0} {1}", this.InvitedByFirstName, this.InvitedByLastName); }

        public string InviteeName { get => string.Format("{0} {1}", this.InviteeFirstName, this.InviteeLastName); }

        [JsonProperty("added_on")]
        public DateTime ReceivedDate { get; set; }

        /// <summary>
        /// Picks the accepted date, then the declined date, formatting it as MM/dd/yyyy after
        /// JuryAppUtils.ConvertStringToDateTime parses the stored string; any other status gives an
        /// empty string.
        /// </summary>
        public string AcceptedOrDeclinedMessage
        {
            get
            {
                if (this.IsAccepted)
                {
                    return string.Format("{0} {1}", "Accepted on ", JuryAppUtils.ConvertStringToDateTime(this.AcceptedOn).ToString("MM/dd/yyyy"));
                }
                else if (this.IsDeclined)
                {
                    return string.Format("{0} {1}", "Declined on ", JuryAppUtils.ConvertStringToDateTime(this.DeclinedOn).ToString("MM/dd/yyyy"));
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        public bool IsAccepted
        {
            get
            {
                return this.InvitationStatus == (int)JurorStatusEnum.Accepted;
            }
        }

        public bool IsDeclined
        {

            get
            {
                return this.InvitationStatus == (int)JurorStatusEnum.Declined;
            }
        }

        public bool IsInvitationOpen
        {
            get { return this.InvitationStatus == (int)JurorStatusEnum.Invitation ? true : false; }
        }

        /// <summary>
        /// True for either final status, so an open invitation gives false.
        /// </summary>
        public bool IsInvitationAcceptedOrDeclined
        {
            get { return this.IsAccepted || this.IsDeclined ? true : false; }
        }

        public Color AcceptedOrDeclinedMsgColor
        {
            get
            {
                // Any status but Accepted, including an open invitation, gets RedColorText; both
                // keys are read from Application.Current.Resources on each get and must be defined
                // there.
                if (!this.IsAccepted)
                    return (Color)Application.Current.Resources["RedColorText"];
                else
                    return (Color)Application.Current.Resources["GreenBorderColor"];
            }

        }
        /// <summary>
        /// Plain flag with no change notification.
        /// </summary>
        public bool IsBusy { get; set; }
        #endregion PublicPropertie
    }

    /// <summary>
    /// Paged query: paged and limit select the page, private and public are sent as integers, and
    /// sync_time passes back a string the response returned.
    /// </summary>
    public class JurorListRequest : BaseRequest
    {
        #region PublicPropertie
        [JsonProperty("paged")]
        public int PageNumber { get; set; }

        [JsonProperty("limit")]
        public int Limit { get; set; }

        [JsonProperty("private")]
        public int IsPrivateCase { get; set; }

        [JsonProperty("public")]
        public int IsPublicCase { get; set; }

        [JsonProperty("sync_time")]
        public string SyncTime { get; set; }
        #endregion PublicPropertie
    }

    /// <summary>
    /// Search query sending free text under "param" with the same integer private and public flags.
    /// </summary>
    public class JurorSearchRequest : BaseRequest
    {
        [JsonProperty("param")]
        public string SearchText { get; set; }

        [JsonProperty("private")]
        public int IsPrivateCase { get; set; }

        [JsonProperty("public")]
        public int IsPublicCase { get; set; }
    }
    /// <summary>
    /// One page of jurors plus the Total count and a sync_time string for the next request.
    /// </summary>
    public class JurorListResponse : BaseResponse
    {
        #region PublicPropertie
        [JsonProperty("Data")]
        public List<Juror> Data { get; set; }

        [JsonProperty("Total")]
        public int Total { get; set; }

        [JsonProperty("sync_time")]
        public string SyncTime { get; set; }
        #endregion PublicPropertie
    }
}
