/*
 * Lets the user pick phone numbers from the device contacts and hands the picks to a listener on
 * save. Contacts load in the background into a full list. Searching shows a filtered collection of
 * the same objects, so selection flags set through either collection are seen in both. Tapping a
 * contact either replaces the single selection or toggles it within a cap, and updates both the
 * flags and the selected-contacts list. Save passes that list on unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;
using JuryApp.Core.Common;
using JuryApp.Core.Interfaces;
using JuryApp.Core.Models;
using Plugin.ContactService;
using Plugin.ContactService.Shared;
using JuryApp.Core.Helpers;
using JuryApp.Core.ResourceFiles;
using System.Threading.Tasks;
using System.Collections.ObjectModel;

namespace JuryApp.Core.ViewModels
{
    public class PhoneContactsSelectionviewModel : BaseViewModel
    {
        readonly IPhoneContactSelectionListener _phoneContactSelectionListener = null;
        ObservableCollection<PhoneContact> _phoneContactList;
        /// <summary>
        /// Holds the full deduplicated set; PhoneContactList is this same collection until a search
        /// replaces it with a filtered one.
        /// </summary>
        ObservableCollection<PhoneContact> _phoneContactOriginalList;
        /// <summary>
        /// When the caller supplies a list, it is this very list that gets cleared and added to, so
        /// the caller's list changes too.
        /// </summary>
        List<PhoneContact> _selectedContacts;
        /// <summary>
        /// A value of 1 or less means single selection.
        /// </summary>
        readonly int _maxNumberOfSelectionAllowed;

        public ObservableCollection<PhoneContact> PhoneContactList
        {
            get => _phoneContactList;
            set => SetProperty(ref _phoneContactList, value);
        }
        public bool IsMultiSelection { get => _maxNumberOfSelectionAllowed > 1; }

        public ICommand PerformSearchCommand { get; set; }

        public ICommand PhoneContactSelectedCommand { get; set; }

        public ICommand SavePhoneContactCommand { get; set; }

        public PhoneContactsSelectionviewModel(List<PhoneContact> selectedContacts, int maxNumberOfSelectionAllowed, IPhoneContactSelectionListener contactSelectionListener)
            : base(null)
        {
            _maxNumberOfSelectionAllowed = maxNumberOfSelectionAllowed;
            _phoneContactSelectionListener = contactSelectionListener;
            _selectedContacts = selectedContacts ?? new List<PhoneContact>();

            // This call is not awaited, so the constructor returns while contacts are still
            // loading. The commands below are assigned whether or not the load has finished.
            GetPhoneContactsAsync();

            PerformSearchCommand = new Command<string>((searchText) =>
            {
                ExecutePerformSearch(searchText);
            }, (searchText) => { return true; });

            PhoneContactSelectedCommand = new Command<PhoneContact>((contact) =>
            {
                ExecutePhoneContactSelectionCommand(contact);
            }, (contact) => { return true; });

            SavePhoneContactCommand = new Command(() =>
            {
                ExecutePhoneContactSaveCommand();
            });

        }

        async Task GetPhoneContactsAsync()
        {
            IsLoading = true;

            PhoneContactList = new ObservableCollection<PhoneContact>();
            _phoneContactOriginalList = new ObservableCollection<PhoneContact>();

            IList<Contact> contactList = null;
            try
            {
                contactList = await CrossContactService.Current.GetContactListAsync();
            }
            catch (Exception ex)
            {
                // The load is not awaited by the constructor, so a failure (such as a denied
                // permission) is shown here and the screen goes on with an empty list.
                Logger.Error(ex);
                DisplayUserMessage(AppResources.SomethingWentWrong);
            }

            // Numbers that are equal after ClearPhoneNumberMask merge into one entry, named after
            // the first contact in the group. A preselected contact is marked only if its stored
            // number equals the cleaned key exactly. If loading failed, contactList is null, the
            // whole chain gives null, and the next step uses an empty list.
            var phoneContactList = contactList?.Where(c => !string.IsNullOrWhiteSpace(c.Number))?
                .GroupBy(g => GetNumberWithoutSpace(g.Number)).Select(group => new PhoneContact()
            {
                PhoneContactNumber = group.Key,
                PhoneContactName = group.FirstOrDefault().Name,
                IsSelected = _selectedContacts.Any(c => group.Key.Equals(c.PhoneContactNumber))
            })?.OrderBy(d => d.PhoneContactName)?.ToList();

            _phoneContactOriginalList = new ObservableCollection<PhoneContact>(phoneContactList ?? new List<PhoneContact>());
            PhoneContactList = _phoneContactOriginalList;

            IsLoading = false;
        }

        string GetNumberWithoutSpace(string number)
        {
            return JuryAppUtils.ClearPhoneNumberMask(number);
        }

        void ExecutePerformSearch(string searchText)
        {
            var lowerSearchText = (searchText ?? string.Empty).ToLower();
            // The search always filters the full original list, case-insensitively, so an empty
            // text shows every contact again (a contact with no name too). The filtered collection
            // holds the same objects, so selection flags stay in step.
            var editList = _phoneContactOriginalList.Where(X => (X.PhoneContactName ?? string.Empty).ToLower().Contains(lowerSearchText));
            PhoneContactList = new ObservableCollection<PhoneContact>(editList);
        }

        void ExecutePhoneContactSelectionCommand(PhoneContact contact)
        {

            if (contact != null)
            {
                if (!IsMultiSelection)
                {
                    var selection = _phoneContactOriginalList.FirstOrDefault(c => c.IsSelected);

                    if (selection != null) selection.IsSelected = false;

                    // Grouping made each number unique, so exactly one entry matches. Its flag is
                    // set even when the tapped object came from the filtered collection.
                    _phoneContactOriginalList.Single(x => x.PhoneContactNumber == contact.PhoneContactNumber).IsSelected = true;
                    _selectedContacts.Clear();
                    _selectedContacts.Add(contact);
                }
                else
                {
                    // The tapped contact's current flag decides the action: a selected contact is
                    // removed, an unselected one is added.
                    if (contact.IsSelected)
                    {
                        _phoneContactOriginalList.Single(x => x.PhoneContactNumber == contact.PhoneContactNumber).IsSelected = false;

                        // Matches by number rather than by reference, so preselected objects that
                        // differ from the list entries can still be removed.
                        var unselected = _selectedContacts.FirstOrDefault(c => c.PhoneContactNumber == contact.PhoneContactNumber);

                        if (unselected != null) _selectedContacts.Remove(unselected);
                    }
                    else
                    {
                        // The cap applies only to adding. With a maximum of 3 and three already
                        // selected, tapping a fourth contact changes nothing.
                        if (_selectedContacts.Count < _maxNumberOfSelectionAllowed)
                        {
                            _selectedContacts.Add(contact);
                            _phoneContactOriginalList.Single(x => x.PhoneContactNumber == contact.PhoneContactNumber).IsSelected = true;
                        }
                    }
                }
            }
        }

        void ExecutePhoneContactSaveCommand()
        {
            // The listener receives the list object this view model has been changing, not a copy.
            _phoneContactSelectionListener.OnPhoneContactsSelected(_selectedContacts);
        }
    }
}
