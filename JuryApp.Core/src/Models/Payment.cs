/*
 * Holds a purchasable product shown as a selectable list item, plus two plain carriers:
 * PurchaseInfo for purchase and receipt details, and PaymentResponseData for the server's
 * "user_plan_status" string. Payment's product fields come from JSON, while its colour, image-name
 * and visibility properties are computed from IsSelected and IsSubscription. Setting IsSelected
 * raises change notifications for six derived properties. The colour getters read named resources
 * from Application.Current, so they need a running Xamarin.Forms application that defines those
 * keys.
 */
using Newtonsoft.Json;
using Xamarin.Forms;

namespace JuryApp.Core.Models
{
    public class Payment : BaseModel
    {
        #region Private Fields

        bool _isSelected;

        #endregion

        #region Properties

        [JsonProperty("product_name")]
        public string ProductName { get; set; }

        [JsonProperty("product_desc")]
        public string ProductDescription { get; set; }

        [JsonProperty("id")]
        public int ItemID { get; set; }

        [JsonProperty("product_id")]
        public string ProductID { get; set; }

        [JsonProperty("is_subscription")]
        public int IsSubscription { get; set; }

        public bool IsSelected
        {
            get { return _isSelected; }
            // Assigns without comparing to the old value, so every assignment fires all six
            // notifications. The strings must match the derived property names below, or that
            // property's bindings are not told to refresh.
            set
            {
                _isSelected = value;
                OnPropertyChanged("CheckButton");
                OnPropertyChanged("ItemBackgroundColor");
                OnPropertyChanged("PaymentTextColor");
                OnPropertyChanged("ItemFrameBackgroundColor");
                OnPropertyChanged("RestoreBgColor");
                OnPropertyChanged("RestoreBorderColor");
            }
        }

        public bool RestoreVisible
        {
            get
            {
                // True only when IsSubscription is exactly 1; 0, 2 or any other value yields
                // false.
                if (IsSubscription == 1)
                    return true;
                else
                    return false;
            }
        }

        /// <summary>
        /// Selection swaps the colours. An unselected item is white with a YellowTextColor frame,
        /// and a selected one is YellowTextColor with a white frame. PaymentTextColor likewise
        /// turns from PrimaryColor to white.
        /// </summary>
        public Color ItemBackgroundColor
        {
            get
            {
                if (!IsSelected)
                {
                    return Color.White;
                }
                else
                {
                    // The indexer throws if the key is missing from the resources, and the cast
                    // throws if the value is not a Color.
                    return (Color)Application.Current.Resources["YellowTextColor"];
                }
            }
        }
        public Color ItemFrameBackgroundColor
        {
            get
            {
                if (!IsSelected)
                {
                    return (Color)Application.Current.Resources["YellowTextColor"];
                }
                else
                {
                    return Color.White;
                }
            }
        }
        public Color PaymentTextColor
        {
            get
            {
                if (!IsSelected)
                {
                    return (Color)Application.Current.Resources["PrimaryColor"];
                }
                else
                {
                    return Color.White;
                }
            }
        }
        public Color RestoreBgColor
        {
            get
            {
                if (!IsSelected)
                {
                    return (Color)Application.Current.Resources["LightGreyColorText"];
                }
                else
                {
                    return (Color)Application.Current.Resources["YellowTextColor"];
                }
            }
        }
        public Color RestoreBorderColor
        {
            get
            {
                if (!IsSelected)
                {
                    return Color.Transparent;
                }
                else
                {
                    return Color.White;
                }
            }
        }
        /// <summary>
        /// Image names for the unchecked and checked states, switched by IsSelected.
        /// </summary>
        public string CheckButton
        {
            get
            {
                if (!IsSelected)
                {
                    return "btn_check_payment";
                }
                else
                {
                    return "btn_check_active_payment";
                }
            }
        }

        #endregion
    }

    public class PurchaseInfo
    {
        public string ProductID { get; set; }

        public string ReceiptCode { get; set; }

        public string DeviceType { get; set; }

        public string CaseID { get; set; }

        public string TransactionID { get; set; }
    }

    public class PaymentResponseData
    {
        /// <summary>
        /// Kept as a string from "user_plan_status"; this model does no conversion to a bool.
        /// </summary>
        [JsonProperty("user_plan_status")]
        public string IsPaymentRequired { get; set; }
    }
}
