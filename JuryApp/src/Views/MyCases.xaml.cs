/*
 * Code-behind for a page of cases: it binds a MyCasesViewModel that is given the page itself,
 * takes focus off the top bar's search entry each time the page appears, and, when a swipe ends,
 * marks that row's Case as opened.
 */
using JuryApp.Core.Models;
using JuryApp.Core.ResourceFiles;
using JuryApp.Core.ViewModels;
using JuryApp.Views.Base;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JuryApp.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class MyCases : JuryBasePage
    {
	    public MyCases()
	    {
		    InitializeComponent();
		    BindingContext = new MyCasesViewModel(this);
	    }

	    protected override void OnAppearing()
	    {
		    base.OnAppearing();
			TopbarMyCase.UnfocusSearchEntry();
		}
	    private void SwipeView_SwipeStarted(object sender, SwipeStartedEventArgs e)
	    {

	    }

	    private void SwipeView_SwipeEnded(object sender, SwipeEndedEventArgs e)
	    {
		    var swipeView = sender as Element;
		    // Walks up from the element that raised the event through its parents until one has a
		    // Case as BindingContext, so the right Case is found whichever nested element sent the
		    // event.
		    while (swipeView != null)
		    {
			    if (swipeView.BindingContext is Case)
				    break;
			    swipeView = swipeView.Parent;
		    }
		    ((Case) swipeView.BindingContext).IsOpened = true;
	    }

	    private void SwipeView_SwipeChanging(object sender, SwipeChangingEventArgs e)
	    {
		    
	    }
    }
}
