using System;
using Xamarin.Forms;

namespace JuryApp.Core.Helpers
{
    /// <summary>
    /// Jury app settings.
    /// </summary>
    public class JuryAppSettings
    {
        static volatile JuryAppSettings _instance;

        /// <summary>
        /// Returns 1 for IOS, 2 for Android
        /// </summary>
        /// <value>The type of the device.</value>
        public static int DeviceType
        {
            get
            {
                // Any platform other than Android reports 1, not only iOS.
                return Device.RuntimePlatform == Device.Android ? 2 : 1;
            }
        }

        /// <summary>
        /// Gets the shared instance.
        /// </summary>
        /// <value>The shared instance.</value>
        public static JuryAppSettings SharedInstance
        {
            get
            {
                // The check and the assignment are not atomic, so two threads arriving together
                // can each create an instance and one is lost.
                if (_instance == null)
                {
                    _instance = new JuryAppSettings();
                }
                return _instance;
            }
        }

        public bool IsMyCaseRefreshRequired { get; set; }

        public bool IsInvitationRefreshRequired { get; set; }

        public bool IsNotificationRefreshRequired { get; set; }
              

        /// <summary>
        /// Gets or sets the Log-in User.
        /// </summary>
        /// <value>The Log-in User.</value>
        public Models.User LogedInUser { get; set; }

        /// <summary>
        /// Gets the Log-in User Id.
        /// </summary>
        /// <value>The Log-in User Id.</value>
        public int? LogedInUserId
        {
            get
            {
                // The in-memory user wins over the stored id; the stored id is only used before a
                // user object is set, for example right after a restart.
                if (LogedInUser != null)
                {
                    return LogedInUser?.UserID;
                }

                return Settings.LoggedInUserId;
            }
        }

        /// <summary>
        /// Gets or sets the Page Data Object.
        /// </summary>
        /// <value>The Page Data Object.</value>
        public object PageDataObject { get; set; }
    }
}
