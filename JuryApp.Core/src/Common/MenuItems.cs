namespace JuryApp.Core.Common
{
    /// <summary>
    /// Menu items.
    /// </summary>
    public enum MenuItems
    {
        /// <summary>
        /// The my cases.
        /// </summary>
        MyCases,

        /// <summary>
        /// The all cases.
        /// </summary>
        AllCases,

        /// <summary>
        /// The invitations.
        /// </summary>
        Invitations,

        /// <summary>
        /// The notifications.
        /// </summary>
        Notifications,

        /// <summary>
        /// My Profile.
        /// </summary>
        MyProfile,

        /// <summary>
        /// Settings.
        /// </summary>
        Settings,

        /// <summary>
        /// Members count up from 0 in order, so MyCases is 0 and HowItWorks is 6. Inserting a new
        /// item shifts every later value, which changes any code that maps menu positions by
        /// number.
        /// </summary>
        HowItWorks
    }
}
