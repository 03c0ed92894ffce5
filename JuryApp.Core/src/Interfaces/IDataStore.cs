/*
 * Asynchronous local store for a single current user, plus Apple account records looked up by user
 * id.
 */
using JuryApp.Core.Models;
using System.Threading.Tasks;

namespace JuryApp.Core.Interfaces
{
    public interface IDataStore
	{
		Task InitializeAsync();

        /// <summary>
        /// SaveUser and SaveAppleUser report success as a bool, and GetUser takes no key.
        /// </summary>
        Task<bool> SaveUser(User user);

        Task DeleteUserData();

        Task<User> GetUser();

        Task<AppleAccount> GetAppleUser(string userId);

        Task<bool> SaveAppleUser(AppleAccount user);
    }
}
