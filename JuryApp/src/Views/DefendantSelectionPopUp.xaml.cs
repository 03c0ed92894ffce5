/*
 * Shows a defendant-selection popup whose state lives in a view model built from this popup, a
 * selection listener and the preselected id. Save runs the view model's save command only when it
 * allows execution, and Cancel pops the topmost popup without saving.
 */
using Rg.Plugins.Popup.Services;

using JuryApp.Controls;
using JuryApp.Core.Interfaces;
using JuryApp.Core.ViewModels;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JuryApp.Views {
	
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class DefendantSelectionPopup : BasePopupView {
		
		#region Fields
		
		private DefendantSelectionPopUpViewModel _defendantSelectionPopUpViewModel;
		#endregion
		public DefendantSelectionPopup (IDefendarSelectionListener defendarSelectionListener, int? selectedDefendentId)
		{
			InitializeComponent ();
			_defendantSelectionPopUpViewModel = new DefendantSelectionPopUpViewModel (this, defendarSelectionListener, selectedDefendentId);
			// The binding context is set after InitializeComponent, once the XAML elements exist.
			BindingContext = _defendantSelectionPopUpViewModel;
						
		}
		public void UpdateSelectedDefendantId(int? defendantID)
        {
			// Forwards the id to the view model, so the popup's selection can change after
			// construction.
			_defendantSelectionPopUpViewModel.UpdateSelectedDefendantId(defendantID);
        }
		private void OnSave (object sender, System.EventArgs e)
		{
			// The command's CanExecute check runs first, so a disallowed save is ignored.
			if (_defendantSelectionPopUpViewModel.SaveDefendantCommand.CanExecute (null)) {
				_defendantSelectionPopUpViewModel.SaveDefendantCommand.Execute (null);
			}
		
		}

		private async void OnCancel (object sender, System.EventArgs e)
		{
			await PopupNavigation.Instance.PopAsync ();
		}
    }
}
