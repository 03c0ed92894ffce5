/*
 * Checks a store purchase with the app's backend rather than on the device, and is registered as
 * the IInAppBillingVerifyPurchase dependency. The signed JSON is parsed into a PurchaseInfo that
 * also carries the saved case ID. That record is stored in Settings, then sent for validation. A
 * successful reply clears both settings and returns true; anything else returns false.
 */
using Newtonsoft.Json;
using JuryApp.Core.Helpers;
using JuryApp.Core.Interfaces;
using JuryApp.Core.Models;
using JuryApp.Core.Services;
using Plugin.InAppBilling.Abstractions;
using System.Threading.Tasks;

[assembly: Xamarin.Forms.Dependency(typeof(JuryApp.Droid.DataHelper.InAppBillingVerificationManager))]

namespace JuryApp.Droid.DataHelper
{
    public class InAppBillingVerificationManager : IInAppBillingVerifyPurchase
    {
        public async Task<bool> VerifyPurchase(string signedData, string signature, string productId = null, string transactionId = null)
        {
            try
            {
                // The product ID and purchase token are taken from the signed JSON, not from the
                // arguments.
                var purchaseSignedData = JsonConvert.DeserializeObject<PurchaseSignedData>(signedData, new JsonSerializerSettings
                {
                    NullValueHandling = NullValueHandling.Ignore
                });

                var purchaseData = new PurchaseInfo
                {
                    ProductID = purchaseSignedData.ProductID,
                    TransactionID = transactionId,
                    ReceiptCode = purchaseSignedData.PurchaseToken,
                    DeviceType = "A",
                    CaseID = Settings.CaseId
                };
                IJuryAppService ApiService = new JuryAppService();

                // Saved before the server call and cleared only on success, so a failed or
                // interrupted validation leaves the purchase in Settings.
                Settings.PurchaseData = JsonConvert.SerializeObject(purchaseData);
                var result = await ApiService.SubscriptionValidation(purchaseData);
                if (result.IsSuccess)
                {
                    Settings.PurchaseData = string.Empty;
                    Settings.CaseId = string.Empty;
                    return true;
                }
                return false;
            }
            catch
            {
                // Any exception, such as bad JSON or a null parse result reaching ProductID,
                // reports the purchase as not verified.
                return false;
            }
        }
    }
}
