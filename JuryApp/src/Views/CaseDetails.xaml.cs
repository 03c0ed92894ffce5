/*
 * Shows one case's details page. Both shortcut constructors forward to the two-argument
 * constructor, which builds item templates for the documents, juror and retribution lists. It then
 * creates a view model from the page and the case object or id, and makes that view model the
 * binding context.
 */
using JuryApp.Core.Models;
using JuryApp.Core.ViewModels;
using JuryApp.Views.Base;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JuryApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CaseDetails : JuryBasePage
    {
        private CaseDetailsViewModel _caseDetailsViewModel;

        public CaseDetails(Case caseDetail)
            : this(caseDetail, null)
        {

        }

        public CaseDetails(int caseId)
            : this(null, caseId)
        {
        }

        /// <summary>
        /// Through the shortcut constructors, exactly one of caseDetail and caseId is null, and
        /// both are passed on to the view model.
        /// </summary>
        public CaseDetails(Case caseDetail, int? caseId)
        {
            InitializeComponent();
            DocumentsCollectionView.ItemTemplate = CreateDocumentTemplate();
            BindableLayout.SetItemTemplate(PlaintiffJurorsLayout, CreateJurorChipTemplate());
            BindableLayout.SetItemTemplate(DefendantJurorsLayout, CreateSpacedJurorChipTemplate());
            BindableLayout.SetItemTemplate(RetributionsLayout, new DataTemplate(new RetributionItemTemplate { parentValues = new object[] { this } }.LoadDataTemplate));
            // The view model receives this page as well as the case data, and is kept in a field
            // besides being the binding context.
            _caseDetailsViewModel = new CaseDetailsViewModel(this, caseDetail, caseId);
            this.BindingContext = _caseDetailsViewModel;
        }
    }
}
