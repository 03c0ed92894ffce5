/*
 * Drives the add and edit case page through the app host against the in-process server, acting as
 * plaintiff, defendant and juror. The private helpers reach the page state each test needs: sign
 * in, open a new or existing case, pick a defendant and jurors in their popups, set the voting
 * date, and tap delete badges. Each test taps controls or runs view-model commands, waits on
 * alerts or page changes, and then reads the stored case back over the API with Post. Environment
 * variables stand in for the device's file and contact pickers, and they are always cleared in
 * finally blocks so later tests get the default pickers. Alerts is a shared list, so the helpers
 * clear it under a lock before an action whose alert they check.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.Json.Nodes;
using JuryApp.Controls;
using JuryApp.Core.ViewModels;
using JuryApp.Host;
using JuryApp.Views;
using Xamarin.Forms;
using Xunit;
using static JuryApp.Tests.AppDriver;

namespace JuryApp.Tests
{
    /// <summary>
    /// Each test creates fresh accounts with NewAccount and restarts the app when it signs in, so
    /// tests do not depend on one another's cases.
    /// </summary>
    public class AddCaseTests
    {
        /// <summary>
        /// Valid only while the current page is bound to an AddEditCaseViewModel; on any other page
        /// the cast throws InvalidCastException.
        /// </summary>
        static AddEditCaseViewModel Vm => (AddEditCaseViewModel)AppHost.CurrentPage().BindingContext;

        /// <summary>
        /// The message is matched with its surrounding double quotes, so a short message is not
        /// found inside a longer alert that merely contains it. The check succeeds if any alert
        /// recorded since the last clear matches.
        /// </summary>
        static bool Alerted(string message) => WaitUntil(() => AppHost.Alerts.Any(a => a.Contains($"\"{message}\"")));

        /// <summary>
        /// Clearing first means a later Alerted call can only match an alert raised by this
        /// submission. The lock is taken on the same list the host writes alerts into.
        /// </summary>
        static void Submit(bool edit = false)
        {
            lock (AppHost.Alerts) AppHost.Alerts.Clear();
            Run(edit ? Vm.EditCaseCommand : Vm.AddCaseCommand);
        }

        /// <summary>
        /// Restarting first gives each sign-in a fresh app.
        /// </summary>
        static void SignInAs(Account user)
        {
            Restart();
            SignIn(user.Email, user.Password);
            // Waits for My cases to finish loading. On timeout, the message shows the current
            // page, its busy flag and every alert, so a failed sign-in can be diagnosed.
            Assert.True(WaitUntil(() => AppHost.CurrentPage() is MyCases && !((MyCasesViewModel)AppHost.CurrentPage().BindingContext).IsBusy),
                AppHost.Describe(AppHost.CurrentPage()) + "busy=" + ((AppHost.CurrentPage().BindingContext as JuryApp.Core.ViewModels.BaseViewModel)?.IsBusy) + "\n" + string.Join("\n", AppHost.Alerts));
        }

        // My cases → add.
        static void OpenAddCase(Account user)
        {
            SignInAs(user);
            // The add button has no text, so it is found by its image file name.
            Tap(All<Image>().First(i => (i.Source as FileImageSource)?.File == "icn_add"));
            Assert.True(WaitUntil(() => AppHost.CurrentPage() is AddCase));
        }

        // My cases → the (only) ongoing case, opened for editing once its details are loaded.
        static void OpenCase(Account user)
        {
            SignInAs(user);
            var cases = (MyCasesViewModel)AppHost.CurrentPage().BindingContext;
            // Requires that the user has exactly one case in My cases. Otherwise the wait times
            // out and the assertion fails.
            Assert.True(WaitUntil(() => cases.CaseListToShow.Count == 1));
            var listed = cases.CaseListToShow[0];
            Run(cases.GoToCaseDetailCommand, listed);
            // A reference comparison: the editor replaces the list's Case object with the one it
            // fetched, so inequality shows the details have arrived.
            Assert.True(WaitUntil(() => AppHost.CurrentPage() is AddCase && Vm.Case != listed));        // the details fetched
            // Sign-in and loading may have raised alerts. Clearing them keeps later Alerted checks
            // limited to the editing steps.
            lock (AppHost.Alerts) AppHost.Alerts.Clear();
        }

        // The Android renderer's part when a date is picked: the picker's Date, and its Text from it.
        static void PickDate(int days)
        {
            // Sets both properties that a platform renderer would set, because the page's
            // validation looks at what the picker holds. The text is the date in "MMM dd yyyy"
            // form followed by a fixed end-of-day time.
            var picker = Find<JuryAppDatePicker>("VotingDatePicker");
            picker.Date = DateTime.Today.AddDays(days);
            picker.Text = picker.Date.ToString("MMM dd yyyy") + " at 11:59 PM";
        }

        // In the defendant popup (opened unless shown): search by email, tap the row, save.
        static void PickDefendant(Account defendant)
        {
            // A failed submit may already have opened the popup, which is why the tap happens only
            // when it is not shown.
            if (!(AppHost.CurrentPage() is DefendantSelectionPopup)) Tap("Select");
            Assert.True(WaitUntil(() => AppHost.CurrentPage() is DefendantSelectionPopup p && !((DefendantSelectionPopUpViewModel)p.BindingContext).IsBusy));
            var popup = (DefendantSelectionPopUpViewModel)AppHost.CurrentPage().BindingContext;
            // The popup's first list load can still be running here, and a search started now
            // could be overwritten by it.
            Assert.True(WaitUntil(() => !popup.IsBusy));
            Run(popup.PerformDefendantSearchCommand, defendant.Email);
            // Waits for a single result with the expected id, and also for its name to be
            // rendered, so the Tap below can find the row.
            Assert.True(WaitUntil(() => popup.DefendantListToShow.Count == 1 && popup.DefendantListToShow[0].DefendantId == defendant.Id && FindText(popup.DefendantListToShow[0].DefendantName) != null));
            Tap(popup.DefendantListToShow[0].DefendantName);
            Tap("Save");
            // Waiting on DefendantID confirms that Save copied the choice into the case, not just
            // that the popup closed.
            Assert.True(WaitUntil(() => AppHost.CurrentPage() is AddCase && Vm.Case.DefendantID == defendant.Id));
        }

        // In the juror popup (opened unless shown): search each by email and tap its row.
        static void ChooseJurors(params Account[] jurors)
        {
            if (!(AppHost.CurrentPage() is PickJurorPopup)) Tap("Pick jurors");
            // The popup loads an initial juror list. Searching before it is idle would race with
            // that load.
            Assert.True(PopupIdle<PickJurorPopup>());
            var popup = (PickJurorPopUpViewModel)AppHost.CurrentPage().BindingContext;
            foreach (var juror in jurors)
            {
                // Each search waits for the previous one to finish, so the result check below sees
                // this juror's search.
                Assert.True(WaitUntil(() => !popup.IsBusy));
                Run(popup.PerformJuroroSearchCommand, juror.Email);
                // The search by email must narrow to exactly this juror, whose visible name is
                // then tapped to select them.
                Assert.True(WaitUntil(() => popup.JurorListToShow.Count == 1 && popup.JurorListToShow[0].JurorId == juror.Id && FindText(popup.JurorListToShow[0].JurorVisibileName) != null));
                Tap(popup.JurorListToShow[0].JurorVisibileName);
            }
        }

        /// <summary>
        /// Adds Save to ChooseJurors. ChooseJurors alone leaves the popup open, so a test can add
        /// phone contacts before saving.
        /// </summary>
        static void PickJurors(params Account[] jurors)
        {
            ChooseJurors(jurors);
            Tap("Save");
            Assert.True(WaitUntil(() => AppHost.CurrentPage() is AddCase));
        }

        // The renderer's part: the item's view from the list's template; then a tap on its delete badge.
        static void TapDelete(string list, object item)
        {
            // The row is never laid out on the host, so the view is built from the list's item
            // template and bound to the item, as a renderer would. The delete image is found among
            // its elements.
            var view = (View)Find<CollectionView>(list).ItemTemplate.CreateContent();
            view.BindingContext = item;
            Tap(AppHost.Elements(view).OfType<Image>().First(i => (i.Source as FileImageSource)?.File == "icn_delete"));
        }

        /// <summary>
        /// Reads the first entry of the Data array in the case/detail reply, as the given user sees
        /// it.
        /// </summary>
        static JsonNode Case(Account user, int id) => Post("case/detail", new { caseid = id }, user.Token)["Data"][0];

        /// <summary>
        /// Returns null when the case has no invitation for the user. The int? cast also gives null
        /// for an entry without a userid instead of throwing.
        /// </summary>
        static JsonNode Invitation(JsonNode k, Account user) => k["casedefjurorinvitations"].AsArray().FirstOrDefault(i => (int?)i["userid"] == user.Id);

        static void Upload(Account user, int caseId, string name)
        {
            // The form carries the case id as "caseid" and a two-byte file under "docs[]", with
            // the given file name.
            var form = new MultipartFormDataContent { { new StringContent(caseId.ToString()), "caseid" }, { new ByteArrayContent(new byte[] { 1, 2 }), "docs[]", name } };
            var request = new HttpRequestMessage(HttpMethod.Post, ApiUrl + "case/documents/upload") { Content = form };
            request.Headers.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", user.Token);
            // Sends synchronously and throws if the server does not return a success status, so a
            // failed upload stops the test here.
            new HttpClient().Send(request).EnsureSuccessStatusCode();
        }

        /// <summary>
        /// Casts the binding context to BaseViewModel, which works for any popup whose view model
        /// derives from it.
        /// </summary>
        static bool PopupIdle<T>() => WaitUntil(() => AppHost.CurrentPage() is T && !((BaseViewModel)AppHost.CurrentPage().BindingContext).IsBusy);

        [Fact]
        public void PickersSayWhenTheListOrSearchGetsNoReplyAndStillSearchAfterwards()
        {
            var (plaintiff, defendant, juror) = (NewAccount("Pia"), NewAccount("Dov"), NewAccount("Jun"));
            OpenAddCase(plaintiff);
            NoReply("defendants/list");
            Tap("Select");
            Assert.True(Alerted("Something went wrong.") && PopupIdle<DefendantSelectionPopup>());
            NoReply("defendants/search");
            Run(((DefendantSelectionPopUpViewModel)AppHost.CurrentPage().BindingContext).PerformDefendantSearchCommand, defendant.Email);
            Assert.True(Alerted("Something went wrong.") && PopupIdle<DefendantSelectionPopup>());
            EmptyReplies.Clear();
            PickDefendant(defendant);

            // The juror count goes from zero to one here, giving the picker room for one juror.
            Tap("+");
            NoReply("jurors/list");
            Tap("Pick jurors");
            Assert.True(Alerted("Something went wrong.") && PopupIdle<PickJurorPopup>());
            NoReply("jurors/search");
            Run(((PickJurorPopUpViewModel)AppHost.CurrentPage().BindingContext).PerformJuroroSearchCommand, juror.Email);
            Assert.True(Alerted("Something went wrong.") && PopupIdle<PickJurorPopup>());
            EmptyReplies.Clear();
            PickJurors(juror);
            // A single juror in the page's list shows that the earlier failures left no stale
            // entries behind.
            Assert.Equal(juror.Id, Assert.Single(Vm.JurorListToShow).JurorId);
        }

        [Fact]
        public void AddCaseShowsEachMissingFieldThenServerHoldsCaseInvitationsAndDocument()
        {
            var (plaintiff, defendant, juror) = (NewAccount("Pia"), NewAccount("Dov"), NewAccount("Jun"));
            OpenAddCase(plaintiff);
            Submit();
            Assert.True(Alerted("Select a defendant."));
            Assert.True(WaitUntil(() => AppHost.CurrentPage() is DefendantSelectionPopup p && !((DefendantSelectionPopUpViewModel)p.BindingContext).IsBusy));   // the page opens the picker
            PickDefendant(defendant);

            Submit();
            Assert.True(Alerted("Specify the case details."));
            Type("CaseDetailsEditor", "My neighbour kept my ladder.");
            Submit();
            Assert.True(Alerted("Specify the time frame for voting."));
            PickDate(3);
            Submit();
            Assert.True(Alerted("Select the number of jurors."));
            Tap("+");
            Submit();
            Assert.True(Alerted("Select the jurors."));
            PickJurors(juror);                                                                    // opened by the check
            var file = Path.Combine(DataDir, "receipt.txt");
            File.WriteAllText(file, "ladder receipt");
            // The file picker returns the file named by this variable. Resetting it in finally
            // keeps the override out of other tests.
            Environment.SetEnvironmentVariable("JURYAPP_PICK_FILE", file);
            // The document picker opens by tapping its size-limit hint text.
            try { Tap("Each document can be up to 5 MB, and all documents together up to 20 MB."); }
            finally { Environment.SetEnvironmentVariable("JURYAPP_PICK_FILE", null); }
            Assert.True(Vm.CaseDocumentsPresent);
            Submit();
            // This plaintiff has no subscription, so a successful submit leads to the payment page
            // rather than back to My cases.
            Assert.True(WaitUntil(() => AppHost.CurrentPage() is ProceedToPay));

            // The account is new, so the first case in its plaintiff list is the one just created.
            var k = Post("case/list", new { paged = 1, limit = 5, usertype = "1" }, plaintiff.Token)["Data"][0];
            Assert.Equal("My neighbour kept my ladder.", (string)k["p_case_text"]);
            Assert.Equal(defendant.Id, (int)k["defendant_user_id"]);
            Assert.NotNull(Invitation(k, juror));
            Assert.Equal("receipt.txt", (string)k["casedocuments"][0]["doc_name"]);
        }

        [Fact]
        public void UnpaidCaseGoesToPaymentWhereBillingAnswersUnpaidAndRestoreFails()
        {
            var (plaintiff, juror) = (NewAccount("Pam"), NewAccount("Jay"));
            var contacts = Path.Combine(DataDir, "contacts.txt");
            File.WriteAllLines(contacts, new[] { "Uncle Bob,555-0100", "Aunt May,(555) 010-1" });
            // The contact picker reads name and number pairs from the file named by this variable.
            Environment.SetEnvironmentVariable("JURYAPP_CONTACTS_FILE", contacts);
            try
            {
                OpenAddCase(plaintiff);
                // The phone-contacts icon next to the defendant field opens the contact list
                // instead of the app-user search.
                Tap(All<Image>().First(i => (i.Source as FileImageSource)?.File == "icn_phone_contacts_white"));
                Assert.True(WaitUntil(() => FindText("Aunt May") != null));
                Tap("Aunt May");
                Tap("Save");
            }
            finally { Environment.SetEnvironmentVariable("JURYAPP_CONTACTS_FILE", null); }
            Assert.True(WaitUntil(() => AppHost.CurrentPage() is AddCase && Vm.DefendantName == "Aunt May"));
            Type("CaseDetailsEditor", "She never returned my pie dish.");
            PickDate(2);
            Tap("+");
            Tap("Pick jurors");
            Assert.True(PopupIdle<PickJurorPopup>());
            var pick = (PickJurorPopUpViewModel)AppHost.CurrentPage().BindingContext;
            // Automatic picking fills the selection up to the juror count, which is one here.
            Tap("Automatically");
            Assert.True(WaitUntil(() => pick.SelectedJurorList.Count == 1));
            Tap("Save");
            Submit();
            Assert.True(WaitUntil(() => AppHost.CurrentPage() is ProceedToPay));
            // The stored defendant phone keeps only the digits of the contact's number, so "(555)
            // 010-1" becomes "5550101".
            Assert.Equal("5550101", (string)Post("case/list", new { paged = 1, limit = 5, usertype = "1" }, plaintiff.Token)["Data"][0]["defendant_phone"]);

            Tap("Monthly plan");
            Tap("Proceed to pay");
            // The host has no in-app billing, so paying fails with an alert and the page stays
            // open.
            Assert.True(Alerted("In-app billing is not available on this device."));
            Assert.IsType<ProceedToPay>(AppHost.CurrentPage());
            Tap("Restore");
            Assert.True(Alerted("Your subscription could not be restored."));
            Tap("Terms and Conditions");
            Assert.True(WaitUntil(() => AppHost.CurrentPage() is PrivacyAndTerms && FindText("Terms and Conditions") != null));
            // PopAsync is not awaited; the next WaitUntil waits for the pop before checking the
            // privacy page.
            AppHost.CurrentPage().Navigation.PopAsync();
            Tap("Privacy Policy");
            Assert.True(WaitUntil(() => AppHost.CurrentPage() is PrivacyAndTerms && FindText("Privacy Policy") != null));
        }

        [Fact]
        public void SubscribedPlaintiffsCaseIsAddedWithoutPaymentAndTheAddPageCloses()
        {
            var (plaintiff, defendant, juror) = (NewAccount("Pim"), NewAccount("Dex"), NewAccount("Jeb"));
            // Purchases are accepted only around this one validation call. An Error of 0 means the
            // subscription was recorded, and the flag is reset in finally so other tests see
            // refused purchases.
            Server.Billing.AcceptPurchases = true;
            try { Assert.Equal(0, (int)Post("purchase/validate", new { productId = "jury_case_monthly", recieptcode = "r1" }, plaintiff.Token)["Error"]); }
            finally { Server.Billing.AcceptPurchases = false; }
            OpenAddCase(plaintiff);
            PickDefendant(defendant);
            Type("CaseDetailsEditor", "Paid case.");
            PickDate(4);
            Tap("+");
            PickJurors(juror);
            Submit();
            // A subscribed plaintiff skips payment: the case is created at once, the page closes
            // and My cases is shown.
            Assert.True(Alerted("Your case has been created."));
            Assert.True(WaitUntil(() => AppHost.CurrentPage() is MyCases));
        }

        [Fact]
        public void PlaintiffEditsTextJurorsAndDocuments()
        {
            var (plaintiff, defendant, kept, dropped, added) = (NewAccount("Pat"), NewAccount("Dee"), NewAccount("Kim"), NewAccount("Rex"), NewAccount("Ada"));
            // Files a case with two jurors through the API and attaches one document, so the
            // editor opens with both lists filled.
            var id = FileCase(plaintiff, defendant, new[] { kept, dropped });
            Upload(plaintiff, id, "photo.jpg");
            OpenCase(plaintiff);
            Type("CaseDetailsEditor", "The fence is a metre onto my land.");
            // With the platform's default answer, both delete confirmations are accepted. The
            // server check at the end relies on that.
            TapDelete("CollectionViewDocuments", Vm.DocumentListToShow[0]);
            Assert.True(Alerted("Are you sure you want to delete this document?"));
            TapDelete("JurorCollectionView", Vm.JurorListToShow.First(j => j.JurorId == dropped.Id));
            Assert.True(Alerted("Are you sure you want to remove this juror?"));
            // One juror was removed, so the count is raised again before another juror is added.
            Tap("+");
            PickJurors(added);
            Submit(edit: true);
            Assert.True(Alerted("The case has been updated."));

            var k = Case(plaintiff, id);
            Assert.Equal("The fence is a metre onto my land.", (string)k["p_case_text"]);
            // The deletions and the added juror reach the server only through the edit submission,
            // and are checked here.
            Assert.Empty(k["casedocuments"].AsArray());
            Assert.Null(Invitation(k, dropped));
            Assert.NotNull(Invitation(k, kept));
            Assert.NotNull(Invitation(k, added));
        }

        [Fact]
        public void DeleteAnsweredNoKeepsJurorAndDocument()
        {
            var (plaintiff, defendant, juror) = (NewAccount("Pol"), NewAccount("Dan"), NewAccount("Joy"));
            var id = FileCase(plaintiff, defendant, new[] { juror });
            Upload(plaintiff, id, "plan.pdf");
            OpenCase(plaintiff);
            // Every confirmation is answered No for the rest of this test.
            AppHost.Platform.AlertAnswer = a => false;          // "No"
            TapDelete("CollectionViewDocuments", Vm.DocumentListToShow[0]);
            TapDelete("JurorCollectionView", Vm.JurorListToShow[0]);
            // Both confirmations were shown, and after two refusals both lists still hold their
            // one item.
            Assert.True(WaitUntil(() => AppHost.Alerts.Count == 2));
            Assert.Single(Vm.DocumentListToShow);
            Assert.Single(Vm.JurorListToShow);
        }

        [Fact]
        public void DefendantAddsOwnJurorsAndRebuttal()
        {
            var (plaintiff, defendant, juror) = (NewAccount("Peg"), NewAccount("Dot"), NewAccount("Ivy"));
            // The case is filed without jurors, so the defendant's first submit stops at the juror
            // count.
            var id = FileCase(plaintiff, defendant);
            OpenCase(defendant);
            Submit(edit: true);
            Assert.True(Alerted("Select the number of jurors."));
            Tap("+");
            PickJurors(juror);
            Submit(edit: true);
            // The defendant's checks run in this order: juror count and jurors first, then
            // rebuttal text.
            Assert.True(Alerted("Specify your rebuttal."));
            Type("RebutalEditor", "The ladder was a gift.");
            Submit(edit: true);
            Assert.True(Alerted("Your response has been saved."));

            var k = Case(defendant, id);
            Assert.Equal("The ladder was a gift.", (string)k["rebuttal_text"]);
            // Jurors added by the defendant carry invited_by 2, the same value the defendant sends
            // as usertype in case/update.
            Assert.Equal(2, (int)Invitation(k, juror)["invited_by"]);
        }

        [Fact]
        public void JurorVotesForAPartyWithRetributionAndSeesTheVoteOnTheCase()
        {
            var (plaintiff, defendant, juror) = (NewAccount("Pip"), NewAccount("Don"), NewAccount("Jan"));
            FileCase(plaintiff, defendant, new[] { juror });
            // The juror accepts their invitation through the API, so the case shows up in their My
            // cases with voting enabled.
            var invitation = Post("user/invitations", new { paged = 1, limit = 5, status = 0, type = "recieved" }, juror.Token)["Data"][0];
            Post("userinvitation/updateinvitaionstatus", new { invitation_id = (int)invitation["id"], status = 1 }, juror.Token);
            OpenCase(juror);
            Submit(edit: true);
            Assert.True(Alerted("Cast your vote first."));
            // "Defendant" appears in more than one label on the page; the last one is taken as the
            // vote choice.
            Tap(All<Label>().Last(l => l.Text == "Defendant"));
            Submit(edit: true);
            Assert.True(Alerted("Enter the retribution."));
            Type("RetributionEditor", "Apologise in writing.");
            Submit(edit: true);
            Assert.True(Alerted("Your vote has been recorded."));
            Assert.True(WaitUntil(() => AppHost.CurrentPage() is MyCases));

            // Reopening the case shows the saved vote: the defendant radio image is active and the
            // retribution text is filled.
            OpenCase(juror);
            Assert.Equal("btn_check_active", Vm.DefendantRadioButtonImage);
            Assert.Equal("Apologise in writing.", Find<Editor>("RetributionEditor").Text);
        }

        [Fact]
        public void GoingPrivateAsksBeforeRemovingPublicOnlyJurors()
        {
            var (plaintiff, both, publicOnly) = (NewAccount("Pru"), NewAccount("Bo"), NewAccount("Pu"));
            // This juror accepts only public cases, so switching the case to private must offer to
            // remove them.
            Post("user/updateuser", new { first_name = "Pu", last_name = "Only", username = "pub" + publicOnly.Id, is_juror_private = 0, is_juror_public = 1 }, publicOnly.Token);
            OpenAddCase(plaintiff);
            // Two taps raise the juror count to two, room for both jurors.
            Tap("+");
            Tap("+");
            PickJurors(both, publicOnly);
            // The first switch to private is refused and must leave the case public with both
            // jurors.
            AppHost.Platform.AlertAnswer = a => false;
            Tap("Private");
            // The alert lists the names of the jurors it would remove; index 1 is the public-only
            // juror, who was picked second.
            Assert.True(Alerted("Private case: these jurors do not take such cases and will be removed: " + Vm.JurorListToShow[1].JurorVisibileName + ". Continue?"));
            Assert.False(Vm.IsPrivateCase);
            Assert.Equal(2, Vm.JurorListToShow.Count);

            AppHost.Platform.AlertAnswer = a => true;
            Tap("Private");
            Assert.True(WaitUntil(() => Vm.IsPrivateCase && Vm.JurorListToShow.Count == 1));
            Assert.Equal(both.Id, Vm.JurorListToShow[0].JurorId);
            // Removing a juror also lowers the juror count, from two to one.
            Assert.Equal(1, Vm.Case.NumOfJurors);
        }

        [Fact]
        public void GoingPrivateRemovesTwoPhoneContactJurors()
        {
            var plaintiff = NewAccount("Pia");
            var contacts = Path.Combine(DataDir, "contacts.txt");
            File.WriteAllLines(contacts, new[] { "Uncle Bob,555-0100", "Aunt May,555-0101" });
            Environment.SetEnvironmentVariable("JURYAPP_CONTACTS_FILE", contacts);
            try
            {
                OpenAddCase(plaintiff);
                Tap("+");
                Tap("+");
                Tap("Pick jurors");
                Assert.True(PopupIdle<PickJurorPopup>());
                Tap("Phone contacts");
                Assert.True(WaitUntil(() => FindText("Aunt May") != null));
                Tap("Uncle Bob");
                Tap("Aunt May");
                Tap("Save");
            }
            finally { Environment.SetEnvironmentVariable("JURYAPP_CONTACTS_FILE", null); }
            // Saving the contact list returns to the juror popup, which needs its own Save to
            // reach the page.
            Assert.True(PopupIdle<PickJurorPopup>());
            Tap("Save");
            Assert.True(WaitUntil(() => AppHost.CurrentPage() is AddCase && Vm.JurorListToShow.Count == 2));

            AppHost.Platform.AlertAnswer = a => true;
            Tap("Private");                                                                       // neither contact takes private cases
            Assert.True(WaitUntil(() => Vm.IsPrivateCase && Vm.JurorListToShow.Count == 0));
            // Both contacts are removed, so the count drops to zero.
            Assert.Equal(0, Vm.Case.NumOfJurors);
        }

        [Fact]
        public void JurorCountStopsAtSixAndAtThePickedJurorsAndContactsFollowALaterCount()
        {
            var (plaintiff, juror) = (NewAccount("Pen"), NewAccount("Jo"));
            OpenAddCase(plaintiff);
            // The seventh tap goes past the maximum and only raises the alert.
            for (var i = 0; i < 7; i++) Tap("+");
            Assert.True(Alerted("A case can have at most 6 jurors."));
            Assert.Equal(6, Vm.Case.NumOfJurors);
            // Five taps take the count from six to one; two more taps after cancelling the popup
            // make it three.
            for (var i = 0; i < 5; i++) Tap("-");
            Tap("Pick jurors");
            Assert.True(PopupIdle<PickJurorPopup>());
            Tap("Cancel");
            Tap("+");
            Tap("+");

            var contacts = Path.Combine(DataDir, "contacts.txt");
            File.WriteAllLines(contacts, new[] { "Uncle Bob,555-0100", "Aunt May,555-0101" });
            Environment.SetEnvironmentVariable("JURYAPP_CONTACTS_FILE", contacts);
            try
            {
                // One app user is picked, leaving room for two contacts out of the three.
                ChooseJurors(juror);
                Tap("Phone contacts");                                                            // 3 asked, 1 picked: 2 left
                Assert.True(WaitUntil(() => FindText("Aunt May") != null));
                Tap("Uncle Bob");
                Tap("Aunt May");
                Tap("Save");
            }
            finally { Environment.SetEnvironmentVariable("JURYAPP_CONTACTS_FILE", null); }
            Assert.True(PopupIdle<PickJurorPopup>());
            Tap("Save");
            Assert.True(WaitUntil(() => AppHost.CurrentPage() is AddCase));
            // One app user plus two contacts gives three jurors on the page.
            Assert.Equal(3, Vm.JurorListToShow.Count);
            // The count cannot drop below the number of jurors already picked, so this tap leaves
            // it at three.
            Tap("-");
            Assert.Equal(3, Vm.Case.NumOfJurors);
        }
    }
}
