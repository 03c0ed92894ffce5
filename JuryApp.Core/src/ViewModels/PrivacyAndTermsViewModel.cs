/*
 * Gives a page its title, either the privacy policy or the terms and conditions, chosen once by
 * the constructor flag.
 */
using JuryApp.Core.Common;
using JuryApp.Core.Helpers;
using JuryApp.Core.Interfaces;
using JuryApp.Core.Models;
using JuryApp.Core.ViewModels;
using JuryApp.Core.ResourceFiles;
using Rg.Plugins.Popup.Services;

namespace JuryApp.Core.ViewModels
{
    public class PrivacyAndTermsViewModel : BaseViewModel
    {
        bool _isPrivacyPage;
        public string PageTitle { get; set; }

        public PrivacyAndTermsViewModel(IPage page, bool isPrivacyPage) : base(page)
        {
            _isPrivacyPage = isPrivacyPage;
            InitPage();
        }

        /// <summary>
        /// Runs from the constructor, so the title is set before any view reads it; PageTitle is a
        /// plain auto-property and raises no change notification.
        /// </summary>
        void InitPage()
        {
            if (_isPrivacyPage)
                PageTitle = AppResources.PrivacyPolicy;
            else
                PageTitle = AppResources.TermsAndConditionsTitle;
        }
    }
}
