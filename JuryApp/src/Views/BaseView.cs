/*
 * Base page that the app's screens derive from. It wraps Xamarin.Forms navigation, alerts, action
 * sheets and document opening, and maps a PageEnum value plus a loosely typed parameter to a
 * concrete page. The constructor hides the navigation bar and applies safe-area padding. On iOS
 * the first pages wait for the platform to report its insets, then store them in the shared app
 * resource "SafeAreaInsets" for every later page. Appearing and disappearing events are forwarded
 * to a BaseViewModel binding context. Push notifications run through HandlingPushMessages, which
 * updates badges and refresh flags and then opens the matching screen or refreshes the one already
 * shown.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Services;
using JuryApp.Core.Common;
using JuryApp.Core.Helpers;
using JuryApp.Core.Interfaces;
using JuryApp.Core.Models;
using JuryApp.Core.ResourceFiles;
using JuryApp.Core.ViewModels;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Application = Xamarin.Forms.Application;
using MasterDetailPage = Xamarin.Forms.MasterDetailPage;
using NavigationPage = Xamarin.Forms.NavigationPage;
using Page = Xamarin.Forms.Page;

namespace JuryApp.Views
{
    public class BaseView : ContentPage, IPage
    {
        #region Constructor
        /// <summary>
        /// Every page starts without a navigation bar; a subclass that wants one must call
        /// HasNavigationBar(true) itself. Safe-area padding is either applied here or deferred
        /// until iOS reports its insets.
        /// </summary>
        public BaseView()
        {
            HasNavigationBar(false);
            InitSafeAreaSettingForIOSDevices();
        }

        /// <summary>
        /// PushModalAsync sets this on the pushed page and PopModal clears it. On Android,
        /// OnBackButtonPressed reads it to close the modal instead of popping the navigation stack.
        /// </summary>
        public bool IsPopupActive { get; set; }

        public void HasNavigationBar(bool hasNavigation)
        {
            NavigationPage.SetHasNavigationBar(this, hasNavigation);
        }

        public async Task ShowAlert(string title, string message)
        {
            await DisplayAlert(title, message, AppResources.OkButton);
        }

        /// <summary>
        /// Compares the runtime platform string. NavigateTo and the back-button handler use this
        /// property, while PopPage uses JuryAppUtils.IsAndroid instead.
        /// </summary>
        public static bool IsAndroid { get => Device.RuntimePlatform == Device.Android; }
        #endregion

        #region Common Methods
        public Task<bool> ShowConfirmAlert(string title, string message)
        {
            return ShowConfirmAlert(title, message, AppResources.YesButton, AppResources.NoButton);
        }

        public Task<bool> ShowConfirmAlert(string title, string message, string positiveButton, string negativeButton)
        {
            return DisplayAlert(title, message, positiveButton, negativeButton);
        }
        /// <summary>
        /// Only an exception thrown while starting the pop is swallowed, and a completed task is
        /// returned in its place. A failure inside the returned task still reaches the awaiting
        /// caller.
        /// </summary>
        public Task PopPage()
        {
            try
            {

                return PopPage(true);
            }
            catch (Exception)
            {
            }
            return Task.FromResult(0);
        }

        public Task PopPage(bool animated)
        {
            // On Android, animation is switched off whatever the caller asked for.
            if (JuryAppUtils.IsAndroid)
            {
                animated = false;
            }

            return Navigation.PopAsync(animated);
        }

        public Task PopModal()
        {
            // Clears the flag on the page this is called on, so it is meant to be called on the
            // modal page itself.
            IsPopupActive = false;

            return Navigation.PopModalAsync();
        }

        public Task PushModalAsync(BaseView page)
        {
            // The flag goes on the pushed page, because that page's own back-button handler
            // decides whether to pop a modal.
            page.IsPopupActive = true;
            return Navigation.PushModalAsync(page);
        }

        public void RemovePage(IPage page)
        {
            Page targetPage = page as Page;
            if (targetPage != null)
            {
                Navigation.RemovePage(targetPage);
            }
        }

        public void RemovePage(string title)
        {
            // Only the first stack entry whose Title equals the given string is removed. If no
            // page matches, nothing happens.
            var toRemove = Navigation.NavigationStack.FirstOrDefault(x => x.Title == title);
            if (toRemove != null)
            {
                Navigation.RemovePage(toRemove);
            }
        }

        public void RemovePageUpToHome()
        {
            // Keeps index 0 (the root) and the last entry (the current page), and removes
            // everything between them from the top down so the remaining indices stay valid. For
            // example, with [A,B,C,D,E] the loop removes D (i=3), then C, then B, leaving [A,E].
            // With two pages or fewer the loop does not run.
            for (int i = Navigation.NavigationStack.Count - 2; i >= 1; i--)
            {
                Navigation.RemovePage(Navigation.NavigationStack[i]);
            }
        }

        #endregion

        #region IAppPage Methods

        /// <summary>
        /// Each case casts the parameter to the type its page needs. A wrong type throws
        /// InvalidCastException, which the catch below turns into a completed task, so no
        /// navigation happens. A null parameter passes a cast to a reference type unchanged.
        /// </summary>
        public Task NavigateTo(PageEnum pageEnum, object parameter, bool animated)
        {
            try
            {
                if (IsAndroid)
                {
                    animated = false;
                }
                switch (pageEnum)
                {
                    // Menu
                    case PageEnum.Home:
                        return Navigation.PushAsync(new MenuDrawerMasterDetailPage(), animated);
                    case PageEnum.Login:
                        return Navigation.PushAsync(new Login(), animated);
                    case PageEnum.Registration:
                        // Registration and RegistrationFB build the same page from a
                        // FacebookProfileDetail, while RegistrationApple uses the AppleAccount
                        // constructor.
                        return Navigation.PushAsync(new Registration((FacebookProfileDetail)parameter), animated);
                    case PageEnum.RegistrationFB:
                        return Navigation.PushAsync(new Registration((FacebookProfileDetail)parameter), animated);
                    case PageEnum.RegistrationApple:
                        return Navigation.PushAsync(new Registration((AppleAccount)parameter), animated);
                    case PageEnum.ForgotPassword:
                        return Navigation.PushAsync(new ForgotPassword(), animated);
                    case PageEnum.ChangePassword:
                        return Navigation.PushAsync(new ChangePassword(), animated);
                    case PageEnum.ProceedToPay:
                        return Navigation.PushAsync(new ProceedToPay((List<Payment>)parameter), animated);
                    case PageEnum.AddCase:
                        // AddCase receives null for a new case; EditCase below reuses the same
                        // page with an existing Case.
                        return Navigation.PushAsync(new AddCase(null), animated);
                    case PageEnum.EditCase:
                        return Navigation.PushAsync(new AddCase((Case)parameter), animated);
                    case PageEnum.Notification:
                        return Navigation.PushAsync(new Notifications(), animated);
                    case PageEnum.InvitationFilter:
                        // The filter popup goes on the Rg.Plugins popup stack, not the page
                        // navigation stack. The parameter must be a tuple of the listener to
                        // notify and the currently selected filters.
                        var notificationParams = (Tuple<IFilterSelectionListener, List<Filter>>)parameter;
                        return PopupNavigation.Instance.PushAsync(new CaseFilterPopup(notificationParams.Item1, notificationParams.Item2), animated);
                    case PageEnum.Profile:
                        return Navigation.PushAsync(new Profile(), animated);
                    case PageEnum.CaseDetail:
                        // Accepts either a Case object or a boxed int case id. Any other value,
                        // including null, completes without navigating.
                        var caseObj = parameter as Case;
                        if (caseObj != null)
                            return Navigation.PushAsync(new CaseDetails(caseObj), animated);
                        else if (parameter is int)
                        {
                            return Navigation.PushAsync(new CaseDetails((int)parameter), animated);
                        }
                        else
                        {
                            return Task.FromResult(0);
                        }
                    case PageEnum.Clarification:
                        return Navigation.PushAsync(new Clarification((Case)parameter), animated);
                    case PageEnum.CaseFilter:
                        var tupleParams = (Tuple<IFilterSelectionListener, List<Filter>>)parameter;
                        // CaseFilter opens the same popup with the same tuple as InvitationFilter.
                        return PopupNavigation.Instance.PushAsync(new CaseFilterPopup(tupleParams.Item1, tupleParams.Item2), animated);
                    case PageEnum.PrivacyAndTerms:
                        // The parameter is passed on untyped; PrivacyAndTerms decides how to read
                        // it.
                        return Navigation.PushAsync(new PrivacyAndTerms(parameter), animated);
                    default:
                        return Task.FromResult(0);
                }
            }
            catch (Exception)
            {
            }
            return Task.FromResult(0);
        }

        public Task NavigateTo(PageEnum pageEnum, object parameter = null)
        {
            // Animation defaults to on, but the Android override in the three-argument overload
            // still turns it off.
            return NavigateTo(pageEnum, parameter, true);
        }

        public void SetStartPage(PageEnum pageEnum)
        {

            switch (pageEnum)
            {
                case PageEnum.Home:
                    // Replaces the whole MainPage with a new NavigationPage, discarding the
                    // current stack. The push-notification helpers depend on this layout: a
                    // NavigationPage whose root is MenuDrawerMasterDetailPage. Only Home and Login
                    // are handled; any other value leaves MainPage unchanged.
                    Application.Current.MainPage = new NavigationPage(new MenuDrawerMasterDetailPage());
                    break;
                case PageEnum.Login:
                    Application.Current.MainPage = new NavigationPage(new Login());
                    break;

            }
        }

        /// <summary>
        /// Pops the pages
        /// </summary>
        /// <returns>The pages.</returns>
        /// <param name="count">Count of pages to be poped</param>
        public async Task<bool> PopPages(int count)
        {
            try
            {
                // Pops one page at a time and awaits each pop. If a pop throws, the pages already
                // popped stay popped and false is returned. A count of zero or less returns true
                // without popping anything.
                for (int i = 0; i < count; i++)
                {
                    await Navigation.PopAsync();
                }
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        public async Task<string> ShowActionSheet(string title, string cancel, string destructions, params string[] buttons)
        {
            // The returned string is the text of the button the user chose, as reported by
            // DisplayActionSheet.
            return await DisplayActionSheet(title, cancel, destructions, buttons);
        }

        public async Task OpenDocument(string filePath)
        {
            // For a URL, GetExtension can include the query string. For example, "a.docx?t=1"
            // yields ".docx?t=1"; IndexOf("?") is 5, which is greater than 1, so it is cut to
            // ".docx". A null extension gives a null index, the comparison is false, and nothing
            // is trimmed.
            var extension = System.IO.Path.GetExtension(filePath);

            var queryIndex = extension?.IndexOf("?");
            if (queryIndex > 1)
            {
                extension = extension.Substring(0, queryIndex.Value);
            }

            if (await Launcher.CanOpenAsync(filePath))
            {
                string filePathToOpen = filePath;
                // Any extension containing "doc", such as .doc or .docx, is opened through a web
                // document viewer. The original path is URL-encoded into the viewer's url query
                // parameter. Other files open directly.
                if (extension?.Contains("doc") == true)
                {
                    filePathToOpen = "https://drive.google.com/viewerng/viewer?embedded=true&url=" + System.Web.HttpUtility.UrlEncode(filePathToOpen);
                }
                await Launcher.OpenAsync(filePathToOpen);
            }
            else
            {
                // Shown when no app can open the path; the trimmed extension is inserted into the
                // message.
                await ShowAlert(AppResources.AppTitle, string.Format(AppResources.NoSuitableAppInstalled, extension));
            }
        }

        #endregion

        #region Override Methods
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Both hooks are called on every appearance. The async hook is not awaited, so the
            // page finishes appearing without waiting for it.
            if (BindingContext is BaseViewModel viewModel)
            {
                viewModel.OnViewAppearing();
                viewModel.OnViewAppearingAsync();
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            if (BindingContext is BaseViewModel viewModel)
            {
                viewModel.OnViewDisappearing();
            }
        }

        /// <summary>
        /// Returning true consumes the back press. On Android the checks run in order: an open
        /// modal is popped; a busy or loading view model blocks the press; a stack deeper than one
        /// uses the default pop; at the root page the app is closed through the ILocale platform
        /// service. Other platforms always use the default. Any exception is swallowed and false is
        /// returned, which leaves the press to the system.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            try
            {
                if (IsAndroid)
                {
                    if (IsPopupActive)
                    {
                        PopModal();
                        return true;
                    }

                    var viewModel = BindingContext as BaseViewModel;
                    if (viewModel.IsBusy || viewModel.IsLoading)
                    {
                        return true;
                    }

                    if (Navigation.NavigationStack.Count > 1)
                    {
                        return base.OnBackButtonPressed();
                    }

                    DependencyService.Get<ILocale>().CloseAndroidApplication();

                    return true;
                }

                return base.OnBackButtonPressed();
            }
            catch (Exception)
            {
            }
            return false;
        }

        /// <summary>
        /// On iOS, before any page has read the insets, this page subscribes and waits. Otherwise
        /// the stored resource is applied at once, so "SafeAreaInsets" must already exist in the
        /// app resources on every platform when a page is built.
        /// </summary>
        private void InitSafeAreaSettingForIOSDevices()
        {
            if (JuryAppUtils.IsIOS && !App.IsIOSInsetsCalculated)
            {
                PropertyChanged += OnPropertyChanged;
            }
            else
            {
                SetSafeAreaForIOSDevices();
            }
        }

        void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Runs only for the first SafeAreaInsets change. Unsubscribing and setting the shared
            // App flag make later pages skip the wait and read the stored value.
            if (e.PropertyName == "SafeAreaInsets")
            {
                PropertyChanged -= OnPropertyChanged;

                App.IsIOSInsetsCalculated = true;

                var thickness = this.On<Xamarin.Forms.PlatformConfiguration.iOS>().SafeAreaInsets();
                // The bottom inset is zeroed before storing, so pages get top and side padding but
                // no bottom padding.
                thickness.Bottom = 0;
                Application.Current.Resources["SafeAreaInsets"] = thickness;

                SetSafeAreaForIOSDevices();
            }
        }

        private void SetSafeAreaForIOSDevices()
        {
            Padding = (Thickness)Application.Current.Resources["SafeAreaInsets"];
        }
        #endregion

        #region Push Notification

        public void HandlingPushMessages(int notificationType, PushStructure _pushData)
        {
            // Runs on the main thread because it may show an alert and navigate. The notification
            // refresh flag is set even if the user declines or is logged out. When logged out,
            // nothing else happens.
            Device.BeginInvokeOnMainThread(async () =>
            {
                var isNavigationRequired = true;

                JuryAppSettings.SharedInstance.IsNotificationRefreshRequired = true;

                // Only a foreground notification asks the user; View returns true. A notification
                // opened from the background skips the prompt and keeps navigation on.
                if (!_pushData.IsFromBg)
                {
                    isNavigationRequired = await ShowConfirmAlert(AppResources.AppTitle, _pushData.Message, AppResources.View, AppResources.Close);
                }

                if (Settings.IsLoggedIn)
                {
                    if (_pushData.IsFromBg)
                    {
                        // Only background-opened notifications wait 1.5 seconds before badges are
                        // updated and navigation starts; foreground ones continue at once.
                        await Task.Delay(1500);
                    }

                    SetBadgesCount(_pushData);

                    // Switches on the type inside the payload. Clarification messages open the
                    // clarification screen. Voting results open case details. Invitation
                    // responses, new cases and case edits open the edit screen. Invitations open
                    // the invitations menu. Deletions and any unlisted type open notifications.
                    // Most groups also set a refresh flag, even when the user chose Close.
                    switch (_pushData.NotificationType)
                    {
                        case (int)NotificationType.JurorPostedQuery_ToPlaintiff:
                        case (int)NotificationType.DefendantReply_ToJuror:
                        case (int)NotificationType.PlaintiffReply_ToJuror:
                        case (int)NotificationType.JurorClarificationPosted_ToOtherJurors:
                        case (int)NotificationType.PlaintiffClarificatioAdded_ToOtherJurors:
                        case (int)NotificationType.DefendantClarificatioAdded_ToOtherJurors:
                        case (int)NotificationType.JurorPostedQuery_ToDefendant:
                            if (isNavigationRequired)
                            {
                                await NavigateToClarificationScreen(_pushData);
                            }

                            break;

                        case (int)NotificationType.VotingCompleted_ToPlaintiff:
                        case (int)NotificationType.VotingCompleted_ToJuror:
                        case (int)NotificationType.VotingCompleted_ToDefendant:
                        case (int)NotificationType.VotingCompleted_ToParticipants:
                            JuryAppSettings.SharedInstance.IsMyCaseRefreshRequired = true;
                            if (isNavigationRequired)
                            {
                                await NavigateToCaseDetailsScreen(_pushData);
                            }
                            break;

                        case (int)NotificationType.JurorAcceptInvitation_ToPlaintiff:
                        case (int)NotificationType.NewCaseAdded_ToDefendant:
                        case 16:
                        case (int)NotificationType.JurorAcceptInvitation_ToDefendant:
                        case (int)NotificationType.VotingReminder_ToParticipants:
                        case (int)NotificationType.JurorDeclainInvitation_ToPlaintiff:
                        case (int)NotificationType.JurorDeclainInvitation_ToDefendant:
                        case (int)NotificationType.PlaintiffEditCase:
                        case (int)NotificationType.DefendantEditCase:
                            JuryAppSettings.SharedInstance.IsMyCaseRefreshRequired = true;
                            if (isNavigationRequired)
                            {
                                await NavigateToCaseEditScreen(_pushData);
                            }
                            break;

                        case (int)NotificationType.JurorInvitation_ToJuror:
                        case 12:
                            JuryAppSettings.SharedInstance.IsInvitationRefreshRequired = true;
                            if (isNavigationRequired)
                            {
                                NavigateToInvitationScreen();
                            }
                            break;

                        case (int)NotificationType.CaseDeleted_ToJuror:
                        case (int)NotificationType.CaseDeleted_ToDefendant:
                            JuryAppSettings.SharedInstance.IsMyCaseRefreshRequired = true;
                            if (isNavigationRequired)
                            {
                                NavigateToNotificationScreen();
                            }
                            break;

                        default:
                            if (isNavigationRequired)
                            {
                                NavigateToNotificationScreen();
                            }
                            break;
                    }
                }
            });
        }

        private void SetBadgesCount(PushStructure _pushData)
        {
            // The counts are stored in Settings and also pushed to the menu drawer, which shows
            // them only when it is the root page.
            Settings.NotificationCount = _pushData.NotificationCount;
            Settings.InvitationCount = _pushData.InvitationCount;

            SetBadgeCount(MenuItems.Notifications, _pushData.NotificationCount);
            SetBadgeCount(MenuItems.Invitations, _pushData.InvitationCount);

        }

        private async Task NavigateToCaseEditScreen(PushStructure _pushData)
        {
            var navigation = Application.Current.MainPage as NavigationPage;
            // If the top page of the main stack is already an AddCase, the case is reloaded in
            // place instead of pushing a duplicate. The reload uses this page's own
            // BindingContext, so it happens only when that context is an AddEditCaseViewModel.
            if (navigation.CurrentPage is BaseView && (navigation.CurrentPage as BaseView).GetType() == typeof(AddCase))
            {
                var currentViewModel = BindingContext as AddEditCaseViewModel;
                currentViewModel?.RefreshCase(_pushData.CaseId);
            }
            else
            {
                // The pushed Case carries only the id; the edit page has to load the rest.
                var caseParams = new Case() { CaseID = _pushData.CaseId };
                await NavigateTo(PageEnum.EditCase, caseParams);
            }
        }

        private async Task NavigateToCaseDetailsScreen(PushStructure _pushData)
        {
            var navigation = Application.Current.MainPage as NavigationPage;
            // Same rule as the edit screen: an open CaseDetails is refreshed through this page's
            // view model, otherwise a Case holding only the id is pushed.
            if (navigation.CurrentPage is BaseView && (navigation.CurrentPage as BaseView).GetType() == typeof(CaseDetails))
            {
                var currentViewModel = BindingContext as CaseDetailsViewModel;
                currentViewModel?.RefreshCaseDetails(_pushData.CaseId);
            }
            else
            {
                var caseParams = new Case() { CaseID = _pushData.CaseId };
                await NavigateTo(PageEnum.CaseDetail, caseParams);
            }
        }

        private async Task NavigateToClarificationScreen(PushStructure _pushData)
        {

            var navigation = Application.Current.MainPage as NavigationPage;
            // An open Clarification page is refreshed through this page's ClarificationViewModel;
            // otherwise the clarification screen is pushed for the case id.
            if (navigation.CurrentPage is BaseView && (navigation.CurrentPage as BaseView).GetType() == typeof(Clarification))
            {
                var currentViewModel = BindingContext as ClarificationViewModel;

                currentViewModel?.RefreshClarifications(_pushData.CaseId);
            }
            else
            {
                var caseParams = new Case() { CaseID = _pushData.CaseId };
                await NavigateTo(PageEnum.Clarification, caseParams);
            }
        }

        private void NavigateToNotificationScreen()
        {
            JuryAppSettings.SharedInstance.IsNotificationRefreshRequired = true;
            var navigation = Application.Current.MainPage as NavigationPage;
            // Acts only when the top of the main stack is the menu master-detail page. If any
            // other page is on top, only the refresh flag above is set.
            if (navigation.CurrentPage is MasterDetailPage)
            {
                var masterPage = navigation.CurrentPage as MasterDetailPage;
                if (masterPage != null)
                {
                    // If the drawer already shows Notifications, OnViewAppearing is re-run on this
                    // page's view model to reload it. Otherwise the drawer switches to the
                    // Notifications menu item.
                    if ((masterPage.Detail as BaseView).GetType() == typeof(Notifications))
                    {
                        (BindingContext as BaseViewModel)?.OnViewAppearing();
                    }
                    else
                    {
                        SetMenuDetailPage(MenuItems.Notifications);
                    }
                }
                else
                {
                    SetMenuDetailPage(MenuItems.Notifications);
                }
            }
        }

        private void NavigateToInvitationScreen()
        {
            JuryAppSettings.SharedInstance.IsInvitationRefreshRequired = true;
            var navigation = Application.Current.MainPage as NavigationPage;
            if (navigation.CurrentPage is MasterDetailPage)
            {
                var masterPage = navigation.CurrentPage as MasterDetailPage;
                if (masterPage != null)
                {
                    // Same flow as the notifications helper, but for the Invitations detail page
                    // and menu item.
                    if ((masterPage.Detail as BaseView).GetType() == typeof(Invitations))
                    {
                        (BindingContext as BaseViewModel)?.OnViewAppearing();
                    }
                    else
                    {
                        SetMenuDetailPage(MenuItems.Invitations);
                    }
                }
                else
                {
                    SetMenuDetailPage(MenuItems.Invitations);
                }
            }
        }

        private void SetMenuDetailPage(MenuItems menuPage)
        {
            var navigation = Application.Current.MainPage as NavigationPage;
            if (navigation != null)
            {
                // Reaches the drawer through the root of the main NavigationPage, which
                // SetStartPage(Home) sets up. With a Login root or a different MainPage, nothing
                // changes.
                var rootMenu = navigation.RootPage as MenuDrawerMasterDetailPage;
                if (rootMenu != null)
                {
                    rootMenu.SetSelectedMenu(menuPage);
                }
            }
        }

        public void SetBadgeCount(MenuItems menuItem, int count)
        {
            var navigation = Application.Current.MainPage as NavigationPage;
            if (navigation != null)
            {
                // Same lookup as SetMenuDetailPage. Without the drawer as root the badge is not
                // shown, although the counts were already saved to Settings.
                var rootMenu = navigation.RootPage as MenuDrawerMasterDetailPage;
                if (rootMenu != null)
                {
                    rootMenu.SetBadgeCount(menuItem, count);
                }
            }
        }

        #endregion
    }
}
