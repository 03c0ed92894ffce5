using JuryApp.Core.Common;
using JuryApp.Core.Helpers;
using JuryApp.Views.Base;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;
using Application = Xamarin.Forms.Application;
using MasterDetailPage = Xamarin.Forms.MasterDetailPage;
using NavigationPage = Xamarin.Forms.NavigationPage;

namespace JuryApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MenuDrawerMasterDetailPage : MasterDetailPage
    {
        /// <summary>
        /// Stays true for the life of this page once a session expiry has been handled. A fresh
        /// login builds a new page with the flag false.
        /// </summary>
        bool isSessionExpiredMessageReceived = false;

        /// <summary>
        /// Keyed by the integer value of MenuItems. Cached pages keep their state between visits.
        /// Invitations, Notifications and Profile are never stored, so they are rebuilt on every
        /// visit.
        /// </summary>
        readonly Dictionary<int, JuryBasePage> _cachedMenuPages = new Dictionary<int, JuryBasePage>();

        public MenuDrawerMasterDetailPage()
        {
            // Hides the navigation bar of any NavigationPage that hosts this drawer, so only the
            // Detail page's own chrome is shown.
            NavigationPage.SetHasNavigationBar(this, false);	
            
            InitializeComponent();

            MasterPage.MenuItemTappedAction += OnMenuItemTapped;

            MasterPage.LogoutButtonTappedAction += OnLogOutButtonTapped;

            // Keeps the menu's open or closed state in step with the drawer, whether it moved by a
            // swipe, a tap or code.
            IsPresentedChanged += (sender, args) => 
            {
                MasterPage.IsMenuDrawerOpenCloseStateChanged(IsPresented);
            };

            // The first Detail is chosen here in the constructor, before OnAppearing runs. A first
            // login starts on HowItWorks, a returning user on MyCases and a guest on AllCases.
            SetInitialPageAsPerLoginStatus();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            //Subscribe to the Messages at this point only
            InitMessageEventSubscriptions();

            if(JuryAppUtils.IsIOS)
            {
                //Update Safe Area Insets if not already, else do the mentioned calculations
                if (App.IsIOSInsetsCalculated)
                {
                    //Set Safe Area in Pages as needed (Doing as needed, to resolve the Ambiguity of iOS SafeArea calculation
                    SetSafeAreaForIOSDevices();
                }
                else
                {
                    // Here we are removing the bottom part which makes the page width as expected.
                    var _iosSafeAreas = On<Xamarin.Forms.PlatformConfiguration.iOS>().SafeAreaInsets();
                    // The bottom inset is zeroed so pages keep the expected width. The result is
                    // computed once per app run and shared through the application resources.
                    _iosSafeAreas.Bottom = 0;

                    // Other pages can read this resource, so the key name must stay in step with
                    // its users.
                    Application.Current.Resources["SafeAreaInsets"] = _iosSafeAreas;

                    App.IsIOSInsetsCalculated = true;

                    //Set Safe Area in Pages as needed (Doing as needed, to resolve the Ambiguity of iOS SafeArea calculation
                    SetSafeAreaForIOSDevices();
                }


                // On iOS, a logged-out user cannot swipe the drawer open. Any other menu access
                // then goes through the MenuDrawerClick message.
                if (!Settings.IsLoggedIn)
                {
                    IsGestureEnabled = false;
                }                
                else
                {
                    IsGestureEnabled = true;
                }
            }
            
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            MessagingCenter.Unsubscribe<EventArgs>(this, "MenuDrawerClick");
        }
        
        public void SetSelectedMenu(MenuItems menuItem) => MasterPage.SetSelectedMenu(menuItem);

        public void SetBadgeCount(MenuItems menuItem, int count) => MasterPage.SetBadgeCountInMenu(menuItem, count);

        #region Private Methods

        private void InitMessageEventSubscriptions()
        {
            // This runs on every OnAppearing. OnDisappearing removes the MenuDrawerClick
            // subscription, so the next appearance can add it again.
            MessagingCenter.Subscribe<EventArgs>(this, "MenuDrawerClick", (args) =>
            {
                // Toggles the drawer, so the same message both opens and closes it.
                IsPresented = !IsPresented;
            });

            MessagingCenter.Subscribe<EventArgs>(this, "SessionExpired", (args) =>
            {
                ShowSessionExpired();
            });
        }
        
        private void SetInitialPageAsPerLoginStatus()
        {
            if(Settings.IsLoggedIn)
            {
                if(Settings.IsFirstLogin)
                {
                    //Users First Login
                    SetDetailPage(MenuItems.HowItWorks);
                }else
                {
                    //User Already Logged In
                    SetDetailPage(MenuItems.MyCases);
                }
            }else
            {
                //User is Not Logged In
                SetDetailPage(MenuItems.AllCases);
            }
        }

        async Task ShowSessionExpired()
        {
            //Prevent Duplicate popups even if received more time.
            if (!isSessionExpiredMessageReceived)
            {
                // The flag is set before any await, so SessionExpired messages that arrive while
                // the popups close or the login details clear are ignored. It is never reset, so
                // this page instance shows the expiry flow only once.
                isSessionExpiredMessageReceived = true;

                // IMPORTANT : As of now we have a simple popup which removes the stacked dialogues from popup library only to erase data and show login page, 
                // but not handled any other pushed pages if any from other pages.

                //Popup may not have opened when session gets expired, so wrapping in Try
                try
                {
                    // PopAllAsync can throw when no popup is on the stack, so any failure is
                    // swallowed and the logout continues.
                    await PopupNavigation.Instance.PopAllAsync(animate: true);
                }
                catch { }

                //Important to wait for previous block to get Executed as it makes trimming of current page happen
                await JuryAppUtils.ClearLogInDetails();
                
                // Replacing MainPage discards this page and its cached pages. It is posted to the
                // main thread because the message may be raised off the UI thread.
                Device.BeginInvokeOnMainThread(() =>
                {
                    //This would have been done in App.cs earlier but not working somehow
                    Application.Current.MainPage = new NavigationPage(new Login());
                });
            }
        }

        async void OnMenuItemTapped(MenuItemData menuItem)
        {
            if (menuItem == null)
                return;

            //This is to mimic the normal flick and open delay
            IsPresented = false;
            // Lets the drawer finish closing before the Detail swap, so the two animations do not
            // overlap.
            await Task.Delay(225);
            
            SetDetailPage(menuItem.MenuType);
        }

        private void SetDetailPage(MenuItems menuItem)
        {
            var unqItemID = (int)menuItem;

            //This Would Cache Up To Date Visited Pages, Which Prevent Multiple Page Calls On Every Gesture Swipe
            if (!_cachedMenuPages.TryGetValue(unqItemID, out _))
            {
                switch (menuItem)
                {
                    case MenuItems.MyCases:
                        {
                            _cachedMenuPages.Add(unqItemID, new MyCases());
                            break;
                        }

                    case MenuItems.AllCases:
                        {
                            _cachedMenuPages.Add(unqItemID, new AllCases());
                            break;
                        }

                    case MenuItems.Invitations:
                        {
                            //NOTE : For Invitations we are not caching as it is from Notification badge tap and should be fresh all time.
                            Detail = new Invitations();
                            return;
                        }

                    case MenuItems.Notifications:
                        {
                            //NOTE : For Notifications we are not caching as it is from Notification badge tap and should be fresh all time.
                            Detail = new Notifications();
                            return;
                        }

                    case MenuItems.MyProfile:
                        {
                            //NOTE : For Profile we are not caching as it is from Profile icon tap and should be fresh all time.
                            Detail = new Profile();
                            return;
                        }

                    case MenuItems.Settings:
                        {
                            _cachedMenuPages.Add(unqItemID, new SettingsPage());
                            break;
                        }

                    case MenuItems.HowItWorks:
                        {
                            _cachedMenuPages.Add(unqItemID, new HowItWorks());
                            break;
                        }

                    default:
                        break;
                }
            }

            // Reached only for the cached cases, including pages created just above. Revisiting a
            // menu item reuses the same page instance.
            var intendedPage = _cachedMenuPages[unqItemID];

            if (intendedPage != null)
            {
                Detail = intendedPage;
            }
        }


        //On LogOut Button Tap
        private void OnLogOutButtonTapped()
        {
            //Close Menu Drawer
            IsPresented = !IsPresented;
        }

        private void SetSafeAreaForIOSDevices()
        {
            //Set Safe Area Insets As Padding In Page By This
            this.Padding = (Thickness)(Application.Current.Resources["SafeAreaInsets"]);
        }

        #endregion
    }
}
