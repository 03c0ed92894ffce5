/*
 * Shows a popup for picking jurors, bound to a PickJurorPopUpViewModel that receives this popup,
 * the selection listener, the jurors already chosen, the juror limit and the private-case flag.
 * The save and cancel handlers run the view model's save command or pop the popup. The contacts
 * handler checks and requests the contacts permission, then opens a phone-contact popup sized to
 * the free juror slots. That popup reports its picks back through OnPhoneContactsSelected, which
 * hands them to the view model.
 */
using FFImageLoading.Forms;
using JuryApp.Core.Interfaces;
using JuryApp.Core.Helpers;
using JuryApp.Core.Models;
using JuryApp.Core.ResourceFiles;
using JuryApp.Core.ViewModels;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JuryApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PickJurorPopup : BasePopupView, IPhoneContactSelectionListener
    {
        PickJurorPopUpViewModel _pickJurorPopUpViewModel;
        private IJurorSelectionListener _jurorSelectionListener;
        /// <summary>
        /// Juror limit for the case, used to work out how many contacts may still be picked;
        /// UpdateCaseRelatedData keeps it in step with the view model.
        /// </summary>
        private int _noOfJurors;

        public PickJurorPopup(IJurorSelectionListener jurorSelectionListener, List<Juror> selectedJurorList, int noOfJurors, bool isPrivateCase)
        {
            InitializeComponent();
            _jurorSelectionListener = jurorSelectionListener;
            _noOfJurors = noOfJurors;
            _pickJurorPopUpViewModel = new PickJurorPopUpViewModel(this, jurorSelectionListener, selectedJurorList, noOfJurors, isPrivateCase);
            BindingContext = _pickJurorPopUpViewModel;

        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Paired with the reset message sent on disappearing, so the soft-input setting
            // changes only while this popup is shown.
            MessagingCenter.Send(EventArgs.Empty, "SoftInputAdjustNothing");
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            MessagingCenter.Send(EventArgs.Empty, "SoftInputReset");
        }
        private async void OnSave(object sender, EventArgs e)
        {
            // Checking CanExecute first means a save the command rejects is skipped quietly rather
            // than run.
            if (_pickJurorPopUpViewModel.SaveJurorsCommand.CanExecute(null))
            {
                _pickJurorPopUpViewModel.SaveJurorsCommand.Execute(null);
            }
        }

        private async void OnCancel(object sender, EventArgs e)
        {
            await PopupNavigation.Instance.PopAsync();
        }


        private async void OnOpenPhoneContactSelectionPopup(object sender, EventArgs e)
        {
            var permissionStatus = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Contacts);

            // A denied status gets one more request; if it is still denied, the user is offered
            // the app settings, and the handler returns whichever button is chosen.
            if (permissionStatus == PermissionStatus.Denied)
            {
                var permissionResults = await CrossPermissions.Current.RequestPermissionsAsync(Permission.Contacts);
                permissionStatus = permissionResults[Permission.Contacts];

                if (permissionStatus == PermissionStatus.Denied)
                {
                    var alertTask = Application.Current?.MainPage?.DisplayAlert(AppResources.ReadContactsPermission, AppResources.ReadContactsPermissionMessage, AppResources.Settings, AppResources.MaybeLater);
                    // With no main page there is nowhere to show the alert, so the handler stops.
                    if (alertTask == null)
                        return;

                    if (await alertTask)
                    {
                        CrossPermissions.Current.OpenAppSettings();
                    }

                    return;
                }
            }
            else if (permissionStatus != PermissionStatus.Granted)
            {
                if (await CrossPermissions.Current
                              .ShouldShowRequestPermissionRationaleAsync(
                                  Permission.Contacts))
                {
                    //Show user why we need this permission
                    await ShowAlert(AppResources.ReadContactsPermission,AppResources.ReadContactsPermissionMessage);
                }

                var results = await CrossPermissions.Current.RequestPermissionsAsync(Permission.Contacts);
                if (results.ContainsKey(Permission.Contacts))
                {
                    permissionStatus = results[Permission.Contacts];

                    if (permissionStatus != PermissionStatus.Granted)
                    {
                        await ShowAlert(AppResources.ReadContactsPermission, AppResources.ReadContactsDenied);
                        return;
                    }
                }
            }

            // Jurors without a JurorId are treated as earlier phone-contact picks and turned back
            // into PhoneContact entries so the contacts popup can receive them.
            var phoneContactsList = _pickJurorPopUpViewModel.SelectedJurorList?.Where(j => !j.JurorId.HasValue)?.Select(s => new PhoneContact() { PhoneContactName = s.JurorUserName, PhoneContactNumber = s.Phone })?.ToList();
            if (phoneContactsList == null)
                phoneContactsList = new List<PhoneContact>();

            // Those phone-contact jurors are added back because they are handed to the contacts
            // popup with the count; for example, a limit of 5 with 4 selected, 1 from contacts,
            // gives 5 - 4 + 1 = 2.
            var leftNumberOfJurors = _noOfJurors - _pickJurorPopUpViewModel.SelectedJurorList.Count + phoneContactsList.Count;
            if (leftNumberOfJurors <= 0)
            {
                await ShowAlert(AppResources.AppTitle, AppResources.AddJurorFromContactsNotAvailable);
                return;
            }

            var phoneContactsSelectionPopUp = new PhoneContactsSelectionPopUp(phoneContactsList, leftNumberOfJurors, this);
            await PopupNavigation.Instance.PushAsync(phoneContactsSelectionPopUp);
        }

        public List<int> UserIdsToAvoidFromDefendantList()
        {
            // Builds a new empty list on each call, so no user IDs are excluded.
            return new List<int>();
        }

        public void OnPhoneContactsSelected(List<PhoneContact> phoneContacts)
        {
            _pickJurorPopUpViewModel.OnJurorsFromPhoneContactsSelected(phoneContacts);
        }

        public void UpdateCaseRelatedData(List<Juror> list, int numOfJurors, bool isPrivateCase)
        {
            // Updated before the view model so a later contacts request counts free slots against
            // the new limit.
            _noOfJurors = numOfJurors;
            _pickJurorPopUpViewModel.UpdateCaseRelatedData(list, numOfJurors,isPrivateCase);
        }
    }
}
