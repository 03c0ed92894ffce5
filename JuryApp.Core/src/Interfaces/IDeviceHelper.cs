/*
 * Groups device services behind one interface: device model and id, push token, badge count, mail
 * composition, quitting the app and building a map Uri.
 */
using JuryApp.Core.Common;
using System;

namespace JuryApp.Core.Interfaces
{
    public interface IDeviceHelper
    {
        DeviceModel GetDeviceModel();
        void ComposeMail(string Name, string Email, string Phone, string SelectedContactType,
                                             string Comments);
        /// <summary>
        /// SetBadgeNumber takes an explicit count, while UpdateBadgeNumber takes none.
        /// </summary>
        void SetBadgeNumber(int badgeNumber);
        void UpdateBadgeNumber();
        string GetFirebaseToken();
        string GetDeviceID();

        void QuitApp();

        Uri OpenMap(string lat, string lon);
    }
}
