namespace JuryApp.Core.Models
{
    /// <summary>
    /// Outcome of a store purchase: ErrorCode 0 means paid, otherwise Message tells why not.
    /// </summary>
    public class InAppBillingResponse<T>
    {
        public int ErrorCode { get; set; }

        public string Message { get; set; }

        public T Data { get; set; }
    }
}
