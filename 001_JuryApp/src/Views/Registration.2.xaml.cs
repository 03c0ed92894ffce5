using System;
using JuryApp.Core.ResourceFiles;
using JuryApp.Core.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static JuryApp.Core.ViewModels.RegistrationViewModel;
namespace JuryApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Registration : BaseView
    {
        /// <summary>
        /// Builds the sign-up page for the given jury user, prefilling the view model with the
        /// email address and Facebook id passed in.
        /// </summary>
        public Registration (int jury_user_id, string emailAddress, long facebookID)
        {
            InitializeComponent ();

            var ViewModel = new RegistrationViewModel((IView)this);
            ViewModel.AlertNotificationOne += AlertFromRegistrationVM;
            ViewModel.JuryUserID = jury_user_id;
            ViewModel.FacebookEmailAddress = emailAddress;
            ViewModel.FacebookId = facebookID;
            // Binding context is set only after the view model's fields are assigned, so bindings
            // read the filled values.
            this.BindingContext = ViewModel;
            
            FillPickerData();
            ImageBack.Source = ImageSource.FromFile("icBackBK");
            ProfileImage.Source = ImageSource.FromFile("icd_registration_profile");


            PickerStates.IndexChanged += (sender, e) =>
            {
                // Shows the chosen state as the entry's placeholder; assumes a selection exists
                // when the index changes.
                StatePlaceholderLabel.Placeholder = PickerStates.SelectedItem.ToString();
                StatePlaceholderLabel.Unfocus();
                PickerStates.Unfocus();

            };

            FirstNameEntry.EntryCompleted += JumpToFocus;
            LastNameEntry.EntryCompleted += JumpToFocus;
            UserNameEntry.EntryCompleted += JumpToFocus;
            AddressEditor.EntryCompleted += JumpToFocus;
            CityEntry.EntryCompleted += JumpToFocus;

            // The scroll view height follows the page height on every resize, keeping the form
            // scrollable inside the visible area.
            this.SizeChanged += ResizeScreenContent;
        }

        void ResizeScreenContent(object sender, EventArgs e)
        {
            mainScrollView.HeightRequest = this.Height;
        }

        void FillPickerData()
        {

        }

        void JumpToFocus(object sender, EventArgs e)
        {

        }
    }
}
