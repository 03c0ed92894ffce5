/*
 * Declares the app's asynchronous service calls: login, registration and profile updates, case
 * listing, creation, editing and deletion, juror and defendant lookup, invitations,
 * clarifications, notifications, badge counts and purchase checks. Each call returns a Task of a
 * response type, so callers await it and read the outcome from that object. SearchJurorList and
 * SearchDefendantList take text and no page number, unlike GetJurorList and GetDefendantList.
 */
using JuryApp.Core.Common;
using JuryApp.Core.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace JuryApp.Core.Interfaces
{
    public interface IJuryAppService
    {
        Task<LoginResponse> Login(string userName, string password);

        Task<RegisterResponse> Register(User user);

        Task<ProfilePicUpdateResponse> UpdateProfilePic(byte[] image,string fileName);

        Task<ProfileUpdateResponse> UpdateProfileDetails(User userData);

        Task<ForgotPasswordResponse> ForgotPassword(string email);

        /// <summary>
        /// isPrivateCase and isPublicCase are passed as int rather than bool; SearchJurorList and
        /// GetRandomJurorList take the same pair.
        /// </summary>
        Task<JurorListResponse> GetJurorList(int pageNumber,int isPrivateCase,int isPublicCase);

        Task<JurorListResponse> SearchJurorList(string searchText, int isPrivateCase, int isPublicCase);

        Task<ChangePasswordResponse> ChangePassword(string currentPassword, string newPassword, string confirmNewPassword);

        Task<SettingNotificationResponse> SettingNotification(int notificationEnable);

        Task<CaseDocumentListResponse> GetCaseDcoumentList(int caseId);

        Task<DefendantListResponse> GetDefendantList(int pageNumber);

        /// <summary>
        /// Juror invitations are passed as a list and the defendant invitation as a single item;
        /// EditCase also takes the caller's role and the ids of documents to delete.
        /// </summary>
        Task<AddCaseResponse> AddCase(CaseDetails caseDetails, List<Invitation> jurorInvitation, Invitation defendantInvitation);

        Task<BaseResponse> EditCase(CaseDetails caseDetails, List<Invitation> jurorInvitation, Invitation defendantInvitation, UserRoles userRole, List<int> deleteDocsId);

        Task<NotificationListResponse> GetNotificationList(int pageNumber);

        Task<CaseListResponse> GetAllCaseList(CaseFilters caseFilters, string searchText, int pageNumber);

        Task<CaseListResponse> GetMyCaseList(CaseFilters caseFilters, string searchText, int pageNumber);

        Task<DocumentUploadResponse> UploadCaseDocuments(int caseId, List<Document> documents);

        Task<ReportAbuseResponse> ReportAbuseCase(int caseId, bool reportAbuse);

        Task<DefendantListResponse> SearchDefendantList(string searchText);

        Task<InvitationListResponse> GetInvitationList(InvitationStatusFilters filter,bool isReceivedInvitations,int pageNumber);

        Task<InvitationItemResponse> UpdateInvitationStatus(Invitations invitation, InvitationStatus status);

        /// <summary>
        /// defendantId is a plain int here, while IJurorSelectionListener.GetDefendantId returns
        /// int?, so a null id has to be turned into a value before this call.
        /// </summary>
        Task<JurorListResponse> GetRandomJurorList(int plaintiffId, int defendantId, int isPrivateCase, int isPublicCase);

        Task<FacebookVerificationResponse> VerifyFacebookAccount(string facebookId, string fbEmail);
       
        /// <summary>
        /// Returns the raw bytes fetched from the url, not a response object like the other calls.
        /// </summary>
        Task<byte[]> GetImageByteArrayFromUrl(string url);

        Task<UpdateTokenResponse> UpdateToken(string token);

        Task<ClarificationListResponse> GetCaseClarification(int caseId);

        Task<ClarificationAddResponse> AddCaseClarification(int caseId, int caseType, string clarificationMessage, int parentValue);

        Task<CaseDetailResponse> GetCaseDetail(int caseId);

        Task<BaseResponse> DeleteCase(int caseId);

        Task<BadgeCountResponse> GetBadgeCount();

        Task<BaseResponse> ClearNotificationList();

        Task<PurchaseValidationResponse> SubscriptionValidation(PurchaseInfo subscriptionInfo);

        Task<AppleVerificationResponse> VerifyAppleAccount(string facebookId);
    }
}
