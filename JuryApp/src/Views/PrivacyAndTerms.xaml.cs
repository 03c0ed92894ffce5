/*
 * Shows either the privacy policy or the terms page in a web view, binds a view model built from
 * the same flag, and keeps its IsLoading flag true while the web view navigates.
 */
using System;
using JuryApp.Core.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using JuryApp.Views.Base;

namespace JuryApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PrivacyAndTerms : JuryBasePage
    {
        private PrivacyAndTermsViewModel _privacyAndTermsViewModel;
        /// <summary>
        /// The argument must be a boxed bool, or the casts throw.
        /// </summary>
        public PrivacyAndTerms(object isPrivacyPage)
        {
            InitializeComponent();
            _privacyAndTermsViewModel = new PrivacyAndTermsViewModel(this, (bool)isPrivacyPage);
            BindingContext = _privacyAndTermsViewModel;
            // A random query value from 10 to 4999 varies the URL between loads, so a cached copy
            // is less likely to be reused.
            var randomQuery = new Random().Next(10, 5000);
            if ((bool)isPrivacyPage)
                webviewPrivacyAndTerms.Source = "https://jury-portal.example/policy.html?" + randomQuery;
            else
                webviewPrivacyAndTerms.Source = "https://jury-portal.example/terms.html?" + randomQuery;
        }

        void WebviewTermsAndConditions_Navigating(object sender, WebNavigatingEventArgs e)
        {
            _privacyAndTermsViewModel.IsLoading = true;
        }

        void WebviewTermsAndConditions_Navigated(object sender, WebNavigatedEventArgs e)
        {
                // Clears the flag that Navigating set.
                _privacyAndTermsViewModel.IsLoading = false;
        }

    }
}
