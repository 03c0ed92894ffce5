// Stand-in for Plugin.FacebookClient (Facebook sign-in): no Facebook here. Login answers Canceled
// until a test sets the account that the sign-in would return (Account); then it answers Completed
// and serves that account's Graph data ("id", "email", "first_name", "last_name") and picture URL.
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace Plugin.FacebookClient
{
    public enum FacebookActionStatus
    {
        Error,
        Canceled,
        Unauthorized,
        Completed
    }

    public class FacebookResponse<T>
    {
        public FacebookResponse(FacebookActionStatus status, T data)
        {
            Status = status;
            Data = data;
        }

        public FacebookActionStatus Status { get; }

        public T Data { get; }
    }

    /// <summary>
    /// The Facebook account a test signs in with.
    /// </summary>
    public class FacebookAccount
    {
        public string Id { get; set; }
        public string Email { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string PictureUrl { get; set; }
        public string Token { get; set; }
    }

    public static class CrossFacebookClient
    {
        public static FacebookClientManager Current { get; } = new FacebookClientManager();
    }

    public class FacebookClientManager
    {
        /// <summary>
        /// The account the sign-in returns; null (the default) makes LoginAsync answer Canceled.
        /// </summary>
        public FacebookAccount Account { get; set; }

        public bool IsLoggedIn { get; private set; }

        public string ActiveToken => IsLoggedIn ? Account?.Token : null;

        public void Logout() => IsLoggedIn = false;

        public Task<FacebookResponse<bool>> LoginAsync(string[] permissions)
        {
            IsLoggedIn = Account != null;
            return Task.FromResult(new FacebookResponse<bool>(IsLoggedIn ? FacebookActionStatus.Completed : FacebookActionStatus.Canceled, IsLoggedIn));
        }

        public Task<FacebookResponse<string>> RequestUserDataAsync(string[] fields, string[] permissions)
        {
            if (!IsLoggedIn)
                return Task.FromResult(new FacebookResponse<string>(FacebookActionStatus.Unauthorized, null));
            var data = JsonConvert.SerializeObject(new { id = Account.Id, email = Account.Email, first_name = Account.FirstName, last_name = Account.LastName });
            return Task.FromResult(new FacebookResponse<string>(FacebookActionStatus.Completed, data));
        }

        public Task<FacebookResponse<string>> QueryDataAsync(string path, string[] permissions)
        {
            if (!IsLoggedIn || !path.StartsWith("me/picture"))
                return Task.FromResult(new FacebookResponse<string>(FacebookActionStatus.Error, null));
            var data = JsonConvert.SerializeObject(new { data = new { url = Account.PictureUrl } });
            return Task.FromResult(new FacebookResponse<string>(FacebookActionStatus.Completed, data));
        }
    }
}
