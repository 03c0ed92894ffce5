/*
 * Builds the invitations page, binds it to a view model that receives the page itself, and gives
 * that view model a callback which resets the invitations menu badge to zero.
 */
using JuryApp.Controls;
using JuryApp.Core.Common;
using JuryApp.Core.Interfaces;
using JuryApp.Core.ViewModels;
using JuryApp.Views.Base;
using Xamarin.Forms.Xaml;

namespace JuryApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Invitations : JuryBasePage
    {
        public InvitationsViewModel _invitationViewModel;

        public Invitations()
        {
            InitializeComponent();
            _invitationViewModel = new InvitationsViewModel(this);

            BindingContext = _invitationViewModel;

            // The view model calls this action when the invitation count should be cleared.
            _invitationViewModel.ClearInvitationCountAction = ClearInvitationCount;
        }

        private void ClearInvitationCount()
        {
            // Zero clears the count shown on the invitations menu entry.
            SetBadgeCount(MenuItems.Invitations, 0);
        }
    }
}
