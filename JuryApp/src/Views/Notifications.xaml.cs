/*
 * Binds the notifications page to its own view model and gives that view model a callback for
 * zeroing the notifications menu badge.
 */
using JuryApp.Core.Common;
using JuryApp.Core.ViewModels;
using Xamarin.Forms.Xaml;

namespace JuryApp.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class Notifications : Base.JuryBasePage
	{
		private NotificationViewModel _viewModel;

		public Notifications()
		{
			InitializeComponent();

			_viewModel = new NotificationViewModel(this);

			BindingContext = _viewModel;

			// Set Badge Count
			_viewModel.ClearNotificationCountAction = ClearNotificationCount;
		}

		/// <summary>
		/// The view model runs this through ClearNotificationCountAction to reset the badge to
		/// zero.
		/// </summary>
		private void ClearNotificationCount()
		{
			SetBadgeCount(MenuItems.Notifications, 0);
		}
	}
}
