/*
 * Wraps each remote operation of the jury app in an async method that builds a request model,
 * sends it through the inherited post or multipart helpers to a relative endpoint path, and reads
 * the JSON reply into a typed response with Newtonsoft.Json. Except for the image download, a
 * thrown exception is passed to GetResponseFromExeception, so the caller gets a response with
 * Error set to 1 and the exception text instead of an exception. Case list and case detail replies
 * are read into a raw shape and then reshaped by GetCaseResponseFromRawData. Before those list
 * calls, UpdateCaseFilterParameters turns a filter value into request fields. Static Settings
 * values supply the push token at login and decide whether the all-cases list uses the guest path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using JuryApp.Core.Common;
using JuryApp.Core.Helpers;
using JuryApp.Core.Interfaces;
using JuryApp.Core.Models;

namespace JuryApp.Core.Services
{
    /// <summary>
    /// Exposes the IJuryAppService operations on top of JuryAppServiceManager, whose helpers
    /// perform the HTTP exchange and hand back the reply as text that is fed to JsonConvert.
    /// </summary>
    public class JuryAppService : JuryAppServiceManager, IJuryAppService
    {
        public async Task<LoginResponse> Login(string email, string password)
        {
            // This pre-built response is only kept if the try block throws; on success it is
            // replaced wholesale by the deserialized object.
            LoginResponse serviceResponse = new LoginResponse ();

            try {
                // Besides the credentials, the request carries the stored FCM token from Settings
                // and the device type and id from JuryAppUtils, so each login sends this device's
                // identity along with the email and password.
                LoginRequest loginRequest = new LoginRequest (email, password, Settings.FCMToken, JuryAppUtils.DeviceType, JuryAppUtils.DeviceId);
                            
                // Login, Register and ForgotPassword use the non-Auth post helper; every other
                // request below, apart from the image download, goes through
                // GetAuthPostAsyncResponse or the multipart helper.
                var responseMessage = await GetPostAsyncResponse ("login", loginRequest);
                serviceResponse = JsonConvert.DeserializeObject<LoginResponse> (responseMessage);
            } catch (Exception ex) {
                serviceResponse = GetResponseFromExeception (serviceResponse, ex);
            }

            return serviceResponse;
        }

        public async Task<RegisterResponse> Register(User user)
        {
            RegisterResponse serviceResponse = new RegisterResponse ();

            try {
                // The whole User object is handed to RegisterRequest; which of its fields reach
                // the signup path is decided by that request type, not here.
                RegisterRequest registerRequest = new RegisterRequest(user);
                var responseMessage = await GetPostAsyncResponse ("signup", registerRequest);
                serviceResponse = JsonConvert.DeserializeObject<RegisterResponse> (responseMessage);
            } catch (Exception ex) {
                serviceResponse = GetResponseFromExeception (serviceResponse, ex);
            }

            return serviceResponse;
        }

        public async Task<ProfilePicUpdateResponse> UpdateProfilePic(byte[] image, string fileName)
        {
            // Starts as null rather than a default instance: if the upload helper returns null,
            // the method returns null instead of an error response, so callers must check for null
            // as well as Error.
            ProfilePicUpdateResponse profilePicResponse = null;

            try {

                // The image bytes and file name go to the multipart helper together with two true
                // flags, which are passed through unchanged.
                string responseMessage = await GetAuthMultipartUpload (image, fileName, "user/image/upload", true, true);

                if (responseMessage != null) {
                    profilePicResponse = JsonConvert.DeserializeObject<ProfilePicUpdateResponse> (responseMessage);
                }

                return profilePicResponse;


            } catch (Exception ex) {
                // A fresh response object is created only on an exception, so the failure case
                // yields a non-null result with Error 1 and the exception message.
                profilePicResponse = GetResponseFromExeception (new ProfilePicUpdateResponse (), ex);
            }

            return profilePicResponse;
        }

        public async Task<ProfileUpdateResponse> UpdateProfileDetails(User userData)
        {
            // Same null contract as UpdateProfilePic: a null reply string yields a null result,
            // and only a thrown exception yields an error response.
            ProfileUpdateResponse profileUpdateResponse = null;

            try {
                string responseMessage = await GetAuthPostAsyncResponse ("user/updateuser", new ProfileUpdateRequest (userData));

                if (responseMessage != null) {
                    profileUpdateResponse = JsonConvert.DeserializeObject<ProfileUpdateResponse> (responseMessage);
                }

                return profileUpdateResponse;


            } catch (Exception ex) {
                profileUpdateResponse = GetResponseFromExeception (new ProfileUpdateResponse (), ex);
            }

            return profileUpdateResponse;
        }

        public async Task<ForgotPasswordResponse> ForgotPassword(string email)
        {
            ForgotPasswordResponse serviceResponse = new ForgotPasswordResponse ();

            try {
                // Only the email is sent; the reply is read as ForgotPasswordResponse with no
                // further checks.
                ForgotPasswordRequest forgotRequest = new ForgotPasswordRequest (email);

                var responseMessage = await GetPostAsyncResponse ("forgot/password", forgotRequest);
                serviceResponse = JsonConvert.DeserializeObject<ForgotPasswordResponse> (responseMessage);
            } catch (Exception ex) {
                serviceResponse = GetResponseFromExeception (serviceResponse, ex);
            }

            return serviceResponse;
        }

        public async Task<JurorListResponse> GetJurorList(int pageNumber, int isPrivateCase, int isPublicCase)
        {
            JurorListResponse serviceResponse = new JurorListResponse ();

            try {
                // Page size is fixed at 20, as in the other paged lists here; pageNumber and the
                // two case-type flags are passed through unchanged as integers.
                var request = new JurorListRequest () { PageNumber = pageNumber, Limit = 20, IsPrivateCase = isPrivateCase, IsPublicCase = isPublicCase };

                var responseMessage = await GetAuthPostAsyncResponse ("jurors/list", request);
                serviceResponse = JsonConvert.DeserializeObject<JurorListResponse> (responseMessage);
            } catch (Exception ex) {
                serviceResponse = GetResponseFromExeception (serviceResponse, ex);
            }

            return serviceResponse;
        }

        public async Task<JurorListResponse> SearchJurorList(string searchText, int isPrivateCase, int isPublicCase)
        {
            JurorListResponse serviceResponse = new JurorListResponse ();

            try {
                // Unlike GetJurorList, the search request has no page number or limit, yet the
                // reply is parsed into the same JurorListResponse type.
                var request = new JurorSearchRequest () { SearchText = searchText, IsPrivateCase = isPrivateCase, IsPublicCase = isPublicCase };

                var responseMessage = await GetAuthPostAsyncResponse ("jurors/search", request);
                serviceResponse = JsonConvert.DeserializeObject<JurorListResponse> (responseMessage);
            } catch (Exception ex) {
                serviceResponse = GetResponseFromExeception (serviceResponse, ex);
            }

            return serviceResponse;
        }

        public async Task<JurorListResponse> GetRandomJurorList(int plaintiffId, int defendantId, int isPrivateCase, int isPublicCase)
        {
            JurorListResponse serviceResponse = new JurorListResponse ();

            try {
                // The plaintiff and defendant ids travel with the two case-type flags; this method
                // only forwards them and parses the returned juror list.
                JurorRandomSelectRequest jurorRandomRequest = new JurorRandomSelectRequest () { 
                    PlaintiffId = plaintiffId, DefendantId = defendantId, PrivateCase = isPrivateCase, PublicCase = isPublicCase };

                var responseMessage = await GetAuthPostAsyncResponse ("juror/list/random", jurorRandomRequest);
                serviceResponse = JsonConvert.DeserializeObject<JurorListResponse> (responseMessage);
            } catch (Exception ex) {
                serviceResponse = GetResponseFromExeception (serviceResponse, ex);
            }

            return serviceResponse;
        }

        public async Task<ChangePasswordResponse> ChangePassword(string currentPassword, string newPassword, string confirmPassword)
        {
            ChangePasswordResponse serviceResponse = new ChangePasswordResponse ();

            try {
                // All three password strings are forwarded as given; this method compares none of
                // them.
                ChangePasswordRequest request = new ChangePasswordRequest (currentPassword, newPassword, confirmPassword);

                var responseMessage = await GetAuthPostAsyncResponse ("user/changepassword", request);
                serviceResponse = JsonConvert.DeserializeObject<ChangePasswordResponse> (responseMessage);
            } catch (Exception ex) {
                serviceResponse = GetResponseFromExeception (serviceResponse, ex);
            }

            return serviceResponse;
        }

        public async Task<SettingNotificationResponse> SettingNotification(int notificationEnable)
        {
            SettingNotificationResponse serviceResponse = new SettingNotificationResponse ();

            try {
                // notificationEnable is an int and is passed into the request unchanged.
                SettingNotificationRequest request = new SettingNotificationRequest (notificationEnable);

                var responseMessage = await GetAuthPostAsyncResponse ("user/notify/update", request);
                serviceResponse = JsonConvert.DeserializeObject<SettingNotificationResponse> (responseMessage);
            } catch (Exception ex) {
                serviceResponse = GetResponseFromExeception (serviceResponse, ex);
            }

            return serviceResponse;
        }

        public async Task<DefendantListResponse> GetDefendantList(int pageNumber)
        {
            DefendantListResponse serviceResponse = new DefendantListResponse ();

            try {
                // Same fixed page size of 20 as the juror and notification lists.
                var request = new DefendantListRequest () { PageNumber = pageNumber, Limit = 20 };

                var responseMessage = await GetAuthPostAsyncResponse ("defendants/list", request);
                serviceResponse = JsonConvert.DeserializeObject<DefendantListResponse> (responseMessage);
            } catch (Exception ex) {
                serviceResponse = GetResponseFromExeception (serviceResponse, ex);
            }

            return serviceResponse;
        }

        public async Task<AddCaseResponse> AddCase(CaseDetails caseDetails, List<Invitation> jurorInvitation, Invitation defendantInvitation)
        {
            AddCaseResponse serviceResponse = new AddCaseResponse ();

            try {
                // The case details, the juror invitation list and the defendant invitation are
                // bundled into one request, so a new case and its invitations go out in a single
                // call.
                var request = new AddCaseRequest () { CaseDetails = caseDetails, JurorInvitation = jurorInvitation, DefendantInvitation = defendantInvitation };

                var responseMessage = await GetAuthPostAsyncResponse ("case/add", request);
                serviceResponse = JsonConvert.DeserializeObject<AddCaseResponse> (responseMessage);
            } catch (Exception ex) {
                serviceResponse = GetResponseFromExeception (serviceResponse, ex);
            }

            return serviceResponse;
        }

        public async Task<BaseResponse> EditCase(CaseDetails caseDetails, List<Invitation> jurorInvitation, Invitation defendantInvitation, UserRoles userRole, List<int> deleteDocsId)
        {
            BaseResponse serviceResponse = new BaseResponse ();

            try {
                // caseDetails.Id is nullable; reading .Value on a case without an id throws
                // InvalidOperationException, which the catch below turns into an error response
                // before any request is sent. The UserRoles value is sent as its integer, and
                // deleteDocsId fills DeletedDocs.
                var request = new EditCaseRequest () { 
                    CaseId = caseDetails.Id.Value,
                    CaseDetails = caseDetails, 
                    JurorInvitation = jurorInvitation, 
                    DefendantInvitation = defendantInvitation,
                    DeletedDocs = deleteDocsId,
                    UserType = (int)userRole
                };

                var responseMessage = await GetAuthPostAsyncResponse ("case/update", request);
                // The reply is read as a plain BaseResponse, so only its Error and Message style
                // fields are kept.
                serviceResponse = JsonConvert.DeserializeObject<BaseResponse> (responseMessage);
            } catch (Exception ex) {
                serviceResponse = GetResponseFromExeception (serviceResponse, ex);
            }

            return serviceResponse;
        }

        public async Task<NotificationListResponse> GetNotificationList(int pageNumber)
        {
            NotificationListResponse serviceResponse = new NotificationListResponse ();

            try {
                // Paged like the other lists: page size 20, pageNumber passed through.
                var request = new NotificationListRequest () { PageNumber = pageNumber, Limit = 20 };

                var responseMessage = await GetAuthPostAsyncResponse ("user/notifications", request);
                serviceResponse = JsonConvert.DeserializeObject<NotificationListResponse> (responseMessage);
            } catch (Exception ex) {
                serviceResponse = GetResponseFromExeception (serviceResponse, ex);
            }

            return serviceResponse;
        }

        public async Task<CaseListResponse> GetAllCaseList(CaseFilters caseFilters, string searchText, int pageNumber)
        {
            CaseListResponse serviceResponse = new CaseListResponse ();

            try {
                var request = new CaseListRequest {
                    PageNumber = pageNumber,
                    Limit = 20,
                    SearchText = searchText
                };
                // Filter fields are applied after the base request is built, so the switch in
                // UpdateCaseFilterParameters decides CaseStatus and UserRole from the chosen
                // filter.
                UpdateCaseFilterParameters (caseFilters, request);

                string caseUrl;

                // Logged-out users get the guest path; logged-in users get case/list with UserRole
                // forced to "4". That assignment runs after the filter step, so it replaces any
                // role the filter chose: CaseFilters.Juror first sets "3", then this branch makes
                // it "4". CaseStatus from Ongoing or Past is kept.
                if (Settings.IsLoggedIn == false) {
                    caseUrl = "guest/case/list";
                } else {
                    caseUrl = "case/list";
                    request.UserRole = "4";
                }

                // The Auth helper is called on the guest path as well.
                var responseMessage = await GetAuthPostAsyncResponse (caseUrl, request);

                // The reply is read as CaseListRawResponse and then reshaped into Case objects,
                // the same path GetMyCaseList and GetCaseDetail use.
                var rawListData = JsonConvert.DeserializeObject<CaseListRawResponse> (responseMessage);

                serviceResponse = GetCaseResponseFromRawData (rawListData);
            } catch (Exception ex) {
                serviceResponse = GetResponseFromExeception (serviceResponse, ex);
            }

            return serviceResponse;
        }

        public async Task<CaseListResponse> GetMyCaseList(CaseFilters caseFilters, string searchText, int pageNumber)
        { 
            CaseListResponse serviceResponse = new CaseListResponse ();

            try {
                var request = new CaseListRequest {
                    PageNumber = pageNumber,
                    Limit = 20,
                    SearchText = searchText
                };

                // Unlike GetAllCaseList there is no guest branch and no UserRole override, so the
                // role chosen by the filter, for example "1" for Plaintiff, is what gets sent.
                UpdateCaseFilterParameters (caseFilters, request);

                var responseMessage = await GetAuthPostAsyncResponse ("case/list", request);

                var rawListData = JsonConvert.DeserializeObject<CaseListRawResponse> (responseMessage);

                serviceResponse = GetCaseResponseFromRawData (rawListData);
            } catch (Exception ex) {
                serviceResponse = GetResponseFromExeception (serviceResponse, ex);
            }

            return serviceResponse;
        }

        public async Task<CaseDocumentListResponse> GetCaseDcoumentList(int caseId)
        {
            CaseDocumentListResponse serviceResponse = new CaseDocumentListResponse ();

            try {
                // Only the case id is sent; the documents come back already typed as
                // CaseDocumentListResponse.
                var request = new CaseDocumentListRequest () { CaseId = caseId };

                var responseMessage = await GetAuthPostAsyncResponse ("case/documents/get", request);
                serviceResponse = JsonConvert.DeserializeObject<CaseDocumentListResponse> (responseMessage);
            } catch (Exception ex) {
                serviceResponse = GetResponseFromExeception (serviceResponse, ex);
            }

            return serviceResponse;
        }

        public async Task<DocumentUploadResponse> UploadCaseDocuments(int caseId, List<Document> documents)
        {
            DocumentUploadResponse documentUploadResponse = null;

            try {

                // The generic upload request names its id field through IdTypeRequestKey and its
                // PurposeType, so the same multipart helper can carry case documents; both string
                // values are passed exactly as written.
                var request = new DocumentUploadRequest () { Id = caseId, IdTypeRequestKey = "caseid", PurposeType = "case_docs", DocumentList = documents };
                string responseMessage = await GetAuthMultipartUpload ("case/documents/upload", request, true, true);

                // Same null contract as UpdateProfilePic: a null reply gives a null result rather
                // than an error response.
                if (responseMessage != null) {
                    documentUploadResponse = JsonConvert.DeserializeObject<DocumentUploadResponse> (responseMessage);
                }

                return documentUploadResponse;


            } catch (Exception ex) {
                documentUploadResponse = GetResponseFromExeception (new DocumentUploadResponse (), ex);
            }

            return documentUploadResponse;
        }

        public async Task<ReportAbuseResponse> ReportAbuseCase(int caseId, bool reportAbuse)
        {
            ReportAbuseResponse serviceResponse = new ReportAbuseResponse ();

            try {
                // reportAbuse is a bool sent as is, so the same call carries either true or false.
                var request = new ReportAbuseRequest () { CaseId = caseId, ReportAbuse = reportAbuse };

                var responseMessage = await GetAuthPostAsyncResponse ("case/abuse", request);
                serviceResponse = JsonConvert.DeserializeObject<ReportAbuseResponse> (responseMessage);
            } catch (Exception ex) {
                serviceResponse = GetResponseFromExeception (serviceResponse, ex);
            }

            return serviceResponse;
        }

        public async Task<DefendantListResponse> SearchDefendantList(string searchText)
        {
            DefendantListResponse serviceResponse = new DefendantListResponse ();

            try {
                // Unlike GetDefendantList, the search request carries no page number or limit.
                var request = new DefendantSearchRequest () { SearchText = searchText };

                var responseMessage = await GetAuthPostAsyncResponse ("defendants/search", request);
                serviceResponse = JsonConvert.DeserializeObject<DefendantListResponse> (responseMessage);
            } catch (Exception ex) {
                serviceResponse = GetResponseFromExeception (serviceResponse, ex);
            }

            return serviceResponse;
        }

        public async Task<InvitationListResponse> GetInvitationList(InvitationStatusFilters filter, bool isReceivedInvitations, int pageNumber)
        {
            InvitationListResponse serviceResponse = new InvitationListResponse ();

            try {
                // Status is the integer value of the filter enum; Type is the literal "recieved"
                // when isReceivedInvitations is true and "sent" otherwise, and that exact spelling
                // is what goes into the request.
                var request = new InvitationRequest () { 
                    Status = (int)filter, 
                    Limit = 20,
                    PageNumber = pageNumber, 
                    Type = isReceivedInvitations ? "recieved" : "sent"
                };

                var responseMessage = await GetAuthPostAsyncResponse ("user/invitations", request);
                serviceResponse = JsonConvert.DeserializeObject<InvitationListResponse> (responseMessage);
            } catch (Exception ex) {
                serviceResponse = GetResponseFromExeception (serviceResponse, ex);
            }

            return serviceResponse;
        }

        public async Task<InvitationItemResponse> UpdateInvitationStatus(Invitations invitation, InvitationStatus status)
        {
            InvitationItemResponse serviceResponse = new InvitationItemResponse ();

            try {
                // Only the invitation's InvitationId and the new status as an integer are sent;
                // the rest of the Invitations object is not read.
                var request = new InvitationStatusUpdateRequest () { Id = invitation.InvitationId, InvitationStatus = (int)status };

                var responseMessage = await GetAuthPostAsyncResponse ("userinvitation/updateinvitaionstatus", request);
                serviceResponse = JsonConvert.DeserializeObject<InvitationItemResponse> (responseMessage);
            } catch (Exception ex) {
                serviceResponse = GetResponseFromExeception (serviceResponse, ex);
            }

            return serviceResponse;
        }

        public async Task<FacebookVerificationResponse> VerifyFacebookAccount(string facebookId, string fbEmail)
        {
            FacebookVerificationResponse serviceResponse = new FacebookVerificationResponse ();

            try {
                // Both the Facebook id and the email go into the request, unlike
                // VerifyAppleAccount, which sends only an id.
                FacebookVerificationRequest request = new FacebookVerificationRequest () { Id = facebookId, Email = fbEmail };
                var responseMessage = await GetAuthPostAsyncResponse ("user/facebook/verify", request);
                serviceResponse = JsonConvert.DeserializeObject<FacebookVerificationResponse> (responseMessage);
            } catch (Exception ex) {
                serviceResponse = GetResponseFromExeception (serviceResponse, ex);
            }

            return serviceResponse;
        }

        public async Task<byte[]> GetImageByteArrayFromUrl(string url)
        {
            // There is no try/catch here: any exception from GetImageByteArray reaches the caller,
            // unlike the other methods, which return an error response.
            return await GetImageByteArray (url);
        }

        public async Task<ClarificationListResponse> GetCaseClarification(int caseId)
        {
            ClarificationListResponse serviceResponse = new ClarificationListResponse ();

            try {
                // Clarifications are fetched by case id alone, with no paging.
                var request = new ClarificationListRequest () { CaseId = caseId };

                var responseMessage = await GetAuthPostAsyncResponse ("caseclarifications/list", request);
                serviceResponse = JsonConvert.DeserializeObject<ClarificationListResponse> (responseMessage);
            } catch (Exception ex) {
                serviceResponse = GetResponseFromExeception (serviceResponse, ex);
            }

            return serviceResponse;
        }

        public async Task<ClarificationAddResponse> AddCaseClarification(int caseId, int userType, string clarification, int parent)
        {
            ClarificationAddResponse serviceResponse = new ClarificationAddResponse ();

            try {
                // userType is a plain int here, unlike EditCase, which takes a UserRoles value;
                // parent is passed through unchanged.
                var request = new ClarificationAddRequest () { CaseId = caseId, UserType = userType, ClarificationMsg = clarification, Parent = parent };

                var responseMessage = await GetAuthPostAsyncResponse ("caseclarifications/add", request);
                serviceResponse = JsonConvert.DeserializeObject<ClarificationAddResponse> (responseMessage);
            } catch (Exception ex) {
                serviceResponse = GetResponseFromExeception (serviceResponse, ex);
            }

            return serviceResponse;
        }

        public async Task<CaseDetailResponse> GetCaseDetail(int caseId)
        {
            // The detail path returns the same shape as the case lists, so the reply is parsed
            // with the list parser and narrowed to one case afterwards.
            CaseDetailResponse caseDetailResponse = new CaseDetailResponse();
            CaseListResponse serviceResponse = new CaseListResponse();

            try {
                var request = new CaseDetailRequest () { CaseId = caseId };

                var responseMessage = await GetAuthPostAsyncResponse ("case/detail", request);
                var rawListData = JsonConvert.DeserializeObject<CaseListRawResponse> (responseMessage);
                serviceResponse = GetCaseResponseFromRawData (rawListData);
            } catch (Exception ex) {
                serviceResponse = GetResponseFromExeception (serviceResponse, ex);
            }

            // Error and Message are copied across whether the call succeeded or failed. Data is
            // the first parsed case, or null when the parsed list is empty, which happens when the
            // reply is not a success or has no rows.
            if (serviceResponse != null)
            {
                caseDetailResponse.Error = serviceResponse.Error;
                caseDetailResponse.Message = serviceResponse.Message;
                caseDetailResponse.Data = serviceResponse.Data?.FirstOrDefault();
            }

            return caseDetailResponse;
        }

        public async Task<BaseResponse> DeleteCase(int caseId)
        {
            BaseResponse serviceResponse = new BaseResponse ();

            try {
                var request = new CaseDeleteRequest () { CaseId = caseId };
                // Only the case id is sent; the reply is read as a plain BaseResponse.
                var responseMessage = await GetAuthPostAsyncResponse ("case/delete", request);
                serviceResponse = JsonConvert.DeserializeObject<BaseResponse> (responseMessage);
            } catch (Exception ex) {
                serviceResponse = GetResponseFromExeception (serviceResponse, ex);
            }

            return serviceResponse;
        }

        public async Task<BaseResponse> ClearNotificationList()
        {
            BaseResponse serviceResponse = new BaseResponse ();

            try {
                // An empty BaseRequest is sent because this call has no parameters of its own;
                // GetBadgeCount does the same.
                var request = new BaseRequest ();

                var responseMessage = await GetAuthPostAsyncResponse ("user/notifications/clear", request);
                serviceResponse = JsonConvert.DeserializeObject<BaseResponse> (responseMessage);
            } catch (Exception ex) {
                serviceResponse = GetResponseFromExeception (serviceResponse, ex);
            }

            return serviceResponse;
        }      

        /// <summary>
        /// Mutates and returns the same instance it receives, setting Error to 1 and copying the
        /// exception message. The BaseResponse constraint lets one helper serve every response type
        /// in this class.
        /// </summary>
        private T GetResponseFromExeception<T>(T response, Exception ex) where T : BaseResponse
        {
            response.Error = 1;
            response.Message = ex.Message;
            return response;
        }

        private static void UpdateCaseFilterParameters(CaseFilters caseFilters, CaseListRequest request)
        {
            // Each case assigns both fields, so a filter sets at most one of CaseStatus or
            // UserRole and never leaves the other from an earlier value. All, and any value not
            // listed, clear both. Values are strings: Past gives CaseStatus "2" with no role.
            switch (caseFilters) {
                case CaseFilters.All:
                    request.CaseStatus = null;
                    request.UserRole = null;
                    break;

                case CaseFilters.Ongoing:
                    request.CaseStatus = "1";
                    request.UserRole = null;
                    break;

                case CaseFilters.Past:
                    request.CaseStatus = "2";
                    request.UserRole = null;
                    break;

                case CaseFilters.Plaintiff:
                    request.CaseStatus = null;
                    request.UserRole = "1"; // plaintiff = 1
                    break;

                case CaseFilters.Defendant:
                    request.CaseStatus = null;
                    request.UserRole = "2"; // defendant = 2
                    break;

                case CaseFilters.Juror:
                    request.CaseStatus = null;
                    request.UserRole = "3"; // juror = 3
                    break;

                default:
                    request.CaseStatus = null;
                    request.UserRole = null;
                    break;
            }
        }

        private CaseListResponse GetCaseResponseFromRawData(CaseListRawResponse response)
        {
            // Error, Message and Total are copied even when parsing is skipped, so a failed reply
            // still carries its error details along with an empty Data list rather than null.
            CaseListResponse serviceResponse = new CaseListResponse () {
                Error = response.Error,
                Message = response.Message,
                Total = response.Total
            };

            List<Case> cases = new List<Case> ();

            // Data Parsing.
            if (response.IsSuccess && (response.Data?.Any() ?? false)) {

                // Cases are built only when IsSuccess is true and Data has at least one row;
                // otherwise cases stays empty. One Case is made per raw row, in the same order.
                foreach (var rawResponse in response.Data) {

                    // Names are joined with string.Format, so first name "A" and last name "B"
                    // give "A B", and a null part becomes empty, leaving a stray space. IsAbusive
                    // falls back to false when null, DocumentList to an empty collection, and
                    // IsJurorAccepted is true whenever AcceptedJurorList has any entry.
                    var caseDetail = new Case {
                        CaseID = rawResponse.Id,
                        CaseName = rawResponse.CaseNumber,
                        CaseDetails = rawResponse.CaseDescription,
                        IsPrivateCase = rawResponse.IsPrivate,
                        Rebuttal = rawResponse.RebuttalText,

                        PlaintiffID = rawResponse.PlaintiffUserId,
                        IsOngoing = rawResponse.IsOnGoing,
                        PlaintiffName = string.Format ("{0} {1}", rawResponse.PlaintiffFirstName, rawResponse.PlaintiffLastName),
                        PlaintiffEmail = rawResponse.PlaintiffEmail,
                        PlaintiffPhone = rawResponse.PlaintiffPhone,

                        DefendantName = string.Format ("{0} {1}", rawResponse.DefendantFirstName, rawResponse.DefendantLastName),
                        DefendantEmail = rawResponse.DefendantEmail,
                        DefendantID = rawResponse.DefendantUserId,
                        DefendantMobile = rawResponse.DefendantPhone,

                        TimeFrame = JuryAppUtils.ConvertStringToDateTime (rawResponse.TimeFrameForVote),

                        IsAbusive = rawResponse.IsAbusive.GetValueOrDefault (),

                        CaseDocuments = new System.Collections.ObjectModel.ObservableCollection<Document> (rawResponse.DocumentList ?? new List<Document> ()),

                        IsJurorAccepted = rawResponse.AcceptedJurorList.Count == 0 ? false : true,


                    };

                    // Keeps only participants whose UserRole equals UserRoles.Juror, so other
                    // roles in the same list are dropped. If JurorList is null, the ?. chain
                    // yields null and ?? supplies an empty list, so the case never gets a null
                    // juror list. Missing case-type flags default to false.
                    var jurorList = rawResponse.JurorList?.Where (j => j.UserRole == (int)UserRoles.Juror).Select (s => new Juror () {
                        JurorId = s.ParticipantId,
                        Email = s.Email,
                        Phone = s.Phone,
                        JurorUserName = s.UserName,
                        RetributionDate = s.RetributionDate,
                        AcceptsPrivateCase = s.AcceptsPrivateCase.GetValueOrDefault (),
                        AcceptsPublicCase = s.AcceptsPublicCase.GetValueOrDefault (),
                        JurorName = string.Format ("{0} {1}", s.FirstName, s.LastName),
                        InvitationStatus = GetInvitationStatus (s.InvitationStatus),
                        IsInvitedByPlaintiff = s.InvitedByUserRole == (int)UserRoles.Plaintiff,
                        VoteToUserRole = s.VoteToUserRole,
                        Retribution = s.Retribution
                    }).ToList () ?? new List<Juror> ();

                    // Wrapping the list in an ObservableCollection means later additions or
                    // removals raise collection-change notifications.
                    caseDetail.JurorList = new System.Collections.ObjectModel.ObservableCollection<Juror> (jurorList);

                    cases.Add (caseDetail);
                }
            }

            // Data is always assigned here, possibly to an empty list.
            serviceResponse.Data = cases;

            return serviceResponse;
        }

        private InvitationStatus GetInvitationStatus(int status)
        {
            try {
                // Converts the server's integer status by casting it to InvitationStatus; the
                // catch returns InvitationStatus.Open as the fallback.
                return (InvitationStatus)status;
            } catch (Exception) {
                return InvitationStatus.Open;
            }
        }

        public async Task<UpdateTokenResponse> UpdateToken(string token)
        {
            // Same null contract as UpdateProfilePic: a null reply yields a null result, and only
            // an exception yields an error response.
            UpdateTokenResponse updateTokenResponse = null;

            try {
                // The token comes in as a parameter; unlike Login, this method does not read it
                // from Settings.
                string responseMessage = await GetAuthPostAsyncResponse ("common/updateDevice", new UpdateTokenRequest (token));

                if (responseMessage != null) {
                    updateTokenResponse = JsonConvert.DeserializeObject<UpdateTokenResponse> (responseMessage);
                }

                return updateTokenResponse;


            } catch (Exception ex) {
                updateTokenResponse = GetResponseFromExeception (new UpdateTokenResponse (), ex);
            }

            return updateTokenResponse;
        }

        public async Task<BadgeCountResponse> GetBadgeCount()
        {
            BadgeCountResponse serviceResponse = new BadgeCountResponse ();

            try {
                // An empty BaseRequest is enough; the counts come back as a BadgeCountResponse.
                var responseMessage = await GetAuthPostAsyncResponse ("useritemcount/get", new BaseRequest ());
                serviceResponse = JsonConvert.DeserializeObject<BadgeCountResponse> (responseMessage);
            } catch (Exception ex) {
                serviceResponse = GetResponseFromExeception (serviceResponse, ex);
            }

            return serviceResponse;
        }

        public async Task<PurchaseValidationResponse> SubscriptionValidation(PurchaseInfo purchaseInfo)
        {
            PurchaseValidationResponse serviceResponse = new PurchaseValidationResponse ();

            try {
                // The PurchaseInfo is wrapped as given; this method checks nothing itself, it only
                // forwards the request and parses the reply.
                var responseMessage = await GetAuthPostAsyncResponse ("purchase/validate", new PurchaseValidationRequest (purchaseInfo));
                serviceResponse = JsonConvert.DeserializeObject<PurchaseValidationResponse> (responseMessage);
            } catch (Exception ex) {
                serviceResponse = GetResponseFromExeception (serviceResponse, ex);
            }

            return serviceResponse;
        }

        public async Task<AppleVerificationResponse> VerifyAppleAccount(string appleId)
        {
            AppleVerificationResponse serviceResponse = new AppleVerificationResponse ();

            try {
                // Only the Apple id is sent; there is no email field as in VerifyFacebookAccount.
                AppleVerificationRequest request = new AppleVerificationRequest () { Id = appleId };

                var responseMessage = await GetAuthPostAsyncResponse ("user/apple/verify", request);
                serviceResponse = JsonConvert.DeserializeObject<AppleVerificationResponse> (responseMessage);
            } catch (Exception ex) {
                serviceResponse = GetResponseFromExeception (serviceResponse, ex);
            }

            return serviceResponse;
        }


    }
}
