/*
 * Keeps the signed-in user and Apple sign-in records in a local SQLite database, reached through
 * one lazily created instance. The connection comes from the platform's ISQLite dependency
 * service. InitializeAsync must run first so both tables exist; users are matched by email and
 * Apple records by user id.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using JuryApp.Core.Interfaces;
using JuryApp.Core.Models;
using SQLite;
using Xamarin.Forms;

namespace JuryApp.Core.Services
{
    public class SQLiteDataStore : IDataStore
    {
        SQLiteAsyncConnection _databaseConnection;
		
		static SQLiteDataStore _dataStore;

		/// <summary>
		/// Creates the instance on the first call and returns that same object afterwards.
		/// </summary>
		public static SQLiteDataStore GetInstance()
		{
			if (_dataStore == null)
			{
				_dataStore = new SQLiteDataStore();
			}

			return _dataStore;
		}
		
		
        private SQLiteDataStore()
        {
            _databaseConnection = DependencyService.Get<ISQLite>().GetConnection();
        }

        public async Task InitializeAsync()
        {
            await _databaseConnection.CreateTableAsync<User>();
            await _databaseConnection.CreateTableAsync<AppleAccount>();
        }

        public async Task<bool> SaveUser(User user)
        {
            // Copying the stored UserID onto the incoming object makes a second save for the same
            // email update that row. True means exactly one row changed.
            var localUser = await _databaseConnection.Table<User>().Where(x => x.Email == user.Email).FirstOrDefaultAsync();
            if(localUser != null)
            {
                user.UserID = localUser.UserID;
                int rowCount =  await _databaseConnection.UpdateAsync(user);
                return rowCount == 1;
            }
            else
            {
                int rowCount = await _databaseConnection.InsertAsync(user);
                return rowCount == 1;
            }
        }

		public async Task DeleteUserData()
		{
			await _databaseConnection.DeleteAllAsync<User>();
		}
		
        public Task<User> GetUser()
        {
            // Returns the first stored user, or null when the table is empty.
            return _databaseConnection.Table<User>().FirstOrDefaultAsync();
        }

		public Task<AppleAccount> GetAppleUser(string userId)
		{
			return _databaseConnection.Table<AppleAccount>().Where(x => x.UserId == userId).FirstOrDefaultAsync();
		}

		/// <summary>
		/// Inserts only when no record with this UserId exists. An existing record is left
		/// unchanged and the method returns false.
		/// </summary>
		public async Task<bool> SaveAppleUser(AppleAccount user)
		{
			int rowCount = 0;
			var localUser = await GetAppleUser(user.UserId);
			if (localUser == null)
			{
				rowCount = await _databaseConnection.InsertAsync(user);
			}
			return rowCount == 1;
		}
	}
}
