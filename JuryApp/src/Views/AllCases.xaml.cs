/*
 * Xamarin.Forms page that binds to an AllCasesViewModel built with the page itself, and removes
 * focus from the top bar's search entry whenever the page appears.
 */
using JuryApp.Core.Interfaces;
using JuryApp.Core.ViewModels;
using JuryApp.Views.Base;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JuryApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AllCases : JuryBasePage
    {
        public AllCases()
        {
            InitializeComponent();
            // Set after InitializeComponent, so bindings declared in the XAML resolve against this
            // view model.
            BindingContext = new AllCasesViewModel(this);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            TopbarAllCase.UnfocusSearchEntry();
        }
    }
}
