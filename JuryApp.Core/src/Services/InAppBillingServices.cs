/*
 * Runs one store purchase as a connect, buy and disconnect sequence, and reports the outcome in an
 * InAppBillingResponse instead of throwing. PurchaseProduct and SubscribeProduct differ only in
 * the item type they pass to Purchase. Every failure path sets ErrorCode to 1 with a message. On
 * success ErrorCode keeps the value the new response started with, and Data holds the purchase.
 */
using System;
using System.Threading.Tasks;
using JuryApp.Core.Helpers;
using JuryApp.Core.Models;
using JuryApp.Core.ResourceFiles;
using Plugin.InAppBilling;
using Plugin.InAppBilling.Abstractions;
using Xamarin.Forms;

namespace JuryApp.Core.Services
{
    /// <summary>
    /// Buys a plan through the store's in-app billing; the platform's purchase verifier (if one is
    /// registered) has the server validate the receipt.
    /// </summary>
    public class InAppBillingServices
    {
        /// <summary>
        /// One shared instance; the class keeps no fields, so calls through it share only
        /// CrossInAppBilling.Current.
        /// </summary>
        public static InAppBillingServices Instance { get; } = new InAppBillingServices();

        public Task<InAppBillingResponse<InAppBillingPurchase>> PurchaseProduct(string productId)
        {
            return Purchase(productId, ItemType.InAppPurchase);
        }

        public Task<InAppBillingResponse<InAppBillingPurchase>> SubscribeProduct(string productId)
        {
            return Purchase(productId, ItemType.Subscription);
        }

        async Task<InAppBillingResponse<InAppBillingPurchase>> Purchase(string productId, ItemType itemType)
        {
            var response = new InAppBillingResponse<InAppBillingPurchase>();
            var billing = CrossInAppBilling.Current;
            try
            {
                if (!await billing.ConnectAsync(itemType))
                {
                    response.ErrorCode = 1;
                    response.Message = AppResources.SomethingWentWrong;
                    return response;
                }

                // Settings.CaseId goes in as the purchase payload. DependencyService.Get returns
                // null when no verifier is registered for this platform.
                response.Data = await billing.PurchaseAsync(productId, itemType, Settings.CaseId, DependencyService.Get<IInAppBillingVerifyPurchase>());
                if (response.Data == null)
                {
                    response.ErrorCode = 1;
                    response.Message = AppResources.SomethingWentWrong;
                }
            }
            catch (InAppBillingPurchaseException ex)
            {
                response.ErrorCode = 1;
                response.Message = ex.Message;
            }
            catch (Exception ex)
            {
                Logger.Error("Ooops! Something went wrong while Processing Purchase. Exception: {0}", ex.ToString());
                response.ErrorCode = 1;
                response.Message = AppResources.SomethingWentWrong;
            }
            finally
            {
                // Runs on every path, including the early return after a failed connect, so the
                // billing connection is always released.
                await billing.DisconnectAsync();
            }
            return response;
        }
    }
}
