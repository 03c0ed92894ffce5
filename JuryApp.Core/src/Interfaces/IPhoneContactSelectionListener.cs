/*
 * Callback invoked with the list of phone contacts that were selected.
 */
using System.Collections.Generic;
using JuryApp.Core.Models;

namespace JuryApp.Core.Interfaces
{
    public interface IPhoneContactSelectionListener
    {
        void OnPhoneContactsSelected(List<PhoneContact> contactsSelected);
    }
}
