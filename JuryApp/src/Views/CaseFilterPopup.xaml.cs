/*
 * Shows the given filters in a popup bound to itself, and when one is tapped it marks that filter
 * as selected, reports it to the listener and closes the popup.
 */
using JuryApp.Core.Interfaces;
using JuryApp.Core.Models;
using Rg.Plugins.Popup.Services;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JuryApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CaseFilterPopup : Rg.Plugins.Popup.Pages.PopupPage
    {
        /// <summary>
        /// May be null, in which case a tap still changes the selection and closes the popup
        /// without notifying anyone.
        /// </summary>
        private IFilterSelectionListener _listener;

        public List<Filter> FilterList { get; set; }
        public ICommand FilterItemTappedCommand { get; set; }


        public CaseFilterPopup(IFilterSelectionListener listener, List<Filter> filters)
        {
            InitializeComponent();
            _listener = listener;
            FilterList = filters;
            FilterItemTappedCommand = new Command<Filter>(filter =>
            {
                OnFilterItemTapped(filter);
            });
            // Binding to the page itself lets the XAML reach FilterList and
            // FilterItemTappedCommand directly.
            BindingContext = this;
        }

        private void CloseButton_Tapped(object sender, System.EventArgs e)
        {
            PopupNavigation.Instance.PopAsync(true);
        }

        private void OnFilterItemTapped(Filter filter)
        {
            // Only the first filter already marked selected is cleared. If the tapped filter was
            // that one, it is cleared and then set again just below.
            var filterSelected = FilterList.FirstOrDefault(f => f.IsSelected);
            if(filterSelected != null)
            {
                filterSelected.IsSelected = false;
            }
            filter.IsSelected = true;
            _listener?.OnFilterItemSelected(filter);
            PopupNavigation.Instance.PopAsync(true);
        }
    }
}
