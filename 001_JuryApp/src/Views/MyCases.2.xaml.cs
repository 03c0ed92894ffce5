using FFImageLoading.Forms;
using JuryApp.ViewModels;
using JuryApp.Views.Base;
using JuryApp.Views.Popups;
using JuryGR.Models;
using JuryGR.Service.Interface.Court;
using JuryGR.Service.Interface.Email;
using JuryGR.Services.Interface;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;

namespace JuryApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MyCases : JuryBasePage
    {
        /// <summary>
        /// Each page instance gets its own MyCasesViewModel.
        /// </summary>
        public MyCases()
        {
            InitializeComponent();
            // Set after InitializeComponent so the controls created from XAML exist before
            // bindings resolve against the view model.
            BindingContext = new MyCasesViewModel();
        }
    }
}
