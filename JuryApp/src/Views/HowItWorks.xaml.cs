/*
 * Code-behind for a page that creates and binds its own view model, then sets the model's
 * IsLoading flag while the web view is navigating.
 */
namespace JuryApp.Views
{
    using JuryApp.Core.ResourceFiles;
    using JuryApp.Core.ViewModels;
    using JuryApp.Views.Base;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HowItWorks : JuryBasePage
    {
        HowItWorksViewModel _howItWorksViewModel;

        public HowItWorks()
        {
            InitializeComponent();
            // The page passes itself to its view model, and the field keeps the model reachable
            // from the web view handlers.
            _howItWorksViewModel = new HowItWorksViewModel(this);
            BindingContext = _howItWorksViewModel;
        }

        void WebviewTermsAndConditions_Navigating(object sender, WebNavigatingEventArgs e)
        {
            _howItWorksViewModel.IsLoading = true;
        }

        void WebviewTermsAndConditions_Navigated(object sender, WebNavigatedEventArgs e)
        {
            // Clears the flag that the Navigating handler set when this navigation began.
            _howItWorksViewModel.IsLoading = false;
        }
       
    }
}
