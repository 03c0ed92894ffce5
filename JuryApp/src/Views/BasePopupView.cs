/*
 * Base popup page that forwards appearing and disappearing to a BaseViewModel binding context and
 * implements IPage navigation and dialogs on top of the page's Navigation stack. Lifecycle hooks
 * call the base page first, then the view model. The pop helpers turn animation off on Android.
 * OpenDocument uses Xamarin.Essentials Launcher, sending Word-style files through a web viewer
 * link.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using System.Web;
using JuryApp.Core.Common;
using JuryApp.Core.Helpers;
using JuryApp.Core.Interfaces;
using JuryApp.Core.ResourceFiles;
using JuryApp.Core.ViewModels;
using Rg.Plugins.Popup.Pages;
using Xamarin.Essentials;
using Xamarin.Forms;
namespace JuryApp.Views
{
    public class BasePopupView : PopupPage, IPage
    {
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Only a binding context derived from BaseViewModel gets these calls; a null or other
            // context is skipped. The synchronous hook runs before the async one.
            if (BindingContext is BaseViewModel baseViewModel)
            {
                baseViewModel.OnViewAppearing();
                baseViewModel.OnViewAppearingAsync();
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            if (BindingContext is BaseViewModel baseViewModel)
            {
                // Mirrors OnAppearing, so the view model sees both ends of each visible period.
                baseViewModel.OnViewDisappearing();
            }
        }

        public Task NavigateTo(PageEnum pageEnum, object parameter, bool animated)
        {
            try
            {
                if (JuryAppUtils.IsAndroid)
                {
                    animated = false;
                }
                
                return Task.FromResult(0);
            }
            catch (Exception)
            {
                return Task.FromResult(0);
            }
        }

        /// <summary>
        /// Defaults to an animated transition, which the three-argument overload drops on Android.
        /// </summary>
        public Task NavigateTo(PageEnum pageEnum, object parameter = null)
        {
            return NavigateTo(pageEnum, parameter, true);
        }

        public Task PopModal()
        {
            return Navigation.PopModalAsync();
        }

        public Task PopPage()
        {
            // An exception thrown synchronously by the pop is swallowed and a completed task is
            // returned instead.
            try
            {
                return PopPage(true);
            }
            catch (Exception)
            {
                // ignored
            }
            return Task.FromResult(0);
        }

        public Task PopPage(bool animated)
        {
            // On Android pops are never animated, whatever the caller passes.
            if (JuryAppUtils.IsAndroid)
            {
                animated = false;
            }

            return Navigation.PopAsync(animated);
        }

        /// <summary>
        /// Stops at the first pop that throws and drops the error. The result is false when fewer
        /// than count pages were removed.
        /// </summary>
        public async Task<bool> PopPages(int count)
        {
            try
            {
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

        public void RemovePage(IPage page)
        {
            // Only IPage objects that are Xamarin.Forms pages can be removed; any others are
            // ignored.
            if (page is Page thePage)
            {
                Navigation.RemovePage(thePage);
            }
        }

        public void SetStartPage(PageEnum pageEnum)
        {

        }

        public async Task ShowAlert(string title, string message)
        {
            await DisplayAlert(title, message, AppResources.OkButton);
        }

        public Task<bool> ShowConfirmAlert(string title, string message)
        {
            // Resolves true when the user taps Yes. These labels are fixed text, not resource
            // strings.
            return DisplayAlert(title, message, "Yes", "No");
        }

        public async Task OpenDocument(string filePath)
        {
            string extension = Path.GetExtension(filePath);
            int? index = extension?.IndexOf("?");
            if (index > 1)
            {
                extension = extension.Substring(0, index.Value);
            }

            // Availability is checked on the raw path, before any rewrite.
            if (await Launcher.CanOpenAsync(filePath))
            {
                string filePathToOpen = filePath;
                // Matches ".doc", ".docx" or any extension containing "doc"; a null extension
                // counts as no match.
                if (extension?.Contains("doc") ?? false)
                {
                    filePathToOpen = $"https://drive.google.com/viewerng/viewer?embedded=true&url={HttpUtility.UrlEncode(filePathToOpen)}";
                }

                await Launcher.OpenAsync(filePathToOpen);
            }
            else
            {
                // The trimmed extension fills the resource message's placeholder.
                await ShowAlert(AppResources.AppTitle, string.Format(AppResources.NoSuitableAppInstalled, extension));
            }
        }
    }
}
