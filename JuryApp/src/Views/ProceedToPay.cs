/*
 * Sets up the payment-choice page: the constructor copies the given payment modes into a new
 * PaymentViewModel, preselects the first mode as the current PaymentItem, and binds the page to
 * that model.
 */
using System;
using System.Collections.Generic;
using JuryApp.Core.Interfaces;
using JuryApp.Core.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JuryApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProceedToPay : Base.JuryBasePage
    {
        private readonly PaymentViewModel _paymentViewModel;
        public ProceedToPay(List<Core.Models.Payment> PaymentMode)
        {
            try
            {
                InitializeComponent();
                NavigationPage.SetHasNavigationBar(this, false);
                _paymentViewModel = new PaymentViewModel(this);
                _paymentViewModel.PaymentModes = new System.Collections.ObjectModel.ObservableCollection<Core.Models.Payment>(PaymentMode);
                // At least one mode is needed, because an empty list makes this index throw. The
                // catch then leaves the page without a binding context.
                _paymentViewModel.PaymentModes[0].IsSelected = true;
                _paymentViewModel.PaymentItem = _paymentViewModel.PaymentModes[0];
                _paymentViewModel.ListViewHeight = PaymentModeListView.Height;
                // The binding is assigned last, so the page binds only to a model that is already
                // filled in.
                BindingContext = _paymentViewModel;
            }
            catch (Exception ex)
            {

            }
        }
    }
}
