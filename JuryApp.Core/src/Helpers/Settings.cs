using Plugin.Settings.Abstractions;
using Plugin.Settings;

namespace JuryApp.Core.Helpers
{
    /// <summary>
    /// This is the Settings static class that can be used in your Core solution or in any
    /// of your client applications. All settings are laid out the same exact way with getters
    /// and setters. 
    /// </summary>
    public static class Settings
    {
        /// <summary>
        /// Each key below is the stored name in platform settings; changing a string orphans the
        /// value already saved under the old name.
        /// </summary>
        private static readonly string SettingsDefault = string.Empty;

        #region Setting Constants

        private const string SettingsKey = "settings_key";
        private const string IsLoggedInKey = "is_loggedin";
        private const string LoggedInUserIdKey = "logged_in_user_id";
        private const string IsFirstAppLaunchKey = "is_first_launch";
        private const string AppVersionInKey = "app_version";
        private const string PushToken = "push_token";
        private const string PushTokenUpdatedToServer = "push_token_updated";
        private const string SessionTokenKey = "sessiontoken_key";
        public const string RefreshTokenKey = "refreshtoken_key";
        private const string ShowAllCasePullToRefreshIndicatorKey = "AllCasePullToRefresh";
        private const string ShowMyCasePullToRefreshIndicatorKey = "MyCasePullToRefresh";
        private const string ShowInvitationPullToRefreshIndicatorKey = "InvitationCasePullToRefresh";
        private const string ShowNotificationPullToRefreshIndicatorKey = "NotificationCasePullToRefresh";
        public const string NotificationCountKey = "notificationcount_key";
        public const string InvitationCountKey = "invitationcount_key";
        public const string JurorListSyncTimeKey = "jurorlistsynctime-key";
        public const string PurchaseDataKey = "purchasedata_key";
        public const string CaseIdKey = "caseId_key";
		public const string FirstLoginKey = "firstlogin_key";
		#endregion

		/// <summary>
		/// The settings.
		/// </summary>
		private static ISettings AppSettings
        {
            get
            {
                return CrossSettings.Current;
            }
        }

        /// <summary>
        /// Gets or sets the is logged in.
        /// </summary>
        /// <value>The is logged in.</value>
        public static bool IsLoggedIn
        {
            // Missing values fall back to these defaults, so a fresh install reads as logged out.
            get { return AppSettings.GetValueOrDefault(IsLoggedInKey, false); }
            set { AppSettings.AddOrUpdateValue(IsLoggedInKey, value); }
        }

        /// <summary>
        /// Gets or sets the is first app launch.
        /// </summary>
        /// <value>The is first app launch.</value>
        public static bool IsFirstAppLaunch
        {
            // Defaults to true until something stores false, so a fresh install counts as a first
            // launch.
            get { return AppSettings.GetValueOrDefault(IsFirstAppLaunchKey, true); }
            set { AppSettings.AddOrUpdateValue(IsFirstAppLaunchKey, value); }
        }

		/// <summary>
		/// Gets or sets the is first login.
		/// </summary>
		/// <value>The is first login.</value>
		public static bool IsFirstLogin
		{
			get { return AppSettings.GetValueOrDefault(FirstLoginKey, true); }
			set { AppSettings.AddOrUpdateValue(FirstLoginKey, value); }
		}

		/// <summary>
		/// Gets or sets the show All Case Pull To Refresh Indicator.
		/// </summary>
		/// <value>The Show All Case Pull To Refresh Indicator.</value>
		public static bool ShowAllCasePullToRefreshIndicator
        {
            get { return AppSettings.GetValueOrDefault(ShowAllCasePullToRefreshIndicatorKey, true); }
            set { AppSettings.AddOrUpdateValue(ShowAllCasePullToRefreshIndicatorKey, value); }
        }

		/// <summary>
		/// Gets or sets the show My Case Pull To Refresh Indicator.
		/// </summary>
		/// <value>The Show My Case Pull To Refresh Indicator.</value>
		public static bool ShowMyCasePullToRefreshIndicator
        {
            get { return AppSettings.GetValueOrDefault(ShowMyCasePullToRefreshIndicatorKey, true); }
            set { AppSettings.AddOrUpdateValue(ShowMyCasePullToRefreshIndicatorKey, value); }
        }

		/// <summary>
		/// Gets or sets the show Invitation Pull To Refresh Indicator.
		/// </summary>
		/// <value>The Show Invitation Pull To Refresh Indicator.</value>
		public static bool ShowInvitationPullToRefreshIndicator
        {
            get { return AppSettings.GetValueOrDefault(ShowInvitationPullToRefreshIndicatorKey, true); }
            set { AppSettings.AddOrUpdateValue(ShowInvitationPullToRefreshIndicatorKey, value); }
        }

		/// <summary>
		/// Gets or sets the show Notification Pull To Refresh Indicator.
		/// </summary>
		/// <value>The Show Notification Pull To Refresh Indicator.</value>
		public static bool ShowNotificationPullToRefreshIndicator
        {
            get { return AppSettings.GetValueOrDefault(ShowNotificationPullToRefreshIndicatorKey, true); }
            set { AppSettings.AddOrUpdateValue(ShowNotificationPullToRefreshIndicatorKey, value); }
        }   

        /// <summary>
        /// Gets or sets the app version.
        /// </summary>
        /// <value>The app version.</value>
        public static string AppVersion
        {
            get { return AppSettings.GetValueOrDefault(AppVersionInKey, string.Empty); }
            set { AppSettings.AddOrUpdateValue(AppVersionInKey, value); }
        }

		/// <summary>
		/// Gets or sets the FCM token.
		/// </summary>
		/// <value>The FCM token.</value>
		public static string FCMToken
        {
            get { return AppSettings.GetValueOrDefault(PushToken, string.Empty); }
            set { AppSettings.AddOrUpdateValue(PushToken, value); }
        }

        /// <summary>
        /// Gets or sets the FCM token updated to server.
        /// </summary>
        /// <value>The FCM token updated to server.</value>
        public static string FCMTokenUpdatedToServer
        {
            // Stored as a string, not a bool, so an empty value means nothing has been recorded
            // yet.
            get { return AppSettings.GetValueOrDefault(PushTokenUpdatedToServer, string.Empty); }
            set { AppSettings.AddOrUpdateValue(PushTokenUpdatedToServer, value); }
        }

        /// <summary>
        /// Gets or sets the session token.
        /// </summary>
        /// <value>The session token.</value>
        public static string AccessToken
        {
            get { return AppSettings.GetValueOrDefault(SessionTokenKey, string.Empty); }
            set { AppSettings.AddOrUpdateValue(SessionTokenKey, value); }
        }

        /// <summary>
        /// Gets or sets the logged In User Id.
        /// </summary>
        /// <value>The logged In UserId.</value>
        public static int? LoggedInUserId
        {
            get
            {
                // Minus one marks "no user" in storage because the store holds a plain int; a real
                // user id of minus one would also read back as null.
                int UserId = AppSettings.GetValueOrDefault(LoggedInUserIdKey, -1);
                if(UserId!=-1)
                {
                    return UserId;
                }
                return null;
            }
            // Setting null stores minus one, which the getter turns back into null.
            set { AppSettings.AddOrUpdateValue(LoggedInUserIdKey, value??-1); }
        }


		/// <summary>
		/// Gets or sets the refresh token.
		/// </summary>
		/// <value>The refresh token.</value>
		public static string RefreshToken
		{
			get { return AppSettings.GetValueOrDefault(RefreshTokenKey, string.Empty); }
			set { AppSettings.AddOrUpdateValue(RefreshTokenKey, value); }
        }

        /// <summary>
        /// Gets or sets the notification count.
        /// </summary>
        /// <value>The notification count.</value>
        public static int NotificationCount
        {
            // Counts default to zero when never stored; nothing here prevents negative values.
            get { return AppSettings.GetValueOrDefault(NotificationCountKey, 0); }
            set { AppSettings.AddOrUpdateValue(NotificationCountKey, value); }
        }

        /// <summary>
        /// Gets or sets the invitation count.
        /// </summary>
        /// <value>The invitation count.</value>
        public static int InvitationCount
        {
            get { return AppSettings.GetValueOrDefault(InvitationCountKey, 0); }
            set { AppSettings.AddOrUpdateValue(InvitationCountKey, value); }
        }


        /// <summary>
        /// Gets or sets the App In Purchase data.
        /// </summary>
        /// <value>The App In Purchase data.</value>
        public static string PurchaseData
        {
            get { return AppSettings.GetValueOrDefault(PurchaseDataKey, string.Empty); }
            set { AppSettings.AddOrUpdateValue(PurchaseDataKey, value); }
        }

        /// <summary>
        /// Gets or sets the case ID.
        /// </summary>
        /// <value>The case ID.</value>
        public static string CaseId
        {
            get { return AppSettings.GetValueOrDefault(CaseIdKey, string.Empty); }
            set { AppSettings.AddOrUpdateValue(CaseIdKey, value); }
        }
    }
}
