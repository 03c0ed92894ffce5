namespace JuryApp.Core.ResourceFiles {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public class AppResources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal AppResources() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("JuryApp.Core.ResourceFiles.AppResources", global::System.Reflection.IntrospectionExtensions.GetTypeInfo(typeof(AppResources)).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        public static string AppTitle {
            get {
                return ResourceManager.GetString("AppTitle", resourceCulture);
            }
        }
        
        public static string NotImplementedAlertMessage {
            get {
                return ResourceManager.GetString("NotImplementedAlertMessage", resourceCulture);
            }
        }
        
        public static string YesButton {
            get {
                return ResourceManager.GetString("YesButton", resourceCulture);
            }
        }
        
        public static string NoButton {
            get {
                return ResourceManager.GetString("NoButton", resourceCulture);
            }
        }
        
        public static string OkButton {
            get {
                return ResourceManager.GetString("OkButton", resourceCulture);
            }
        }
        
        public static string Cancel {
            get {
                return ResourceManager.GetString("Cancel", resourceCulture);
            }
        }
        
        public static string Email {
            get {
                return ResourceManager.GetString("Email", resourceCulture);
            }
        }
        
        public static string Password {
            get {
                return ResourceManager.GetString("Password", resourceCulture);
            }
        }
        
        public static string Show {
            get {
                return ResourceManager.GetString("Show", resourceCulture);
            }
        }
        
        public static string Hide {
            get {
                return ResourceManager.GetString("Hide", resourceCulture);
            }
        }
        
        public static string ForgotPassword {
            get {
                return ResourceManager.GetString("ForgotPassword", resourceCulture);
            }
        }
        
        public static string Login {
            get {
                return ResourceManager.GetString("Login", resourceCulture);
            }
        }
        
        public static string CreateAccount {
            get {
                return ResourceManager.GetString("CreateAccount", resourceCulture);
            }
        }
        
        public static string SpecifyUserName {
            get {
                return ResourceManager.GetString("SpecifyUserName", resourceCulture);
            }
        }
        
        public static string LogoutAlert {
            get {
                return ResourceManager.GetString("LogoutAlert", resourceCulture);
            }
        }
        
        public static string ServerNotAvailable {
            get {
                return ResourceManager.GetString("ServerNotAvailable", resourceCulture);
            }
        }
        
        public static string UnExpectedError {
            get {
                return ResourceManager.GetString("UnExpectedError", resourceCulture);
            }
        }
        
        public static string NoNetConnection {
            get {
                return ResourceManager.GetString("NoNetConnection", resourceCulture);
            }
        }
        
        public static string EmailPlaceHolder {
            get {
                return ResourceManager.GetString("EmailPlaceHolder", resourceCulture);
            }
        }
        
        public static string NewUserSignUpText {
            get {
                return ResourceManager.GetString("NewUserSignUpText", resourceCulture);
            }
        }
        
        public static string PrivacyPolicy {
            get {
                return ResourceManager.GetString("PrivacyPolicy", resourceCulture);
            }
        }
        
        public static string SpecifyEmail {
            get {
                return ResourceManager.GetString("SpecifyEmail", resourceCulture);
            }
        }
        
        public static string SpecifyPassword {
            get {
                return ResourceManager.GetString("SpecifyPassword", resourceCulture);
            }
        }
        
        public static string SpecifyValidEmail {
            get {
                return ResourceManager.GetString("SpecifyValidEmail", resourceCulture);
            }
        }
        
        public static string TermsAndConditions {
            get {
                return ResourceManager.GetString("TermsAndConditions", resourceCulture);
            }
        }
        
        public static string WelcomeText {
            get {
                return ResourceManager.GetString("WelcomeText", resourceCulture);
            }
        }
        
        public static string WelcomeText1 {
            get {
                return ResourceManager.GetString("WelcomeText1", resourceCulture);
            }
        }
        
        public static string Address {
            get {
                return ResourceManager.GetString("Address", resourceCulture);
            }
        }
        
        public static string City {
            get {
                return ResourceManager.GetString("City", resourceCulture);
            }
        }
        
        public static string ConfirmPassword {
            get {
                return ResourceManager.GetString("ConfirmPassword", resourceCulture);
            }
        }
        
        public static string EmailSignUp {
            get {
                return ResourceManager.GetString("EmailSignUp", resourceCulture);
            }
        }
        
        public static string FirstName {
            get {
                return ResourceManager.GetString("FirstName", resourceCulture);
            }
        }
        
        public static string IAcceptHavingRead {
            get {
                return ResourceManager.GetString("IAcceptHavingRead", resourceCulture);
            }
        }
        
        public static string LastName {
            get {
                return ResourceManager.GetString("LastName", resourceCulture);
            }
        }
        
        public static string PasswordSignUp {
            get {
                return ResourceManager.GetString("PasswordSignUp", resourceCulture);
            }
        }
        
        public static string PasswordValidation {
            get {
                return ResourceManager.GetString("PasswordValidation", resourceCulture);
            }
        }
        
        public static string Phone {
            get {
                return ResourceManager.GetString("Phone", resourceCulture);
            }
        }
        
        public static string PrivateCases {
            get {
                return ResourceManager.GetString("PrivateCases", resourceCulture);
            }
        }
        
        public static string PublicCases {
            get {
                return ResourceManager.GetString("PublicCases", resourceCulture);
            }
        }
        
        public static string SignUp {
            get {
                return ResourceManager.GetString("SignUp", resourceCulture);
            }
        }
        
        public static string State {
            get {
                return ResourceManager.GetString("State", resourceCulture);
            }
        }
        
        public static string TC {
            get {
                return ResourceManager.GetString("TC", resourceCulture);
            }
        }
        
        public static string UserName {
            get {
                return ResourceManager.GetString("UserName", resourceCulture);
            }
        }
        
        public static string Zipcode {
            get {
                return ResourceManager.GetString("Zipcode", resourceCulture);
            }
        }
        
        public static string AcceptTemsAndConditions {
            get {
                return ResourceManager.GetString("AcceptTemsAndConditions", resourceCulture);
            }
        }
        
        public static string PasswordAndConfirmPasswordShouldMatch {
            get {
                return ResourceManager.GetString("PasswordAndConfirmPasswordShouldMatch", resourceCulture);
            }
        }
        
        public static string SpecifyFirstName {
            get {
                return ResourceManager.GetString("SpecifyFirstName", resourceCulture);
            }
        }
        
        public static string SpecifyLastName {
            get {
                return ResourceManager.GetString("SpecifyLastName", resourceCulture);
            }
        }
        
        public static string SpecifyUserNameSignup {
            get {
                return ResourceManager.GetString("SpecifyUserNameSignup", resourceCulture);
            }
        }
        
        public static string SpecifyValidPhoneNumber {
            get {
                return ResourceManager.GetString("SpecifyValidPhoneNumber", resourceCulture);
            }
        }
        
        public static string AddPhoto {
            get {
                return ResourceManager.GetString("AddPhoto", resourceCulture);
            }
        }
        
        public static string CamaraPermission {
            get {
                return ResourceManager.GetString("CamaraPermission", resourceCulture);
            }
        }
        
        public static string CamaraPermissionMessage {
            get {
                return ResourceManager.GetString("CamaraPermissionMessage", resourceCulture);
            }
        }
        
        public static string CameraDenied {
            get {
                return ResourceManager.GetString("CameraDenied", resourceCulture);
            }
        }
        
        public static string CameraNotAvailable {
            get {
                return ResourceManager.GetString("CameraNotAvailable", resourceCulture);
            }
        }
        
        public static string ChooseGallery {
            get {
                return ResourceManager.GetString("ChooseGallery", resourceCulture);
            }
        }
        
        public static string GalleryDenied {
            get {
                return ResourceManager.GetString("GalleryDenied", resourceCulture);
            }
        }
        
        public static string GalleryNotSupported {
            get {
                return ResourceManager.GetString("GalleryNotSupported", resourceCulture);
            }
        }
        
        public static string GalleryPermission {
            get {
                return ResourceManager.GetString("GalleryPermission", resourceCulture);
            }
        }
        
        public static string GalleryPermissionMessage {
            get {
                return ResourceManager.GetString("GalleryPermissionMessage", resourceCulture);
            }
        }
        
        public static string MaybeLater {
            get {
                return ResourceManager.GetString("MaybeLater", resourceCulture);
            }
        }
        
        public static string Settings {
            get {
                return ResourceManager.GetString("Settings", resourceCulture);
            }
        }
        
        public static string TakePhoto {
            get {
                return ResourceManager.GetString("TakePhoto", resourceCulture);
            }
        }
        
        public static string ForgotPasswordDescription {
            get {
                return ResourceManager.GetString("ForgotPasswordDescription", resourceCulture);
            }
        }
        
        public static string ForgotPasswordResetAlert {
            get {
                return ResourceManager.GetString("ForgotPasswordResetAlert", resourceCulture);
            }
        }
        
        public static string SpecifyEmailInForgotPassword {
            get {
                return ResourceManager.GetString("SpecifyEmailInForgotPassword", resourceCulture);
            }
        }
        
        public static string submit {
            get {
                return ResourceManager.GetString("submit", resourceCulture);
            }
        }
        
        public static string CurrentPassword {
            get {
                return ResourceManager.GetString("CurrentPassword", resourceCulture);
            }
        }
        
        public static string ConfirmNewPassword {
            get {
                return ResourceManager.GetString("ConfirmNewPassword", resourceCulture);
            }
        }
        
        public static string NewPassword {
            get {
                return ResourceManager.GetString("NewPassword", resourceCulture);
            }
        }
        
        public static string ChoosePayment {
            get {
                return ResourceManager.GetString("ChoosePayment", resourceCulture);
            }
        }
        
        public static string AllCases {
            get {
                return ResourceManager.GetString("AllCases", resourceCulture);
            }
        }
        
        public static string MyCases {
            get {
                return ResourceManager.GetString("MyCases", resourceCulture);
            }
        }
        
        public static string MyProfile {
            get {
                return ResourceManager.GetString("MyProfile", resourceCulture);
            }
        }
        
        public static string Notifications {
            get {
                return ResourceManager.GetString("Notifications", resourceCulture);
            }
        }
        
        public static string Invitations {
            get {
                return ResourceManager.GetString("Invitations", resourceCulture);
            }
        }
        
        public static string Case {
            get {
                return ResourceManager.GetString("Case", resourceCulture);
            }
        }
        
        public static string Defendant {
            get {
                return ResourceManager.GetString("Defendant", resourceCulture);
            }
        }
        
        public static string Plaintiff {
            get {
                return ResourceManager.GetString("Plaintiff", resourceCulture);
            }
        }
        
        public static string Private {
            get {
                return ResourceManager.GetString("Private", resourceCulture);
            }
        }
        
        public static string Public {
            get {
                return ResourceManager.GetString("Public", resourceCulture);
            }
        }
        
        public static string Select {
            get {
                return ResourceManager.GetString("Select", resourceCulture);
            }
        }
        
        public static string BindingArbitration {
            get {
                return ResourceManager.GetString("BindingArbitration", resourceCulture);
            }
        }
        
        public static string Save {
            get {
                return ResourceManager.GetString("Save", resourceCulture);
            }
        }
        
        public static string AddDocuments {
            get {
                return ResourceManager.GetString("AddDocuments", resourceCulture);
            }
        }
        
        public static string CaseDetails {
            get {
                return ResourceManager.GetString("CaseDetails", resourceCulture);
            }
        }
        
        public static string CaseVisibility {
            get {
                return ResourceManager.GetString("CaseVisibility", resourceCulture);
            }
        }
        
        public static string NoOfJurors {
            get {
                return ResourceManager.GetString("NoOfJurors", resourceCulture);
            }
        }
        
        public static string PickJUrors {
            get {
                return ResourceManager.GetString("PickJUrors", resourceCulture);
            }
        }
        
        public static string ProceedToPay {
            get {
                return ResourceManager.GetString("ProceedToPay", resourceCulture);
            }
        }
        
        public static string TimeFrameForVoting {
            get {
                return ResourceManager.GetString("TimeFrameForVoting", resourceCulture);
            }
        }
        
        public static string CaseEndTime {
            get {
                return ResourceManager.GetString("CaseEndTime", resourceCulture);
            }
        }
        
        public static string TimeFrameForVotingEnded {
            get {
                return ResourceManager.GetString("TimeFrameForVotingEnded", resourceCulture);
            }
        }
        
        public static string CaseEndTimeEnded {
            get {
                return ResourceManager.GetString("CaseEndTimeEnded", resourceCulture);
            }
        }
        
        public static string Skip {
            get {
                return ResourceManager.GetString("Skip", resourceCulture);
            }
        }
        
        public static string AddCase {
            get {
                return ResourceManager.GetString("AddCase", resourceCulture);
            }
        }
        
        public static string JurorMaxValidationMessage {
            get {
                return ResourceManager.GetString("JurorMaxValidationMessage", resourceCulture);
            }
        }
        
        public static string PickDefendant {
            get {
                return ResourceManager.GetString("PickDefendant", resourceCulture);
            }
        }
        
        public static string Search {
            get {
                return ResourceManager.GetString("Search", resourceCulture);
            }
        }
        
        public static string TapAndHoldToSelect {
            get {
                return ResourceManager.GetString("TapAndHoldToSelect", resourceCulture);
            }
        }
        
        public static string SpecifyCurrentPassword {
            get {
                return ResourceManager.GetString("SpecifyCurrentPassword", resourceCulture);
            }
        }
        
        public static string RequiredConfirmPassword {
            get {
                return ResourceManager.GetString("RequiredConfirmPassword", resourceCulture);
            }
        }
        
        public static string All {
            get {
                return ResourceManager.GetString("All", resourceCulture);
            }
        }
        
        public static string Ongoing {
            get {
                return ResourceManager.GetString("Ongoing", resourceCulture);
            }
        }
        
        public static string Past {
            get {
                return ResourceManager.GetString("Past", resourceCulture);
            }
        }
        
        public static string Juror {
            get {
                return ResourceManager.GetString("Juror", resourceCulture);
            }
        }
        
        public static string Automatically {
            get {
                return ResourceManager.GetString("Automatically", resourceCulture);
            }
        }
        
        public static string Experience {
            get {
                return ResourceManager.GetString("Experience", resourceCulture);
            }
        }
        
        public static string Jurors {
            get {
                return ResourceManager.GetString("Jurors", resourceCulture);
            }
        }
        
        public static string PhoneContacts {
            get {
                return ResourceManager.GetString("PhoneContacts", resourceCulture);
            }
        }
        
        public static string PickJurorPageTitle {
            get {
                return ResourceManager.GetString("PickJurorPageTitle", resourceCulture);
            }
        }
        
        public static string SelectDate {
            get {
                return ResourceManager.GetString("SelectDate", resourceCulture);
            }
        }
        
        public static string SelectNoOfJurors {
            get {
                return ResourceManager.GetString("SelectNoOfJurors", resourceCulture);
            }
        }
        
        public static string SelectDefendant {
            get {
                return ResourceManager.GetString("SelectDefendant", resourceCulture);
            }
        }
        
        public static string SelectJurors {
            get {
                return ResourceManager.GetString("SelectJurors", resourceCulture);
            }
        }
        
        public static string SpecifyCaseDetails {
            get {
                return ResourceManager.GetString("SpecifyCaseDetails", resourceCulture);
            }
        }
        
        public static string Clarificaions {
            get {
                return ResourceManager.GetString("Clarificaions", resourceCulture);
            }
        }
        
        public static string ClarificaionsNextPage {
            get {
                return ResourceManager.GetString("ClarificaionsNextPage", resourceCulture);
            }
        }
        
        public static string InvalidCredentials {
            get {
                return ResourceManager.GetString("InvalidCredentials", resourceCulture);
            }
        }
        
        public static string Profile {
            get {
                return ResourceManager.GetString("Profile", resourceCulture);
            }
        }
        
        public static string UsernamePlaceHolder {
            get {
                return ResourceManager.GetString("UsernamePlaceHolder", resourceCulture);
            }
        }
        
        public static string SignUpUpperCase {
            get {
                return ResourceManager.GetString("SignUpUpperCase", resourceCulture);
            }
        }
        
        public static string Decline {
            get {
                return ResourceManager.GetString("Decline", resourceCulture);
            }
        }
        
        public static string Received {
            get {
                return ResourceManager.GetString("Received", resourceCulture);
            }
        }
        
        public static string Sent {
            get {
                return ResourceManager.GetString("Sent", resourceCulture);
            }
        }
        
        public static string Accept {
            get {
                return ResourceManager.GetString("Accept", resourceCulture);
            }
        }
        
        public static string Rebuttal {
            get {
                return ResourceManager.GetString("Rebuttal", resourceCulture);
            }
        }
        
        public static string RebuttalCaps {
            get {
                return ResourceManager.GetString("RebuttalCaps", resourceCulture);
            }
        }
        
        public static string EnterConfirmPassword {
            get {
                return ResourceManager.GetString("EnterConfirmPassword", resourceCulture);
            }
        }
        
        public static string MyVote {
            get {
                return ResourceManager.GetString("MyVote", resourceCulture);
            }
        }
        
        public static string RecommendedRetribution {
            get {
                return ResourceManager.GetString("RecommendedRetribution", resourceCulture);
            }
        }
        
        public static string Send {
            get {
                return ResourceManager.GetString("Send", resourceCulture);
            }
        }
        
        public static string Clear {
            get {
                return ResourceManager.GetString("Clear", resourceCulture);
            }
        }
        
        public static string ClarifyMsg {
            get {
                return ResourceManager.GetString("ClarifyMsg", resourceCulture);
            }
        }
        
        public static string SpecifyRebuttal {
            get {
                return ResourceManager.GetString("SpecifyRebuttal", resourceCulture);
            }
        }
        
        public static string SpecifyRetribution {
            get {
                return ResourceManager.GetString("SpecifyRetribution", resourceCulture);
            }
        }
        
        public static string SpecifyTimeFrame {
            get {
                return ResourceManager.GetString("SpecifyTimeFrame", resourceCulture);
            }
        }
        
        public static string SpecifyValidZip {
            get {
                return ResourceManager.GetString("SpecifyValidZip", resourceCulture);
            }
        }
        
        public static string ChangePassword {
            get {
                return ResourceManager.GetString("ChangePassword", resourceCulture);
            }
        }
        
        public static string AvailableAsJuror {
            get {
                return ResourceManager.GetString("AvailableAsJuror", resourceCulture);
            }
        }
        
        public static string PrivateAndPublicCases {
            get {
                return ResourceManager.GetString("PrivateAndPublicCases", resourceCulture);
            }
        }
        
        public static string PhoneSignup {
            get {
                return ResourceManager.GetString("PhoneSignup", resourceCulture);
            }
        }
        
        public static string RebuttalByDefendant {
            get {
                return ResourceManager.GetString("RebuttalByDefendant", resourceCulture);
            }
        }
        
        public static string RecommendedRetributionByJuror {
            get {
                return ResourceManager.GetString("RecommendedRetributionByJuror", resourceCulture);
            }
        }
        
        public static string NoRetribution {
            get {
                return ResourceManager.GetString("NoRetribution", resourceCulture);
            }
        }
        
        public static string NoRebuttal {
            get {
                return ResourceManager.GetString("NoRebuttal", resourceCulture);
            }
        }
        
        public static string Accepted {
            get {
                return ResourceManager.GetString("Accepted", resourceCulture);
            }
        }
        
        public static string Declined {
            get {
                return ResourceManager.GetString("Declined", resourceCulture);
            }
        }
        
        public static string Open {
            get {
                return ResourceManager.GetString("Open", resourceCulture);
            }
        }
        
        public static string SpecifyConfirmPassword {
            get {
                return ResourceManager.GetString("SpecifyConfirmPassword", resourceCulture);
            }
        }
        
        public static string PasswordComplexityErrorMessage {
            get {
                return ResourceManager.GetString("PasswordComplexityErrorMessage", resourceCulture);
            }
        }
        
        public static string AlertDeleteDocumentConfirmationMessage {
            get {
                return ResourceManager.GetString("AlertDeleteDocumentConfirmationMessage", resourceCulture);
            }
        }
        
        public static string ReadContactsDenied {
            get {
                return ResourceManager.GetString("ReadContactsDenied", resourceCulture);
            }
        }
        
        public static string ReadContactsPermission {
            get {
                return ResourceManager.GetString("ReadContactsPermission", resourceCulture);
            }
        }
        
        public static string ReadContactsPermissionMessage {
            get {
                return ResourceManager.GetString("ReadContactsPermissionMessage", resourceCulture);
            }
        }
        
        public static string PickContact {
            get {
                return ResourceManager.GetString("PickContact", resourceCulture);
            }
        }
        
        public static string AlertDeleteJurorConfirmationMessage {
            get {
                return ResourceManager.GetString("AlertDeleteJurorConfirmationMessage", resourceCulture);
            }
        }
        
        public static string NoCasesMatchingFilter {
            get {
                return ResourceManager.GetString("NoCasesMatchingFilter", resourceCulture);
            }
        }
        
        public static string NoCasesPresent {
            get {
                return ResourceManager.GetString("NoCasesPresent", resourceCulture);
            }
        }
        
        public static string LoadingDocumentList {
            get {
                return ResourceManager.GetString("LoadingDocumentList", resourceCulture);
            }
        }
        
        public static string NoSuitableAppInstalled {
            get {
                return ResourceManager.GetString("NoSuitableAppInstalled", resourceCulture);
            }
        }
        
        public static string DefendantJurors {
            get {
                return ResourceManager.GetString("DefendantJurors", resourceCulture);
            }
        }
        
        public static string PlaintiffJurors {
            get {
                return ResourceManager.GetString("PlaintiffJurors", resourceCulture);
            }
        }
        
        public static string NoInvitationMathchingFilter {
            get {
                return ResourceManager.GetString("NoInvitationMathchingFilter", resourceCulture);
            }
        }
        
        public static string NoInvitationsReceived {
            get {
                return ResourceManager.GetString("NoInvitationsReceived", resourceCulture);
            }
        }
        
        public static string ConfirmInvitationAcceptance {
            get {
                return ResourceManager.GetString("ConfirmInvitationAcceptance", resourceCulture);
            }
        }
        
        public static string ConfirmInvitationRejection {
            get {
                return ResourceManager.GetString("ConfirmInvitationRejection", resourceCulture);
            }
        }
        
        public static string NoInvitationSent {
            get {
                return ResourceManager.GetString("NoInvitationSent", resourceCulture);
            }
        }
        
        public static string NoSearchResults {
            get {
                return ResourceManager.GetString("NoSearchResults", resourceCulture);
            }
        }
        
        public static string FacebookLoginFailed {
            get {
                return ResourceManager.GetString("FacebookLoginFailed", resourceCulture);
            }
        }
        
        public static string AppleLoginFailed {
            get {
                return ResourceManager.GetString("AppleLoginFailed", resourceCulture);
            }
        }
        
        public static string JurorCaseTypeRemoveMsg {
            get {
                return ResourceManager.GetString("JurorCaseTypeRemoveMsg", resourceCulture);
            }
        }
        
        public static string SessionExpired {
            get {
                return ResourceManager.GetString("SessionExpired", resourceCulture);
            }
        }
        
        public static string SelectDefendantQuery {
            get {
                return ResourceManager.GetString("SelectDefendantQuery", resourceCulture);
            }
        }
        
        public static string SomethingWentWrong {
            get {
                return ResourceManager.GetString("SomethingWentWrong", resourceCulture);
            }
        }
        
        public static string NoDefendants {
            get {
                return ResourceManager.GetString("NoDefendants", resourceCulture);
            }
        }
        
        public static string NoJurors {
            get {
                return ResourceManager.GetString("NoJurors", resourceCulture);
            }
        }
        
        public static string NoClarificationsMsg {
            get {
                return ResourceManager.GetString("NoClarificationsMsg", resourceCulture);
            }
        }
        
        public static string DocumentUploadFailed {
            get {
                return ResourceManager.GetString("DocumentUploadFailed", resourceCulture);
            }
        }
        
        public static string FetchDocumentListError {
            get {
                return ResourceManager.GetString("FetchDocumentListError", resourceCulture);
            }
        }
        
        public static string CastVoteError {
            get {
                return ResourceManager.GetString("CastVoteError", resourceCulture);
            }
        }
        
        public static string EnterRetribution {
            get {
                return ResourceManager.GetString("EnterRetribution", resourceCulture);
            }
        }
        
        public static string ConfirmCaseDelete {
            get {
                return ResourceManager.GetString("ConfirmCaseDelete", resourceCulture);
            }
        }
        
        public static string UnselecteAcceptedJurorError {
            get {
                return ResourceManager.GetString("UnselecteAcceptedJurorError", resourceCulture);
            }
        }
        
        public static string AutoJurorSelectionValidationError {
            get {
                return ResourceManager.GetString("AutoJurorSelectionValidationError", resourceCulture);
            }
        }
        
        public static string AddJurorFromContactsNotAvailable {
            get {
                return ResourceManager.GetString("AddJurorFromContactsNotAvailable", resourceCulture);
            }
        }
        
        public static string EnoughJurorAddedMessage {
            get {
                return ResourceManager.GetString("EnoughJurorAddedMessage", resourceCulture);
            }
        }
        
        public static string Retry {
            get {
                return ResourceManager.GetString("Retry", resourceCulture);
            }
        }
        
        public static string PullToRefresh {
            get {
                return ResourceManager.GetString("PullToRefresh", resourceCulture);
            }
        }
        
        public static string NoNotificationsReceived {
            get {
                return ResourceManager.GetString("NoNotificationsReceived", resourceCulture);
            }
        }
        
        public static string DeleteAllNotificationConfirmation {
            get {
                return ResourceManager.GetString("DeleteAllNotificationConfirmation", resourceCulture);
            }
        }
        
        public static string Close {
            get {
                return ResourceManager.GetString("Close", resourceCulture);
            }
        }
        
        public static string View {
            get {
                return ResourceManager.GetString("View", resourceCulture);
            }
        }
        
        public static string TermsAndConditionsTitle {
            get {
                return ResourceManager.GetString("TermsAndConditionsTitle", resourceCulture);
            }
        }
        
        public static string SubscriptionRestoreSuccess {
            get {
                return ResourceManager.GetString("SubscriptionRestoreSuccess", resourceCulture);
            }
        }
        
        public static string SubscriptionRestoreFailed {
            get {
                return ResourceManager.GetString("SubscriptionRestoreFailed", resourceCulture);
            }
        }
        
        public static string Restore {
            get {
                return ResourceManager.GetString("Restore", resourceCulture);
            }
        }
        
        public static string CaseAdded {
            get {
                return ResourceManager.GetString("CaseAdded", resourceCulture);
            }
        }
        
        public static string AskYourQuery {
            get {
                return ResourceManager.GetString("AskYourQuery", resourceCulture);
            }
        }
        
        public static string TypeComments {
            get {
                return ResourceManager.GetString("TypeComments", resourceCulture);
            }
        }
        
        public static string JurorVoted {
            get {
                return ResourceManager.GetString("JurorVoted", resourceCulture);
            }
        }
        
        public static string CASECAPS {
            get {
                return ResourceManager.GetString("CASECAPS", resourceCulture);
            }
        }
        
        public static string CLARIFICATIONSCAPS {
            get {
                return ResourceManager.GetString("CLARIFICATIONSCAPS", resourceCulture);
            }
        }
        
        public static string CantEditDefendent {
            get {
                return ResourceManager.GetString("CantEditDefendent", resourceCulture);
            }
        }
        
        public static string HowItWorks {
            get {
                return ResourceManager.GetString("HowItWorks", resourceCulture);
            }
        }
        
        public static string DocUploadMsg {
            get {
                return ResourceManager.GetString("DocUploadMsg", resourceCulture);
            }
        }
        
        public static string UploadsMaxValidationMessage {
            get {
                return ResourceManager.GetString("UploadsMaxValidationMessage", resourceCulture);
            }
        }
        
        public static string UploadSizeMessage {
            get {
                return ResourceManager.GetString("UploadSizeMessage", resourceCulture);
            }
        }
        
        public static string UploadSizeTotalMessage {
            get {
                return ResourceManager.GetString("UploadSizeTotalMessage", resourceCulture);
            }
        }
        
        public static string SubscriptionPolicy {
            get {
                return ResourceManager.GetString("SubscriptionPolicy", resourceCulture);
            }
        }
        
        public static string Policy1 {
            get {
                return ResourceManager.GetString("Policy1", resourceCulture);
            }
        }
        
        public static string Policy2 {
            get {
                return ResourceManager.GetString("Policy2", resourceCulture);
            }
        }
        
        public static string Policy3 {
            get {
                return ResourceManager.GetString("Policy3", resourceCulture);
            }
        }
        
        public static string Policy4 {
            get {
                return ResourceManager.GetString("Policy4", resourceCulture);
            }
        }
        
        public static string Policy5 {
            get {
                return ResourceManager.GetString("Policy5", resourceCulture);
            }
        }
        
        public static string Policy1Android {
            get {
                return ResourceManager.GetString("Policy1Android", resourceCulture);
            }
        }
        
        public static string Policy2Android {
            get {
                return ResourceManager.GetString("Policy2Android", resourceCulture);
            }
        }
        
        public static string Policy3Android {
            get {
                return ResourceManager.GetString("Policy3Android", resourceCulture);
            }
        }
        
        public static string Policy4Android {
            get {
                return ResourceManager.GetString("Policy4Android", resourceCulture);
            }
        }
        
        public static string Policy5Android {
            get {
                return ResourceManager.GetString("Policy5Android", resourceCulture);
            }
        }
        
        public static string TakeToHome {
            get {
                return ResourceManager.GetString("TakeToHome", resourceCulture);
            }
        }
    }
}
