/*
 * Settings page code-behind that builds its view model with the page itself, binds to it, and
 * forwards the notification switch's toggles to the view model's command.
 */
using JuryApp.Core.Interfaces;
using JuryApp.Core.ResourceFiles;
using JuryApp.Core.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace JuryApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SettingsPage : Base.JuryBasePage
    {
        public SettingsViewModel _settingsViewModel;
        public SettingsPage()
        {
            InitializeComponent();
            _settingsViewModel = new SettingsViewModel(this);
            BindingContext = _settingsViewModel;
        }

        void NotificationSwitch_Toggled(object sender, ToggledEventArgs e)
        {
            // The switch's new value in e is not passed on; the command is run with a null
            // parameter.
            _settingsViewModel.NotificationSwitch_Toggled.Execute(null);
        }

    }
}
