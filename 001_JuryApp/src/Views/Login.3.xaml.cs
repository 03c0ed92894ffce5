using JuryApp.ViewModels.Base;
using JuryApp.ViewModels.Login;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JuryApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Login : BaseView
    {
        /// <summary>
        /// Each new page builds its own LoginViewModel, so no sign-in state carries over.
        /// </summary>
        public Login()
        {
            InitializeComponent();

            // Set after InitializeComponent so XAML bindings resolve against this view model.
            BindingContext = new LoginViewModel();
        }
    }
}
