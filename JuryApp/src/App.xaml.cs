/*
 * Starts the application: the constructor sets locale, culture and styles, runs first-install
 * database setup when no app version is stored, then picks the root page. For a logged-in user,
 * the user record is read from the SQLite store and put in the shared settings before the menu
 * page is shown. Otherwise, or if startup throws, a login page inside a NavigationPage becomes the
 * root. Lifecycle handlers keep a shared foreground flag current and, on iOS, reset the icon
 * badge.
 */
using JuryApp.Common;
using JuryApp.Core.Common;
using JuryApp.Core.Helpers;
using JuryApp.Core.Interfaces;
using JuryApp.Core.Models;
using JuryApp.Core.ResourceFiles;
using JuryApp.Core.Services;
using JuryApp.Views;
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JuryApp
{
    public partial class App : Application
    {
        public static byte[] CroppedImage;
        public static string CroppedImageName;
        private string userId;
        /// <summary>
        /// The store instance is fetched through GetInstance on every access; the App keeps no
        /// reference of its own.
        /// </summary>
        IDataStore _dataStore => SQLiteDataStore.GetInstance();

        public static bool IsIOSInsetsCalculated { get; set; }
        public string AppleUserIdKey { get; private set; }

        public App()
        {
            try
            {
                InitializeComponent();
                Localization.SetLocale();
                AppResources.Culture = DependencyService.Get<ILocale>().GetCurrent();
                Styles.LoadStyles();
                Settings.IsFirstLogin = false;


                if (!DesignMode.IsDesignModeEnabled)
                {
                    // A missing or empty stored version marks a first install; the version written
                    // just below makes later launches skip database creation.
                    if (Settings.AppVersion == null || Settings.AppVersion == string.Empty)
                    {
                        // Blocking with Wait keeps construction from going on until the
                        // first-install database setup has created the tables, so the login or
                        // menu page below never runs before it.
                        Task.Run(async () =>
                        {
                            //Create database
                            await _dataStore.InitializeAsync();
                        }).Wait();

                    }
                    Settings.AppVersion = VersionTracking.CurrentVersion.ToString();
                }


              
                    if (!Settings.IsLoggedIn)
                    {
                        
                        MainPage = new NavigationPage(new Login());
                    }
                    else
                    {
                       
                        // Wait blocks so the logged-in user is in shared settings before the menu
                        // page is built; a null user leaves the shared value unchanged.
                        Task.Run(async () =>
                        {
                            User UserData = await _dataStore.GetUser();

                            if (UserData != null)
                            {
                                JuryAppSettings.SharedInstance.LogedInUser = UserData;
                            }
                        }).Wait();

                        MainPage = new NavigationPage(new MenuDrawerMasterDetailPage());
                    }
             
            }
            catch (Exception e)
            {
                System.Console.WriteLine("Exception-----------***************" + 
                    e?.ToString());
                Logger.Error("Ooops! Something went wrong while Processing App. Exception: {0}", e.ToString());
                // Startup failures, including an exception rethrown by Wait, fall back to the
                // login page so a MainPage is still assigned.
                MainPage = new NavigationPage(new Login());
            }
        }
        protected override void OnSleep()
        {   
            if (JuryAppUtils.AppForegroundStatus)
            {
                JuryAppUtils.AppForegroundStatus = false;
            }
        }

        protected override void OnResume()
        {
            JuryAppUtils.AppForegroundStatus = true;
            // Clears the iOS app icon badge when the app returns to the foreground.
            if (JuryAppUtils.IsIOS)
                DependencyService.Get<IDeviceHelper>().SetBadgeNumber(0);
        }

        protected override async void OnStart()
        {
            JuryAppUtils.AppForegroundStatus = true;
            if (JuryAppUtils.IsIOS)
                DependencyService.Get<IDeviceHelper>().SetBadgeNumber(0);

        }
       
    }
}
