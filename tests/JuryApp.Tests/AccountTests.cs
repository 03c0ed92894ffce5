/*
 * Drives the whole app through the AppDriver helpers and checks each account flow end to end:
 * sign-up, sign-in, forgotten password, Facebook, sign-out and token refresh. The app talks to the
 * in-memory backend. Most tests begin with Restart and create their server accounts with
 * NewAccount, so no test relies on another test's order. Outcomes are read from the pages AppHost
 * shows, from the alerts it records, and from Settings, JuryAppSettings and the SQLite store. Some
 * tests change process-wide state: the JURYAPP_PICK_FILE variable,
 * CrossFacebookClient.Current.Account and EmptyReplies. Each one resets that state in a finally
 * block so it cannot leak into later tests.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.Json.Nodes;
using JuryApp.Core.Helpers;
using JuryApp.Host;
using JuryApp.Views;
using Plugin.FacebookClient;
using Xamarin.Forms;
using Xunit;
using static JuryApp.Tests.AppDriver;

namespace JuryApp.Tests
{
    public class AccountTests
    {
        /// <summary>
        /// One client is shared by all tests. It posts to the backend directly, bypassing the app,
        /// and downloads images so they can be compared byte for byte.
        /// </summary>
        static readonly HttpClient Http = new HttpClient();

        /// <summary>
        /// The cast throws if MainPage is not a NavigationPage. After sign-in this root is the
        /// drawer page.
        /// </summary>
        static Page Root => ((NavigationPage)Application.Current.MainPage).RootPage;

        /// <summary>
        /// The message must appear wrapped in double quotes inside a recorded alert. So "Specify
        /// your email." does not match an alert that reads "Specify your email address.".
        /// </summary>
        static bool Alerted(string message) => WaitUntil(() => AppHost.Alerts.Any(a => a.Contains($"\"{message}\"")));

        // Taps text, then waits for the alert showing message and for the page's model to take taps again.
        static void TapToAlert(string text, string message)
        {
            Tap(text);
            // On failure the assertion message lists every alert seen so far.
            Assert.True(Alerted(message), string.Join("\n", AppHost.Alerts));
            // Waits until the model is idle so the next Type or Tap acts on a settled page. The
            // cast throws if the page's BindingContext is not a BaseViewModel.
            Assert.True(WaitUntil(() => !((Core.ViewModels.BaseViewModel)AppHost.CurrentPage().BindingContext).IsBusy));
        }

        // Registration filled as a user types it, with a unique email and username.
        static string FillRegistration(string password, string confirm)
        {
            var email = $"new{Guid.NewGuid():N}@example.com";
            Type("FirstNameEntry", "Nina");
            Type("LastNameEntry", "Park");
            Type("UserNameEntry", "nina" + Guid.NewGuid().ToString("N").Substring(0, 8));
            Type("EmailEntry", email);
            // The phone is typed with formatting on purpose: the sign-up test expects it stored as
            // the digits 5551234567.
            Type("PhoneEntry", "(555) 123-4567");
            Type("PasswordEntry", password);
            Type("ConfirmPasswordEntry", confirm);
            Type("AddressEditor", "2 Elm St");
            Type("CityEntry", "Albany");
            // The state is set through SelectedItem rather than taps. The signed-in user's
            // StateCode is later expected to be NY.
            Find<Picker>("PickerStates").SelectedItem = "NY";
            Type("ZipcodeEntry", "12207");
            return email;
        }

        [Fact]
        public void SignUpWithPhotoOpensDrawerOnHowItWorks()
        {
            Restart();
            Tap("New user? Sign up");
            Assert.True(WaitUntil(() => AppHost.CurrentPage() is Registration));
            var email = FillRegistration("secret123", "secret123");
            Tap("private cases");
            Tap("public cases");
            // The page's only radio box is the terms box. Without it, SIGN UP alerts "Accept the
            // terms and conditions.".
            Tap(All<Controls.JuryAppRadioBox>().Single());

            var photo = Path.Combine(DataDir, "signup.jpg");
            // A tiny file whose exact bytes are compared with the downloaded profile image after
            // sign-up.
            File.WriteAllBytes(photo, new byte[] { 0xFF, 0xD8, 7, 7, 0xFF, 0xD9 });
            // The path is handed to the picker through this variable. It is cleared in finally so
            // later tests do not pick this file.
            Environment.SetEnvironmentVariable("JURYAPP_PICK_FILE", photo);
            try
            {
                Tap(Find<View>("ProfileImage"));
                Assert.True(WaitUntil(() => AppHost.CurrentPage() is CropView));
            }
            finally { Environment.SetEnvironmentVariable("JURYAPP_PICK_FILE", null); }
            var crop = (CropView)AppHost.CurrentPage();     // the crop renderer's Finished: result kept, page closed
            // The cropped image is stored before the modal is popped, so it is in place when
            // Registration shows again.
            App.CroppedImage = crop.Image;
            crop.DidCrop = true;
            crop.Navigation.PopModalAsync();

            Tap("SIGN UP");
            // AppHost.Describe of the current page becomes the failure message if the drawer never
            // appears.
            Assert.True(WaitUntil(() => Root is MenuDrawerMasterDetailPage), AppHost.Describe(AppHost.CurrentPage()));
            Assert.True(Alerted("Your account has been created."));
            // After sign-up the drawer opens on HowItWorks, whereas a plain sign-in lands on
            // MyCases.
            Assert.IsType<HowItWorks>(AppHost.CurrentPage());
            var user = JuryAppSettings.SharedInstance.LogedInUser;
            Assert.Equal(email, user.Email);
            Assert.True(user.IsJurorForPrivateCase && user.IsJurorForPublicCase);
            Assert.Equal(("5551234567", "NY", "12207", "Albany"), (user.Phone, user.StateCode, user.Zip, user.City));
            // Downloading ImageDisplayUrl and comparing it with the written file shows the photo
            // reached the server unchanged.
            Assert.Equal(File.ReadAllBytes(photo), Http.GetByteArrayAsync(user.ImageDisplayUrl).Result);
            Assert.True(Settings.IsLoggedIn);
            Assert.False(string.IsNullOrEmpty(Settings.AccessToken));
        }

        [Fact]
        public void SignUpMistakesShowTheirAlertAndStay()
        {
            Restart();
            Tap("New user? Sign up");
            Assert.True(WaitUntil(() => AppHost.CurrentPage() is Registration));
            // The page is kept so the test can prove that none of the failed attempts navigated
            // away.
            var page = AppHost.CurrentPage();
            // With an empty form, the first check to fail is the first name.
            TapToAlert("SIGN UP", "Specify your first name.");
            // The confirmation differs by one character, so only the password-match check fails.
            FillRegistration("secret123", "secret124");
            TapToAlert("SIGN UP", "Password and confirm password should match.");
            // Fixing only the confirmation leaves the terms box unticked, so the terms check is
            // the one that fails next.
            Type("ConfirmPasswordEntry", "secret123");
            TapToAlert("SIGN UP", "Accept the terms and conditions.");
            Assert.Same(page, AppHost.CurrentPage());
            Assert.False(Settings.IsLoggedIn);
        }

        [Fact]
        public void SignInOpensMyCasesAndPasswordDoneSignsIn()
        {
            var user = NewAccount("Sam");
            Restart();
            SignIn(user.Email, user.Password);
            Assert.IsType<MenuDrawerMasterDetailPage>(Root);
            Assert.IsType<MyCases>(AppHost.CurrentPage());
            Assert.Equal(user.Id, Settings.LoggedInUserId);

            Restart();
            // This relies on the Login page listing its entries in order: email, then password.
            var entries = All<Entry>();
            Type(entries[0], user.Email);
            Type(entries[1], user.Password);
            ((Controls.JuryAppEntry)entries[1]).InvokeCompleted();   // the keyboard's Done
            Assert.True(WaitUntil(() => AppHost.CurrentPage() is MyCases));
        }

        [Fact]
        public void SignInMistakesShowCodeOrServerMessage()
        {
            var user = NewAccount();
            Restart();
            var login = AppHost.CurrentPage();
            var entries = All<Entry>();
            TapToAlert("Login", "Specify your email.");
            Type(entries[0], "not-an-email");
            // The first two alerts come from checks on the device. The wrong password brings back
            // the server's message.
            TapToAlert("Login", "Specify a valid email.");
            Type(entries[0], user.Email);
            Type(entries[1], "wrong-password");
            TapToAlert("Login", "Invalid email or password.");
            Assert.Same(login, AppHost.CurrentPage());
            Assert.False(Settings.IsLoggedIn);
        }

        [Fact]
        public void ForgotPasswordAnswersAndReturnsToLogin()
        {
            var user = NewAccount();
            Restart();
            Tap("Forgot password?");
            Assert.True(WaitUntil(() => AppHost.CurrentPage() is ForgotPassword));
            Type("EmailEntry", "nobody@example.com");
            // An unknown email gets an alert and leaves the page on ForgotPassword.
            TapToAlert("Submit", "No account uses this email address.");
            Assert.IsType<ForgotPassword>(AppHost.CurrentPage());
            Type("EmailEntry", user.Email);
            Tap("Submit");
            // A known email shows the instructions alert and then returns to Login.
            Assert.True(Alerted($"Instructions to reset your password have been sent to {user.Email}."));
            Assert.True(WaitUntil(() => AppHost.CurrentPage() is Login));
        }

        [Fact]
        public void AlreadyHaveAnAccountShowsLogin()
        {
            Restart();
            Tap("New user? Sign up");
            Assert.True(WaitUntil(() => AppHost.CurrentPage() is Registration));
            // Last takes the final visible Label whose text is exactly Login.
            Tap(Visible().OfType<Label>().Last(l => l.Text == "Login"));
            Assert.True(WaitUntil(() => AppHost.CurrentPage() is Login));
        }

        [Fact]
        public void FacebookCanceledStaysAndSetResultSignsUpThenIn()
        {
            Restart();
            var login = AppHost.CurrentPage();
            // A null account plays the part of a cancelled Facebook dialog: the page must not
            // change and no alert may be recorded.
            CrossFacebookClient.Current.Account = null;
            Tap(All<Image>().First(i => (i.Source as FileImageSource)?.File == "icn_facebook"));
            Assert.Same(login, AppHost.CurrentPage());
            Assert.Empty(AppHost.Alerts);

            var picture = new byte[] { 0xFF, 0xD8, 9, 0xFF, 0xD9 };           // the Facebook picture, served by the backend
            // The picture is uploaded under another new account's token so the backend hosts it.
            // Its URL then serves as the Facebook PictureUrl.
            var upload = new HttpRequestMessage(HttpMethod.Post, ApiUrl + "user/image/upload") { Content = new MultipartFormDataContent { { new ByteArrayContent(picture), "image", "fb.jpg" } } };
            upload.Headers.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", NewAccount().Token);
            // The URL is read from Data.profile_image in the upload reply.
            var pictureUrl = (string)JsonNode.Parse(Http.Send(upload).Content.ReadAsStringAsync().Result)["Data"]["profile_image"];
            // The Guid-based Id and email make this Facebook user unknown to the server, so the
            // app opens Registration prefilled from the account.
            var fb = new FacebookAccount { Id = "fb" + Guid.NewGuid().ToString("N"), Email = $"fb{Guid.NewGuid():N}@example.com", FirstName = "Flo", LastName = "Book", PictureUrl = pictureUrl, Token = "fbtoken" };
            CrossFacebookClient.Current.Account = fb;
            try
            {
                Tap(All<Image>().First(i => (i.Source as FileImageSource)?.File == "icn_facebook"));
                Assert.True(WaitUntil(() => AppHost.CurrentPage() is Registration));
                Assert.Equal("Flo", Find<Entry>("FirstNameEntry").Text);
                Assert.Equal(fb.Email, Find<Entry>("EmailEntry").Text);
                // The Facebook account carries no username or phone, so both are typed, and the
                // terms box is ticked.
                Type("UserNameEntry", "flo" + Guid.NewGuid().ToString("N").Substring(0, 8));
                Type("PhoneEntry", "5551234567");
                Tap(All<Controls.JuryAppRadioBox>().Single());
                Tap("SIGN UP");
                Assert.True(WaitUntil(() => Root is MenuDrawerMasterDetailPage), AppHost.Describe(AppHost.CurrentPage()));
                // The new user's image matches the Facebook picture bytes, so sign-up carried the
                // picture over.
                Assert.Equal(picture, Http.GetByteArrayAsync(JuryAppSettings.SharedInstance.LogedInUser.ImageDisplayUrl).Result);

                // A second tap with the same account now finds an existing user and goes straight
                // to MyCases.
                Restart();
                Tap(All<Image>().First(i => (i.Source as FileImageSource)?.File == "icn_facebook"));
                Assert.True(WaitUntil(() => AppHost.CurrentPage() is MyCases), AppHost.Describe(AppHost.CurrentPage()));
                Assert.Equal(fb.Email, JuryAppSettings.SharedInstance.LogedInUser.Email);
            }
            finally { CrossFacebookClient.Current.Account = null; }
        }

        [Fact]
        public void FacebookSignInWithNoReplyLeavesLoginUsable()
        {
            var user = NewAccount("Fay");
            Restart();
            // This Facebook account reuses the email of an account created with a password.
            CrossFacebookClient.Current.Account = new FacebookAccount { Id = "fb" + Guid.NewGuid().ToString("N"), Email = user.Email, FirstName = "Fay", LastName = "Book", Token = "fbtoken" };
            EmptyReplies["signup"] = true;                                   // the account is verified, its sign-in gets no reply
            try
            {
                Tap(All<Image>().First(i => (i.Source as FileImageSource)?.File == "icn_facebook"));
                // The test waits for the model to go idle rather than for a page, because nothing
                // is expected to navigate.
                Assert.True(WaitUntil(() => !((Core.ViewModels.BaseViewModel)AppHost.CurrentPage().BindingContext).IsBusy));
            }
            finally { CrossFacebookClient.Current.Account = null; EmptyReplies.Clear(); }
            Assert.IsType<Login>(AppHost.CurrentPage());

            // A normal sign-in right afterwards shows the Login page still works.
            SignIn(user.Email, user.Password);
            Assert.True(WaitUntil(() => AppHost.CurrentPage() is MyCases), AppHost.Describe(AppHost.CurrentPage()));
        }

        [Fact]
        public void SignOutShowsLoginAlsoAfterRestart()
        {
            var user = NewAccount("Out");
            Restart();
            SignIn(user.Email, user.Password);
            var drawer = (MenuDrawerMasterDetailPage)Root;
            Tap(Visible(drawer.Flyout).First(e => e is Label l && l.Text == "Logout"));
            Assert.True(WaitUntil(() => AppHost.CurrentPage() is Login));
            // The logout confirmation must have been shown. The checks that follow show the
            // session was cleared from Settings, the shared settings instance and the SQLite
            // store.
            Assert.True(Alerted("Are you sure you want to log out?"));
            Assert.False(Settings.IsLoggedIn);
            Assert.True(string.IsNullOrEmpty(Settings.AccessToken));
            Assert.Null(JuryAppSettings.SharedInstance.LogedInUser);
            Assert.Null(Core.Services.SQLiteDataStore.GetInstance().GetUser().Result);

            // keepSignIn keeps stored sign-in state across the restart. Since logout cleared it,
            // the app must still open on Login.
            Restart(keepSignIn: true);
            Assert.IsType<Login>(AppHost.CurrentPage());
        }

        [Fact]
        public void ExpiredAccessTokenIsRefreshedElseSessionExpiredShowsLogin()
        {
            var user = NewAccount("Exp");
            // A filed case gives MyCases something to load, so seeing it listed proves the
            // refreshed token worked.
            var caseId = FileCase(user, NewAccount());
            Restart();
            SignIn(user.Email, user.Password);
            Settings.AccessToken = "stale-" + user.Id;              // a token the server no longer accepts, then a restart:
            Restart(keepSignIn: true);                              // My cases and the menu's badge count both refresh it
            Assert.True(WaitUntil(() => ((Core.ViewModels.MyCasesViewModel)AppHost.CurrentPage().BindingContext).CaseListToShow.Any(c => c.CaseID == caseId)));
            Assert.True(WaitUntil(() => !((Core.ViewModels.MyCasesViewModel)AppHost.CurrentPage().BindingContext).IsBusy));
            // No alert may appear, in particular no session-expired alert.
            Assert.Empty(AppHost.Alerts);
            // The stored token must be a new one: neither empty nor the stale value.
            Assert.False(string.IsNullOrEmpty(Settings.AccessToken) || Settings.AccessToken.StartsWith("stale"));

            Settings.AccessToken = "stale";
            Settings.RefreshToken = "gone";                          // and a refresh token it refuses
            // Opening Invitations sends a request with both tokens refused. That request raises
            // the session-expired alert and returns to Login.
            Tap(Visible(((MenuDrawerMasterDetailPage)Root).Flyout).First(e => e is Label l && l.Text == "Invitations"));
            Assert.True(Alerted("Your session has expired. Please log in again."));
            Assert.True(WaitUntil(() => AppHost.CurrentPage() is Login));
            Assert.False(Settings.IsLoggedIn);
        }
    }
}
