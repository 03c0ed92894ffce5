/*
 * Xamarin.Forms page that builds a view model from itself and the given case, then binds its XAML
 * to that model.
 */
using JuryApp.Core.Models;
using JuryApp.Core.ViewModels;
using JuryApp.Views.Base;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JuryApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Clarification : JuryBasePage
    {
        public ClarificationViewModel _clarificationViewModel;

        public Clarification(Case caseDetail)
        {
            InitializeComponent();
            _clarificationViewModel = new ClarificationViewModel(this, caseDetail);
            // The XAML bindings resolve against this view model, which is created after
            // InitializeComponent has loaded the controls.
            BindingContext = _clarificationViewModel;
        }
    }
}
