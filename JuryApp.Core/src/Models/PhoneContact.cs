/*
 * Holds a contact's name and number; only IsSelected raises a change through SetProperty, so bound
 * views see selection toggles but not name or number edits.
 */
namespace JuryApp.Core.Models
{
    public class PhoneContact : BaseModel
    {
        #region Private Members
        private bool _isSelected;
        #endregion Private Members

        #region Public Properties
        public string PhoneContactName { get; set; }
        public string PhoneContactNumber { get; set; }
        public bool IsSelected { get => _isSelected;
            set { SetProperty(ref _isSelected, value); } }
        #endregion Public Properties
    }
}
