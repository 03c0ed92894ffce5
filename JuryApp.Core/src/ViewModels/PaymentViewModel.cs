/*
 * Drives a screen of payment options, in-app purchase and links to the terms page.
 * PaymentModeCommand and RestoreCommand record the tapped option in PaymentItem, mark it as the
 * only selected entry and pick the list background. SubmitPaymentCommand then reads PaymentItem to
 * buy it or subscribe to it through InAppBillingServices.Instance, unless the restored flag is
 * set, in which case it confirms directly. A successful submit shows the case-added message and
 * removes this page. Each command checks IsBusy first and clears it in finally, so overlapping
 * taps are dropped.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

using Xamarin.Forms;
using Plugin.InAppBilling.Abstractions;

using JuryApp.Core.Common;
using JuryApp.Core.Helpers;
using JuryApp.Core.Interfaces;
using JuryApp.Core.Models;
using JuryApp.Core.Services;
using JuryApp.Core.ResourceFiles;

namespace JuryApp.Core.ViewModels
{
    public class PaymentViewModel : BaseViewModel
    {
        #region Properties
        /// <summary>
        /// The setter raises no change notification; items added to the collection notify through
        /// ObservableCollection.
        /// </summary>
        private ObservableCollection<Payment> _paymentModes;
        public ObservableCollection<Payment> PaymentModes
        {
            get { return _paymentModes; }
            set { _paymentModes = value; }
        }

        /// <summary>
        /// The option the user last tapped; SubmitPaymentCommand reads it, so one must be chosen
        /// first.
        /// </summary>
        private Payment _paymentItem;
        public Payment PaymentItem
        {
            get { return _paymentItem; }
            set { _paymentItem = value; }
        }

        /// <summary>
        /// Plain value with no change notification.
        /// </summary>
        private double _listViewHeight;
        public double ListViewHeight
        {
            get { return _listViewHeight; }
            set { _listViewHeight = value; }
        }

        /// <summary>
        /// Starts white and switches to the YellowTextColor resource when the chosen option has
        /// ItemID 2.
        /// </summary>
        private Color _listViewBackgroundColor = Color.White;
        public Color ListViewBackgroundColor
        {
            get { return _listViewBackgroundColor; }
            set { SetProperty(ref _listViewBackgroundColor, value); }
        }

        private Command _restoreCommand;
        private Command _submitPaymentCommand;
        private Command _paymentModeCommand;
        /// <summary>
        /// Picks the submit path: false buys through the billing service, true only shows the
        /// confirmation.
        /// </summary>
        private bool restored;

        public Command PaymentModeCommand
        {
            get { return _paymentModeCommand; }
            private set
            {
                SetProperty(ref _paymentModeCommand, value);
            }
        }

        public Command SubmitPaymentCommand
        {
            get { return _submitPaymentCommand; }
            private set
            {
                SetProperty(ref _submitPaymentCommand, value);
            }
        }

        public Command RestoreCommand
        {
            get { return _restoreCommand; }
            private set
            {
                SetProperty(ref _restoreCommand, value);
            }
        }

        private Command _termsAndCondition;
        public Command TermsAndConditionCommand
        {
            get { return _termsAndCondition; }
            private set
            {
                SetProperty(ref _termsAndCondition, value);
            }
        }

        private Command _privacyPolicy;
        public Command PrivacyPolicyCommand
        {
            get { return _privacyPolicy; }
            private set
            {
                SetProperty(ref _privacyPolicy, value);
            }
        }

        #endregion

        #region Constructors
        public PaymentViewModel(IPage page) : base(page)
        {
            // Initiate the payment mode list.
            PaymentModes = new ObservableCollection<Payment>();

            // Initiate the command.
            SubmitPaymentCommand = new Command(async () => await SubmitPaymentCommandExecuted());

            // Both selection commands take the tapped Payment as parameter and can always execute.
            RestoreCommand = new Command<Payment>(async (paymentItem) => await RestoreCommandExecuted(paymentItem), (paymentItem) => true);

            PaymentModeCommand = new Command<Payment>(
                (paymentItem) => PaymentModeCommandExecuted(paymentItem),
                (paymentItem) => true);

            TermsAndConditionCommand = new Command(async () => await ExecuteTermsAndConditionCommand());
            PrivacyPolicyCommand = new Command(async () => await ExecutePrivacyPolicyCommand());
        }
        #endregion

        #region Private Methods.
        /// <summary>
        /// Purchases the Product if not restored perivously, otherwise just submits the case
        /// </summary>
        async Task SubmitPaymentCommandExecuted()
        {
            try
            {
                if (IsBusy)
                    return;

                IsBusy = true;

                OnBeforeApiCall();

                if (!restored)
                {
                    Models.InAppBillingResponse<InAppBillingPurchase> response = new Models.InAppBillingResponse<InAppBillingPurchase>();

                    // IsSubscription is an integer flag: 1 subscribes to the product ID, any other
                    // value buys it once. A null PaymentItem throws here, and the catch only logs
                    // it, so the user sees no message.
                    if (PaymentItem.IsSubscription == 1)
                    {
                        response = await InAppBillingServices.Instance.SubscribeProduct(PaymentItem.ProductID);
                    }
                    else
                    {
                        response = await InAppBillingServices.Instance.PurchaseProduct(PaymentItem.ProductID);
                    }

                    if (response != null)
                    {
                        // Any non-zero ErrorCode shows the response message and returns without
                        // removing the page. A null response shows nothing at all.
                        if (response.ErrorCode != 0)
                        {
                            await Page.ShowAlert(AppResources.AppTitle, response.Message);
                            return;
                        }

                        await Page.ShowAlert(AppResources.AppTitle, AppResources.CaseAdded);
                        // Removes this payment page itself after the confirmation alert.
                        Page.RemovePage(Page);
                    }
                }
                else
                {
                    // With restored set, no billing call is made before the confirmation.
                    await Page.ShowAlert(AppResources.AppTitle, AppResources.CaseAdded);
                    Page.RemovePage(Page);
                }
            }
            catch (Exception ex)
            {
                // Failures are only logged with no alert, and finally still clears IsBusy and
                // calls OnApiCallCompleted.
                Logger.Error("Ooops! Something went wrong while Processing SubmitPaymentCommandExecuted. Exception: {0}", ex.ToString());
            }
            finally
            {
                IsBusy = false;
                OnApiCallCompleted();
            }
        }

        void PaymentModeCommandExecuted(Payment paymentItem)
        {
            try
            {
                if (IsBusy)
                    return;

                //Indicate that Command has started execution.
                IsBusy = true;

                // Stored before the loop so a later submit uses the option just tapped.
                PaymentItem = paymentItem;

                // Clears every other option and flags the tapped one, so at most one entry is
                // selected; if the tapped item is not in PaymentModes, none stays selected.
                foreach (var item in PaymentModes)
                {
                    if (item != paymentItem)
                    {
                        item.IsSelected = false;
                    }
                    else
                    {
                        item.IsSelected = true;
                    }
                }

                // The colour comes from the application resources; if no YellowTextColor key
                // exists the lookup throws and the error is only logged.
                if (paymentItem.ItemID == 2)
                {
                    ListViewBackgroundColor = (Color)Application.Current.Resources["YellowTextColor"];
                }
                else
                {
                    ListViewBackgroundColor = Color.White;
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Ooops! Something went wrong while Processing PaymentModeCommandExecuted. Exception: {0}", ex.ToString());
            }
            finally
            {
                IsBusy = false;
            }
        }

        async Task RestoreCommandExecuted(Payment paymentItem)
        {
            try
            {
                if (IsBusy)
                    return;

                //Indicate that Command has started execution.
                IsBusy = true;

                // Selection works as in PaymentModeCommandExecuted; afterwards the
                // SubscriptionRestoreFailed message is shown.
                PaymentItem = paymentItem;

                foreach (var item in PaymentModes)
                {
                    if (item != paymentItem)
                    {
                        item.IsSelected = false;
                    }
                    else
                    {
                        item.IsSelected = true;
                    }
                }

                if (paymentItem.ItemID == 2)
                {
                    ListViewBackgroundColor = (Color)Application.Current.Resources["YellowTextColor"];
                }
                else
                {
                    ListViewBackgroundColor = Color.White;
                }

                // Paired with OnApiCallCompleted in the finally block, which runs even if the
                // alert throws.
                OnBeforeApiCall();

                await Page.ShowAlert(AppResources.AppTitle, AppResources.SubscriptionRestoreFailed);
            }
            catch (Exception ex)
            {
                Logger.Error("Ooops! Something went wrong while Processing RestoreCommandExecuted. Exception: {0}", ex.ToString());
            }
            finally
            {
                IsBusy = false;
                OnApiCallCompleted();
            }
        }

        async Task ExecuteTermsAndConditionCommand()
        {
            if (IsBusy)
                return;

            IsBusy = true;
            try
            {
                // Opens the shared PrivacyAndTerms page with false as the second argument;
                // ExecutePrivacyPolicyCommand differs only by passing true.
                await Page.NavigateTo(Common.PageEnum.PrivacyAndTerms, false, true);
            }
            catch (Exception ex)
            {
                Logger.Error("Ooops! Something went wrong while Processing ExecuteTermsAndConditionsCommand. Exception: {0}", ex.ToString());
            }
            finally
            {
                IsBusy = false;
            }
        }

        async Task ExecutePrivacyPolicyCommand()
        {
            if (IsBusy)
                return;

            IsBusy = true;
            try
            {
                await Page.NavigateTo(Common.PageEnum.PrivacyAndTerms, true, true);
            }
            catch (Exception ex)
            {
                // Navigation errors are only logged, and IsBusy is always cleared afterwards.
                Logger.Error("Ooops! Something went wrong while Processing ExecuteTermsAndConditionsCommand. Exception: {0}", ex.ToString());
            }
            finally
            {
                IsBusy = false;
            }
        }
        #endregion
    }
}
