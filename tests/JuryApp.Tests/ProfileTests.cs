/*
 * Covers the profile, password, settings and information pages through the host app. SignInAndOpen
 * creates an account, signs in fresh and opens a page from the drawer menu by its label text, and
 * Alerted waits for an alert quoting a message. Tests drive the pages by tapping and typing, then
 * check the result both on screen and on the server, where a login call returns the stored user.
 * Two environment variables steer the app, one giving the file the picker returns and one the API
 * address, and each is reset in a finally block.
 */
using System;
using System.IO;
using System.Linq;
using JuryApp.Core.Services;
using JuryApp.Host;
using JuryApp.Views;
using Xamarin.Forms;
using Xunit;
using static JuryApp.Tests.AppDriver;

namespace JuryApp.Tests
{
    public class ProfileTests
    {
        /// <summary>
        /// This reads the navigation page's current page, so it expects the drawer to be on top.
        /// </summary>
        static MenuDrawerMasterDetailPage Drawer => (MenuDrawerMasterDetailPage)((NavigationPage)Application.Current.MainPage).CurrentPage;

        // Signs a new account in and taps text in the drawer's menu; waits for the page T.
        static Account SignInAndOpen<T>(string menuText, string firstName = "Test") where T : Page
        {
            // The last name is always Lee, so the drawer shows the first name followed by Lee.
            var user = NewAccount(firstName, "Lee");
            Restart();
            SignIn(user.Email, user.Password);
            // Menu entries are matched as flyout labels with exactly this text.
            Tap(Visible(Drawer.Flyout).First(e => e is Label l && l.Text == menuText));
            // On failure the message describes the page that is on top instead.
            Assert.True(WaitUntil(() => AppHost.CurrentPage() is T), AppHost.Describe(AppHost.CurrentPage()));
            return user;
        }

        /// <summary>
        /// The quotes match the message as a whole quoted text inside an alert record.
        /// </summary>
        static bool Alerted(string message) => WaitUntil(() => AppHost.Alerts.Any(a => a.Contains($"\"{message}\"")));

        [Fact]
        public void EditProfileSavesOnServerStoredUserAndMenu()
        {
            // The first name given makes the label under the avatar read that name plus Lee, and
            // tapping it opens the profile.
            var user = SignInAndOpen<Profile>("Ann Lee", "Ann");   // the name under the avatar
            Tap(All<Image>().First(i => (i.Source as FileImageSource)?.File == "icn_edit"));
            Type("FirstNameEntry", "Anna");
            // A two-digit phone fails validation, so the first Save stores nothing.
            Type("PhoneEntry", "12");
            Tap("Save");
            Assert.True(Alerted("Specify a valid phone number."));

            Type("PhoneEntry", "(555) 987-6543");
            Type("AddressEditor", "1 Main St");
            Type("CityEntry", "Austin");
            // The state picker is set through its selected item rather than by tapping.
            Find<Picker>("PickerStates").SelectedItem = "TX";
            Type("ZipcodeEntry", "73301");
            // Tapping private cases changes the two juror flags checked on the server below.
            Tap("private cases");
            var photo = Path.Combine(DataDir, "photo.jpg");
            File.WriteAllBytes(photo, new byte[] { 1, 2, 3 });
            // The picker returns the path held in this variable, so a three-byte file is enough to
            // reach the crop page.
            Environment.SetEnvironmentVariable("JURYAPP_PICK_FILE", photo);
            try
            {
                Tap(Find<View>("ProfileImage"));
                Assert.True(WaitUntil(() => AppHost.CurrentPage() is CropView));
            }
            finally { Environment.SetEnvironmentVariable("JURYAPP_PICK_FILE", null); }
            var crop = (CropView)AppHost.CurrentPage();                 // the crop renderer's part: crop, then close
            App.CroppedImage = crop.Image;
            App.CroppedImageName = Path.Combine(DataDir, "temp.jpg");
            crop.DidCrop = true;
            crop.Navigation.PopModalAsync();
            Tap("Save");
            Assert.True(Alerted("Your profile has been updated."));

            // A fresh login returns the stored user, so this reads back what Save sent.
            var server = Post("login", new { email = user.Email, password = user.Password })["Data"];
            // Fields in order: name, phone digits only, address, city, state, zip and the two
            // juror flags; the phone typed as (555) 987-6543 is stored as 5559876543.
            Assert.Equal("Anna Lee|5559876543|1 Main St|Austin|TX|73301|0|1",
                string.Join("|", new[] { "full_name", "phone", "address", "city", "state", "pin", "is_juror_private", "is_juror_public" }.Select(k => server[k].ToString())));
            // The uploaded image keeps the cropped file's name.
            Assert.EndsWith("/temp.jpg", (string)server["profile_image"]);
            // The user stored on the device carries the same name, state and image URL as the
            // server's.
            var stored = SQLiteDataStore.GetInstance().GetUser().GetAwaiter().GetResult();
            Assert.Equal(("Anna Lee", "TX", (string)server["profile_image"]), (stored.FullName, stored.StateCode, stored.ImageDisplayUrl));
            // Opening the drawer shows the updated name.
            Drawer.IsPresented = true;
            Assert.Contains(Visible(Drawer.Flyout), e => e is Label l && l.Text == "Anna Lee");
        }

        [Fact]
        public void StreetWithoutCityStateOrZipShowsWhole()
        {
            var user = NewAccount("Sam", "Lee");
            // The profile is set through the API with a street only, leaving city, state and zip
            // empty.
            Post("user/updateuser", new { first_name = "Sam", last_name = "Lee", username = "sam" + user.Id, address = "1 Main St", is_juror_private = 1, is_juror_public = 1 }, user.Token);
            Restart();
            SignIn(user.Email, user.Password);
            Tap(Visible(Drawer.Flyout).First(e => e is Label l && l.Text == "Sam Lee"));
            Assert.True(WaitUntil(() => AppHost.CurrentPage() is Profile));
            // On failure the message lists every label's text.
            Assert.True(WaitUntil(() => FindText("1 Main St") != null), string.Join("|", All<Label>().Select(l => l.Text)));
        }

        [Fact]
        public void MenuIconOpensDrawerAndLeavingEditDropsUnsavedChanges()
        {
            SignInAndOpen<Profile>("My Profile");
            // The same image is kept and tapped again later, when in edit mode it acts as back.
            var menuOrBack = All<Image>().First(i => (i.Source as FileImageSource)?.File == "icn_menu");
            Tap(menuOrBack);
            Assert.True(Drawer.IsPresented);
            Drawer.IsPresented = false;

            Tap(All<Image>().First(i => (i.Source as FileImageSource)?.File == "icn_edit"));
            Type("FirstNameEntry", "Zed");
            Tap(menuOrBack);                                                 // now the back icon
            // Back leaves edit mode without opening the drawer and without saving the typed name.
            Assert.False(Drawer.IsPresented);
            Assert.NotNull(FindText("Test Lee"));
            Assert.Null(FindText("Zed Lee"));
        }

        [Fact]
        public void ChangePasswordShowsServerMessageThenSavesAndReturns()
        {
            var user = SignInAndOpen<Profile>("My Profile");
            Tap("Change password");
            Assert.True(WaitUntil(() => AppHost.CurrentPage() is ChangePassword));
            Type("CurrentPassEntry", "wrong");
            Type("NewPassEntry", "newpass2");
            Type("ConfirmNewPassEntry", "newpass2");
            Tap("Save");
            // The server's message is shown and the page stays open.
            Assert.True(Alerted("The current password is not correct."));
            Assert.IsType<ChangePassword>(AppHost.CurrentPage());

            Type("CurrentPassEntry", user.Password);
            Type("ConfirmNewPassEntry", "newpass3");
            Tap("Save");
            // A new password that differs from its confirmation gets its own message.
            Assert.True(Alerted("Password and confirm password should match."));
            Type("ConfirmNewPassEntry", "newpass2");
            Tap("Save");
            // Success returns to the profile page.
            Assert.True(WaitUntil(() => AppHost.CurrentPage() is Profile));
            Assert.True(Alerted("Your password has been changed."));
            // Error 0 when logging in with the new password shows it was stored.
            Assert.Equal(0, (int)Post("login", new { email = user.Email, password = "newpass2" })["Error"]);
        }

        [Fact]
        public void NotificationSwitchSetsServerStatusAndFailureRevertsIt()
        {
            var user = SignInAndOpen<SettingsPage>("Settings");
            var toggle = All<Switch>().Single();
            var settings = (JuryApp.Core.ViewModels.SettingsViewModel)AppHost.CurrentPage().BindingContext;
            Assert.True(WaitUntil(() => settings.UserData != null && toggle.IsToggled));   // the page has appeared and loaded the user
            // Switching off sends the change and reports it in an alert.
            toggle.IsToggled = false;
            Assert.True(Alerted("Notifications are off."));
            // The stored user's notify_status becomes 0.
            Assert.Equal(0, (int)Post("login", new { email = user.Email, password = user.Password })["Data"]["notify_status"]);

            Environment.SetEnvironmentVariable("JURYAPP_API_URL", "http://127.0.0.1:9/");   // the server can't be reached
            try
            {
                // Counting alerts first lets the wait catch any new alert, whatever its text,
                // within 20 seconds.
                var seen = AppHost.Alerts.Count;
                toggle.IsToggled = true;
                Assert.True(WaitUntil(() => AppHost.Alerts.Count > seen, 20000));
            }
            finally { Environment.SetEnvironmentVariable("JURYAPP_API_URL", ApiUrl); }
            // The failed request puts the switch back off.
            Assert.False(toggle.IsToggled);
        }

        [Fact]
        public void HowItWorksShowsItsPageAndTakesHome()
        {
            SignInAndOpen<HowItWorks>("How it works");
            // Only the start of the web view's address is checked, not its query.
            Assert.StartsWith("https://appinfo.example/howitworks.html?", ((UrlWebViewSource)All<WebView>().Single().Source).Url);
            // Take me to Home replaces the main page and leaves My Cases on top.
            var before = Application.Current.MainPage;
            Tap("Take me to Home");
            Assert.NotSame(before, Application.Current.MainPage);
            Assert.IsType<MyCases>(AppHost.CurrentPage());
        }

        [Fact]
        public void TermsAndPrivacyOpenTheirPagesAndGoBack()
        {
            // Starts signed out on the login page, where both links appear.
            Restart();
            foreach (var (link, page) in new[] { ("Terms and Conditions", "terms"), ("Privacy Policy", "policy") })
            {
                Tap(link);
                Assert.True(WaitUntil(() => AppHost.CurrentPage() is PrivacyAndTerms));
                Assert.NotNull(FindText(link));
                Assert.StartsWith($"https://jury-portal.example/{page}.html?", ((UrlWebViewSource)All<WebView>().Single().Source).Url);
                // The image in the first column acts as back and returns to Login.
                Tap(Find<Image>("ImageFirstColumn"));
                Assert.True(WaitUntil(() => AppHost.CurrentPage() is Login));
            }
        }
    }
}
