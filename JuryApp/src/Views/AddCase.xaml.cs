/*
 * Drives the page for creating a case, or editing one when a Case is passed in. The constructor
 * builds an AddEditCaseViewModel, binds it, and hands it callbacks that move focus to a field or
 * open a popup. The defendant, phone-contact and juror popups get this page as their listener.
 * Their selections come back through the listener methods and go to the view model, which holds
 * all case state. Picked documents are checked against a 5 MB per-file and 20 MB total limit
 * before the view model adds them.
 */
using FFImageLoading.Forms;
using JuryApp.Controls;
using JuryApp.Core.Common;
using JuryApp.Core.Helpers;
using JuryApp.Core.Interfaces;
using JuryApp.Core.Models;
using JuryApp.Core.ResourceFiles;
using JuryApp.Core.ViewModels;
using JuryApp.Views.Base;
using Plugin.FilePicker;
using Plugin.FilePicker.Abstractions;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JuryApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddCase : JuryBasePage, IPhoneContactSelectionListener, IDefendarSelectionListener, IJurorSelectionListener
    {
        /// <summary>
        /// Single source of case state for the page; every listener callback and popup setup reads
        /// or updates the Case held here.
        /// </summary>
        private AddEditCaseViewModel _addEditCaseViewModel;
        /// <summary>
        /// Created on first open and reused afterwards, with only the selected defendant ID
        /// refreshed on each later open.
        /// </summary>
        private DefendantSelectionPopup _defendantSelectionPopUp;
        private PickJurorPopup _pickJurorPopup;
        /// <summary>
        /// Shared by the defendant and juror openers, so while one popup push is in progress a tap
        /// that would open either popup is ignored.
        /// </summary>
        private bool isButtonClicked = false;
        public AddCase(Case caseDetail = null)
        {
            InitializeComponent();
            // Item templates are assigned in code before the BindingContext is set.
            CollectionViewDocuments.ItemTemplate = CreateDocumentTemplate();
            JurorCollectionView.ItemTemplate = CreateJurorItemTemplate();
            NavigationPage.SetHasNavigationBar(this, false);
            _addEditCaseViewModel = new AddEditCaseViewModel(this, caseDetail);
            this.BindingContext = _addEditCaseViewModel;
            // These delegates let the view model move the user to a field; DefendantFocus and
            // JurorFocus open popups instead of focusing a control.
            _addEditCaseViewModel.CaseDetailsFocus = CaseDetailsFocus;
            _addEditCaseViewModel.RebuttalFocus = RebuttalFocus;
            _addEditCaseViewModel.RetributionFocus = RetributionFocus;
            _addEditCaseViewModel.TimeFrameFocus = TimeFrameFocus;
            _addEditCaseViewModel.DefendantFocus = DefendantFocus;
            _addEditCaseViewModel.JurorFocus = JurorFocus;
            _addEditCaseViewModel.JurorCountFocus = JurorCountFocus;
        }

        private async void OnOpenDefandantSelectionPopup(object sender, EventArgs e)
        {
            // In edit mode the defendant cannot be changed, so the tap is ignored.
            if (_addEditCaseViewModel.IsEdit)
            {
                return;
            }
            if (!isButtonClicked)
            {
                isButtonClicked = true;
                await OpenDefendantPopupScreen();
                // The flag is cleared only after PushAsync finishes. TimeSpan(100) is 100 ticks,
                // about 10 microseconds, so the reset runs on the next timer callback. Returning
                // false stops the timer after one run.
                Device.StartTimer(new TimeSpan(100), () =>
                {
                    isButtonClicked = false;
                    return false;
                });
            }
        }

        private async Task OpenDefendantPopupScreen()
        {
            if (_defendantSelectionPopUp == null)
            {
                // The page passes itself as listener, so OnDefendantSelected and
                // UserIdsToAvoidFromDefendantList are called back from the popup.
                _defendantSelectionPopUp = new DefendantSelectionPopup(this, _addEditCaseViewModel.Case.DefendantID);
            }
            else
            {
                _defendantSelectionPopUp.UpdateSelectedDefendantId(_addEditCaseViewModel.Case.DefendantID);
            }
            await PopupNavigation.Instance.PushAsync(_defendantSelectionPopUp);
        }

        private async void OnOpenJuroroSelectionPopup(object sender, EventArgs e)
        {
            // Has no guard of its own; OpenJurorPopupScreen applies the debounce flag.
            await OpenJurorPopupScreen();
        }

        void CaseDetailsFocus()
        {
            CaseDetailsEditor.Focus();
        }

        void RebuttalFocus()
        {
            RebutalEditor.Focus();
        }

        void RetributionFocus()
        {
            RetributionEditor.Focus();
        }

        private async Task PickAndShowFile(string[] fileTypes)
        {
            try
            {
                var file = await CrossFilePicker.Current.PickFile(fileTypes);
                if (file != null)
                {
                    // The size is in megabytes. For example, 3,145,728 bytes / 1024 / 1024 = 3.0.
                    // An empty data array stays at 0.
                    float fileSize = 0;
                    if (file.DataArray.Length != 0)
                    {
                        fileSize = ((file.DataArray.Length / 1024f) / 1024f);
                    }
                    // The check is strictly greater than, so a file of exactly 5 MB is accepted.
                    if (fileSize > 5)
                    {
                        await DisplayAlert(AppResources.AppTitle, AppResources.UploadSizeMessage, AppResources.OkButton);
                        return;
                    }
                    // The size is added to the running total before the check. If the total goes
                    // over 20 it is subtracted again, so a rejected file leaves the total
                    // unchanged (18 + 3 = 21 is rejected and the total returns to 18).
                    _addEditCaseViewModel.TotalSize += fileSize;
                    if (_addEditCaseViewModel.TotalSize > 20)
                    {
                        await DisplayAlert(AppResources.AppTitle, AppResources.UploadSizeTotalMessage, AppResources.OkButton);
                        _addEditCaseViewModel.TotalSize -= fileSize;
                        return;
                    }
                    // FileSize holds the megabyte value as text, not a byte count.
                    Document document = new Document() { DocumentPath = file.FilePath, DocumentName = file.FileName, DocumentDataArray = file.DataArray, FileSize = fileSize.ToString() };
                    _addEditCaseViewModel.AddCaseDocument(document);
                }
            }
            catch (Exception)
            {

            }
        }

        private async void OnOpenPhoneContactForDefendantSelectionPopup(object sender, EventArgs e)
        {
            if (_addEditCaseViewModel.IsEdit)
            {
                return;
            }
            // A Denied status gets one more request. If it is still denied, the user is offered
            // the app settings page, because the system may no longer show its own prompt.
            var requestResourceStatus = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Contacts);
            if (requestResourceStatus == PermissionStatus.Denied)
            {
                requestResourceStatus = (await CrossPermissions.Current.RequestPermissionsAsync(Permission.Contacts))[Permission.Contacts];
                if (requestResourceStatus == PermissionStatus.Denied)
                {
                    string yes = AppResources.Settings;
                    string no = AppResources.MaybeLater;
                    // The result is null when there is no current application or main page, and
                    // the method then returns without opening settings.
                    var answer = Application.Current?.MainPage?.DisplayAlert(AppResources.ReadContactsPermission,
                         AppResources.ReadContactsPermissionMessage,
                        yes, no);
                    if (answer == null)
                        return;
                    if (await answer)
                        CrossPermissions.Current.OpenAppSettings();

                    return;
                }
            }
            else if (requestResourceStatus != PermissionStatus.Granted)
            {
                // For statuses other than Denied or Granted, a rationale is shown first if the
                // platform asks for one. If the request result has no Contacts entry, execution
                // falls through and the popup still opens.
                if (await CrossPermissions.Current.ShouldShowRequestPermissionRationaleAsync(Permission.Contacts))
                {
                    await ShowAlert(AppResources.ReadContactsPermission, AppResources.ReadContactsPermissionMessage);
                }
                var results = await CrossPermissions.Current.RequestPermissionsAsync(Permission.Contacts);
                if (results.ContainsKey(Permission.Contacts))
                {
                    requestResourceStatus = results[Permission.Contacts];
                    if (requestResourceStatus != PermissionStatus.Granted)
                    {
                        await ShowAlert(AppResources.ReadContactsPermission, AppResources.ReadContactsDenied);
                        return;
                    }
                }
            }


            // A defendant entered as a phone contact has no DefendantID but has a mobile number.
            // That contact is passed to the popup in the list of contacts to avoid.
            List<PhoneContact> phoneContactsToAvoid = new List<PhoneContact>();
            if (!_addEditCaseViewModel.Case.DefendantID.HasValue && !string.IsNullOrWhiteSpace(_addEditCaseViewModel.Case.DefendantMobile))
            {
                phoneContactsToAvoid.Add(new PhoneContact() { PhoneContactName = _addEditCaseViewModel.Case.DefendantName, PhoneContactNumber = _addEditCaseViewModel.Case.DefendantMobile });
            }
            PhoneContactsSelectionPopUp phoneContactsSelectionPopUp = new PhoneContactsSelectionPopUp(phoneContactsToAvoid, 1, this);
            await PopupNavigation.Instance.PushAsync(phoneContactsSelectionPopUp);
        }

        void TimeFrameFocus()
        {
            VotingDatePicker.Focus();
        }

        async void DefendantFocus()
        {
            await OpenDefendantPopupScreen();
        }

        async void JurorFocus()
        {
            await OpenJurorPopupScreen();
        }

        void JurorCountFocus()
        {
            LabelNoOfJurors.Focus();
        }
        
        private async void CaseDetails_Focused(object sender, FocusEventArgs e)
        {
            // Scrolls the editor to the top of the scroll view when it gains focus, keeping it in
            // view.
            await AddCaseView.ScrollToAsync(CaseDetailsEditor, ScrollToPosition.Start, true);
        }

        private async Task OpenJurorPopupScreen()
        {
            // With no juror count chosen, the user is alerted before the debounce flag is checked
            // or set.
            if (_addEditCaseViewModel.Case.NumOfJurors == 0)
            {
                await ShowAlert(AppResources.AppTitle, AppResources.SelectNoOfJurors);
                return;
            }
            if (!isButtonClicked)
            {
                isButtonClicked = true;
                // The juror list comes from the current user's side of the case, and a null list
                // is replaced by an empty one so the popup always gets a list.
                List<Juror> jurors = _addEditCaseViewModel.Case.IsCurrentUserDefendant ? _addEditCaseViewModel.Case.DefendantJurorList : _addEditCaseViewModel.Case.PlaintiffJurorList;
                if (_pickJurorPopup == null)
                {
                    // The juror count and the private-case setting go to the popup on each open,
                    // so changes made on the page since the last open reach it.
                    _pickJurorPopup = new PickJurorPopup(this, jurors ?? new List<Juror>(), _addEditCaseViewModel.Case.NumOfJurors, _addEditCaseViewModel.Case.IsPrivateCase);
                }
                else
                {
                    _pickJurorPopup.UpdateCaseRelatedData(jurors ?? new List<Juror>(), _addEditCaseViewModel.Case.NumOfJurors, _addEditCaseViewModel.Case.IsPrivateCase);
                }
                await PopupNavigation.Instance.PushAsync(_pickJurorPopup);
                Device.StartTimer(new TimeSpan(100), () =>
                {
                    isButtonClicked = false;
                    return false;
                });
            }
        }

        #region IJurorSelectionListener
        /// <summary>
        /// Called by the juror popup, which learns from this which users to exclude; the view model
        /// decides the list.
        /// </summary>
        public List<int> GetUserIdsToAvoidFromJurorList()
        {
            return _addEditCaseViewModel.GetUserIdsToAvoidFromJurorList();
        }

        public int GetPlaintiffId()
        {
            return _addEditCaseViewModel.Case.PlaintiffID;
        }

        public int? GetDefendantId()
        {
            return _addEditCaseViewModel.Case.DefendantID;
        }

        /// <summary>
        /// Called by the defendant popup after a selection, after which the view model updates the
        /// case.
        /// </summary>
        public void OnDefendantSelected(Defendant defendant)
        {
            _addEditCaseViewModel.OnDefendentSelected(defendant);
        }

        public List<int> UserIdsToAvoidFromDefendantList()
        {
            return _addEditCaseViewModel.UserIdsToAvoidFromDefendantList();
        }

        public void OnJurorsSelected(List<Juror> jurorList)
        {
            _addEditCaseViewModel.OnJurorsSelected(jurorList);
        }

        #endregion

        /// <summary>
        /// Handle_s the tapped date picker
        /// </summary>
        public void Handle_Tapped_DatePicker(object sender, EventArgs e)
        {

            // Unfocusing first makes Focus raise the picker again even when it already has focus.
            if (VotingDatePicker.IsFocused)
            {
                VotingDatePicker.Unfocus();
            }
            VotingDatePicker.Focus();
        }

        /// <summary>
        /// Handle_s the document picker
        /// </summary>
        /// <param name="sender">The sender</param>
        /// <param name="args">The args</param>
        public async void Handle_DocumentPicker(object sender, EventArgs args)
        {
            await PickAndShowFile(new[] { "application/pdf", "application/msword", "text/*", "video/*", "image/*", "movie/*", "application/vnd.openxmlformats-officedocument.wordprocessingml.document" });
        }

        /// <summary>
        /// Called by the phone contacts popup. The view model turns the chosen contacts into case
        /// data.
        /// </summary>
        public void OnPhoneContactsSelected(List<PhoneContact> phoneContacts)
        {
            _addEditCaseViewModel.OnPhoneContactsSelected(phoneContacts);
        }

        
    }
}
