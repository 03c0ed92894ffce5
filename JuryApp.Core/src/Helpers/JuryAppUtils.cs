using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using JuryApp.Core.Interfaces;
using JuryApp.Core.Models;
using JuryApp.Core.Services;
using Xamarin.Forms;

namespace JuryApp.Core.Helpers
{
    /// <summary>
    /// Helpers shared by the app: device details, input checks, and keeping the signed-in user.
    /// </summary>
    public static class JuryAppUtils
    {
        /// <summary>
        /// Format of the text dates the server sends and takes, in UTC.
        /// </summary>
        const string ServerDateFormat = "MM-dd-yyyy HH:mm:ss";

        #region Device

        public static string DeviceId => DependencyService.Get<IDeviceHelper>()?.GetDeviceID();

        public static int DeviceType => JuryAppSettings.DeviceType;

        public static bool IsIOS => Device.RuntimePlatform == Device.iOS;

        public static bool IsAndroid => Device.RuntimePlatform == Device.Android;

        /// <summary>
        /// True while the app is in the foreground.
        /// </summary>
        public static bool AppForegroundStatus { get; set; }

        #endregion

        #region Conversions

        /// <summary>
        /// Reads a server date; an empty or unreadable value gives default(DateTime).
        /// </summary>
        public static DateTime ConvertStringToDateTime(string date)
        {
            DateTime.TryParseExact(date, ServerDateFormat, CultureInfo.InvariantCulture,
                DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal, out DateTime result);
            return result;
        }

        /// <summary>
        /// Shows only the last visibleDigits characters, e.g. ("5551234567", 4) gives "******4567".
        /// </summary>
        public static string GetMaskedPhoneNumber(string phone, int visibleDigits)
        {
            var number = ClearPhoneNumberMask(phone) ?? string.Empty;
            if (number.Length <= visibleDigits)
                return number;
            return new string('*', number.Length - visibleDigits) + number.Substring(number.Length - visibleDigits);
        }

        /// <summary>
        /// Keeps the digits and a leading plus of a formatted phone number; null stays null.
        /// </summary>
        public static string ClearPhoneNumberMask(string phone)
        {
            if (phone == null)
                return null;
            var digits = new string(phone.Where(char.IsDigit).ToArray());
            return phone.TrimStart().StartsWith("+") ? "+" + digits : digits;
        }

        public static string ClearZipCodeMask(string zipCode)
        {
            return new string((zipCode ?? string.Empty).Where(char.IsDigit).ToArray());
        }

        public static int GetIntDataFromDictionary(IDictionary<string, string> data, string key)
        {
            if (data != null && data.TryGetValue(key, out string value) && int.TryParse(value, out int result))
                return result;
            return 0;
        }

        #endregion

        #region Validation

        public static bool IsValidEmail(string email)
        {
            return !string.IsNullOrWhiteSpace(email) && Regex.IsMatch(email.Trim(), @"^[^@\s]+@[^@\s]+\.[^@\s]+$");
        }

        /// <summary>
        /// 10 to 15 digits once the mask is cleared, with an optional leading plus.
        /// </summary>
        public static bool IsValidPhoneNumber(string phone)
        {
            var number = ClearPhoneNumberMask(phone);
            return number != null && Regex.IsMatch(number, @"^\+?\d{10,15}$");
        }

        /// <summary>
        /// At least 8 characters with a letter and a digit (the rule PasswordComplexityErrorMessage tells).
        /// </summary>
        public static bool IsPasswordComplexitySatisfy(string password)
        {
            return password != null && password.Length >= 8 && password.Any(char.IsLetter) && password.Any(char.IsDigit);
        }

        /// <summary>
        /// The US state codes the user picks from; the code is stored as User.StateCode.
        /// </summary>
        public static List<string> GetStatesList()
        {
            return new List<string>
            {
                "AL", "AK", "AZ", "AR", "CA", "CO", "CT", "DE", "DC", "FL", "GA", "HI", "ID", "IL", "IN", "IA", "KS",
                "KY", "LA", "ME", "MD", "MA", "MI", "MN", "MS", "MO", "MT", "NE", "NV", "NH", "NJ", "NM", "NY", "NC",
                "ND", "OH", "OK", "OR", "PA", "RI", "SC", "SD", "TN", "TX", "UT", "VT", "VA", "WA", "WV", "WI", "WY"
            };
        }

        #endregion

        #region Signed-in user

        /// <summary>
        /// Keeps the session of a user who has just signed in: tokens in Settings, profile in memory
        /// and in the local database.
        /// </summary>
        public static async Task SaveLogInDetails(User user)
        {
            SaveTokenDetails(user);
            await SaveProfileDetails(user);
        }

        public static void SaveTokenDetails(User user)
        {
            Settings.AccessToken = user.AccessToken;
            Settings.RefreshToken = user.RefreshToken;
            Settings.LoggedInUserId = user.UserID;
            Settings.IsLoggedIn = true;
        }

        public static async Task SaveProfileDetails(User user)
        {
            JuryAppSettings.SharedInstance.LogedInUser = user;
            await SQLiteDataStore.GetInstance().SaveUser(user);
        }

        public static async Task ClearLogInDetails()
        {
            Settings.IsLoggedIn = false;
            Settings.AccessToken = string.Empty;
            Settings.RefreshToken = string.Empty;
            Settings.LoggedInUserId = null;
            JuryAppSettings.SharedInstance.LogedInUser = null;
            await SQLiteDataStore.GetInstance().DeleteUserData();
        }

        /// <summary>
        /// Sends the push token to the server for the signed-in user and remembers it once sent.
        /// </summary>
        public static async Task UpdateDeviceToken(string token)
        {
            if (!Settings.IsLoggedIn)
                return;

            var response = await new JuryAppService().UpdateToken(token);
            if (response?.IsSuccess == true)
                Settings.FCMTokenUpdatedToServer = token;
        }

        #endregion
    }
}
