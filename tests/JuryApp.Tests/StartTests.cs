/*
 * Drives the whole app through the host and the driver helpers, checking what it shows at start
 * and after navigation. Each test restarts the app first, and some sign in through the login
 * screen. Restart with keepSignIn reuses the stored sign-in, which lets a test check the start
 * screen a returning user sees. One test breaks local storage and then rebuilds it, so later tests
 * start from a working database.
 */
using System.IO;
using System.Linq;
using JuryApp.Core.Helpers;
using JuryApp.Core.Interfaces;
using JuryApp.Core.Services;
using JuryApp.Host;
using JuryApp.Views;
using Xamarin.Forms;
using Xunit;
using static JuryApp.Tests.AppDriver;

namespace JuryApp.Tests
{
    public class StartTests
    {
        [Fact]
        public void FreshSettingsShowLogin()
        {
            Restart();
            var page = AppHost.CurrentPage();
            Assert.IsType<Login>(page);
            var labels = All<Label>().Select(l => l.Text).ToList();
            Assert.Contains("Email", labels);
            Assert.Contains("Password", labels);
            Assert.Contains("Login", labels);
            // Exactly two entries are expected, one for the email and one for the password.
            Assert.Equal(2, All<Entry>().Count);
        }

        [Fact]
        public void StoredSignInOpensMenuDrawerAfterRestart()
        {
            var user = NewAccount("Stored");
            Restart();
            SignIn(user.Email, user.Password);
            Assert.Empty(AppHost.Alerts);

            // This restart keeps the stored sign-in, so the app should open straight into the menu
            // drawer without the login screen.
            Restart(keepSignIn: true);
            var root = ((NavigationPage)Application.Current.MainPage).RootPage;
            var drawer = Assert.IsType<MenuDrawerMasterDetailPage>(root);
            Assert.IsType<MyCases>(AppHost.CurrentPage());
            Assert.Contains(Visible(drawer.Flyout), e => e is Label l && l.Text == "My Cases");
        }

        [Fact]
        public void StoredSignInWhoseUserCannotBeLoadedShowsLogin()
        {
            var user = NewAccount("Lost");
            Restart();
            SignIn(user.Email, user.Password);
            // Dropping the User table leaves valid tokens but no stored user to load.
            DependencyService.Get<ISQLite>().GetConnection().DropTableAsync<Core.Models.User>().Wait();   // the stored user's table is gone
            try
            {
                Restart(keepSignIn: true);
                Assert.IsType<Login>(AppHost.CurrentPage());
            }
            finally { SQLiteDataStore.GetInstance().InitializeAsync().Wait(); }
        }

        [Fact]
        public void EveryMenuItemOpensItsPage()
        {
            var user = NewAccount("Menu");
            Restart();
            SignIn(user.Email, user.Password);
            var drawer = (MenuDrawerMasterDetailPage)((NavigationPage)Application.Current.MainPage).RootPage;
            foreach (var (item, page) in new[] { ("All Cases", typeof(AllCases)), ("Invitations", typeof(Invitations)), ("Notifications", typeof(Notifications)),
                ("My Profile", typeof(Profile)), ("Settings", typeof(SettingsPage)), ("How it works", typeof(HowItWorks)), ("My Cases", typeof(MyCases)) })
            {
                Tap(FindText(item, drawer.Flyout));
                // Navigation may finish after the tap returns, so the test waits for the page
                // type; the message names the page actually shown.
                Assert.True(WaitUntil(() => AppHost.CurrentPage().GetType() == page), item + " shows " + AppHost.CurrentPage());
            }
            Assert.Empty(AppHost.Alerts);
        }

        [Fact]
        public void LogIsWrittenWhenTheLibraryFolderIsMissing()
        {
            Restart();
            var library = Path.Combine(DataDir, "Library");
            // Deleting the folder makes the logger create it again before it writes.
            Directory.Delete(library, true);   // a phone's first log: only Documents exists
            Logger.Warn("first entry");
            Assert.Contains("first entry", File.ReadAllText(Path.Combine(library, "JA_LogWarning.log")));
        }
    }
}
