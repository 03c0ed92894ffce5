/*
 * Checks the case lists and the case details page against cases filed on the server through the
 * API, for guests and signed-in users. The helpers read the current page's view model, pick menu
 * items and filters, open search, and build list rows from item templates the way a renderer
 * would, then tap them. Tests file cases with FileCase, invitations, votes and uploads, restart
 * the app and sign in, and then wait for each view model to leave its busy state before asserting.
 * Paging, refresh, swipe actions and abuse flags are triggered through the Xamarin.Forms
 * controller interfaces that platform renderers call.
 */
using System;
using System.Linq;
using System.Net.Http;
using JuryApp.Core.ViewModels;
using JuryApp.Host;
using JuryApp.Views;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xunit;
using static JuryApp.Tests.AppDriver;
using Case = JuryApp.Core.Models.Case;
using CaseDetailsPage = JuryApp.Views.CaseDetails;

namespace JuryApp.Tests
{
    // All cases (signed in and as a guest), My cases and case details, on the host against the in-process server.
    public class CaseListTests
    {
        /// <summary>
        /// Casts the current page's binding context to T; this throws if the page is bound to
        /// another type.
        /// </summary>
        static T Vm<T>() => (T)AppHost.CurrentPage().BindingContext;

        /// <summary>
        /// True only when the page is of type T and its view model has finished loading, so list
        /// checks do not run mid-load.
        /// </summary>
        static bool Shows<T>() => AppHost.CurrentPage() is T && !Vm<BaseViewModel>().IsBusy;

        static void Menu(string item)
        {
            // The current page must sit inside a FlyoutPage; the item is looked up only within the
            // flyout menu.
            Tap(FindText(item, ((FlyoutPage)AppHost.CurrentPage().Parent).Flyout));
            // Waits until the chosen page shows the item's text and is no longer busy.
            Assert.True(WaitUntil(() => FindText(item) != null && !Vm<BaseViewModel>().IsBusy));
        }

        static void Filter(string name)
        {
            // The third header image opens the filter popup on the list pages.
            Tap(Find<Image>("ImageThirdColumn"));
            Assert.True(WaitUntil(() => AppHost.CurrentPage() is CaseFilterPopup));
            Tap(name);
            // Waits for the popup stack to empty and the filtered list to finish loading.
            Assert.True(WaitUntil(() => !PopupNavigation.Instance.PopupStack.Any() && !Vm<BaseViewModel>().IsBusy));
        }

        /// <summary>
        /// Returns null when the header image has no file source, which is how the details tests
        /// detect that editing is not offered.
        /// </summary>
        static string EditIcon() => (Find<Image>("ImageThirdColumn").Source as FileImageSource)?.File;

        static void Search(string text)
        {
            Tap(Find<Image>("ImageSearch"));
            // The search box appears once the search image is tapped; the text is typed into it.
            Type("EntrySearch", text);
        }

        // The row a renderer inflates for c in the page's CollectionView (My cases).
        static View Card(Case c)
        {
            var list = All<CollectionView>().First();
            var card = (View)list.ItemTemplate.CreateContent();
            card.BindingContext = c;
            // The row is given the list as its parent, as an inflated row would have.
            card.Parent = list;
            return card;
        }

        /// <summary>
        /// Returns null for any other page, so a count or index on the result then throws.
        /// </summary>
        static System.Collections.Generic.IList<Case> Cases() => AppHost.CurrentPage().BindingContext switch
        {
            AllCasesViewModel a => a.CaseListToShow,
            MyCasesViewModel m => m.CaseListToShow,
            _ => null,
        };

        /// <summary>
        /// Picks the juror's pending invitation for this case among all their invitations and
        /// accepts it.
        /// </summary>
        static void Accept(Account juror, int caseId)
        {
            var invite = Post("user/invitations", new { status = 0, type = "received" }, juror.Token)["Data"].AsArray().First(i => (int)i["caseid"] == caseId);
            Post("userinvitation/updateinvitaionstatus", new { invitation_id = (int)invite["id"], status = 1 }, juror.Token);
        }

        /// <summary>
        /// Votes as a juror, with usertype 3, through case/update.
        /// </summary>
        static void Vote(Account juror, int caseId, int voteTo, string retribution) =>
            Post("case/update", new { caseid = caseId, usertype = 3, case_details = new { vote_to = voteTo, retribution } }, juror.Token);

        static bool Abuse(Account me, int caseId) => (bool)Post("case/detail", new { caseid = caseId }, me.Token)["Data"][0]["abuse"];

        /// <summary>
        /// Unlike the upload in AddCaseTests, this one does not check the reply status.
        /// </summary>
        static void Upload(Account who, int caseId, string name)
        {
            var request = new HttpRequestMessage(HttpMethod.Post, ApiUrl + "case/documents/upload")
            {
                Content = new MultipartFormDataContent { { new StringContent(caseId.ToString()), "caseid" }, { new ByteArrayContent(new byte[] { 37, 80, 68, 70 }), "docs[]", name } },
            };
            request.Headers.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", who.Token);
            new HttpClient().Send(request);
        }

        /// <summary>
        /// A random nine-character word, so searches match only the cases filed by this test on the
        /// shared server.
        /// </summary>
        static string Word() => "w" + Guid.NewGuid().ToString("N").Substring(0, 8);

        [Fact]
        public void GuestAllCasesLoadsMoreRefreshesAndLogsIn()
        {
            var (a, b) = (NewAccount("Ann"), NewAccount("Ben"));
            // Twenty-one cases: one more than the first page, so loading more adds at least one
            // case.
            for (var i = 0; i < 21; i++) FileCase(a, b);
            Restart();
            Tap("Skip");
            Assert.True(WaitUntil(() => Shows<AllCases>() && Cases().Count == 20));
            var menu = (MainMenuViewModel)((FlyoutPage)AppHost.CurrentPage().Parent).Flyout.BindingContext;
            Assert.Equal(JuryApp.Core.Common.MenuItems.AllCases, Assert.Single(menu.MenuItemList, m => m.IsSelected).MenuType);   // one highlighted item
            Assert.DoesNotContain(All<Image>(), i => (i.Source as FileImageSource)?.File == "icn_flag");   // no abuse flag for guests

            var list = All<ListView>().First();
            // Showing the last cell is what asks the list for its next page.
            list.SendCellAppearing(((ITemplatedItemsView<Cell>)list).TemplatedItems.Last());
            Assert.True(WaitUntil(() => Cases().Count > 20));

            var fresh = FileCase(a, b, text: "Filed after the list was shown");
            ((IListViewController)list).SendRefreshing();
            Assert.True(WaitUntil(() => Cases().Count == 20 && Cases()[0].CaseID == fresh));

            // For a guest, the first header image leads to the login page.
            Tap(Find<Image>("ImageFirstColumn"));
            Assert.True(WaitUntil(() => AppHost.CurrentPage() is Login));
        }

        [Fact]
        public void AllCasesSearchesAfterTheDebounceAndFilters()
        {
            var (a, b, word) = (NewAccount("Ann"), NewAccount("Ben"), Word());
            FileCase(a, b);
            var ongoing = FileCase(a, b, text: word + " ongoing");
            var past = FileCase(a, b, deadline: DateTime.UtcNow.AddDays(-1), text: word + " past");
            Restart();
            Tap("Skip");
            Assert.True(WaitUntil(() => Shows<AllCases>() && Cases().Count > 0));

            Search(word);
            // Right after typing, the search has not run yet because of the debounce, so the list
            // cannot already hold just the two matches.
            Assert.NotEqual(2, Cases().Count);
            Assert.True(WaitUntil(() => Cases().Count == 2 && Cases().All(c => c.CaseDetails.StartsWith(word))));
            // The second child of the search bar closes the search.
            Tap(Find<Grid>("SearchView").Children[1]);   // close the search: the whole list again
            Assert.True(WaitUntil(() => Cases().Count > 2 && Shows<AllCases>()));

            Filter("Past");
            Assert.True(Cases()[0].CaseID == past && Cases().All(c => c.IsPast));
            Filter("Ongoing");
            Assert.True(Cases()[0].CaseID == ongoing && Cases().All(c => c.IsOngoing));
        }

        [Fact]
        public void SignedInAllCasesFromTheMenuTogglesTheAbuseReport()
        {
            var me = NewAccount("Carol");
            var past = FileCase(NewAccount("Ann"), NewAccount("Ben"), deadline: DateTime.UtcNow.AddDays(-1));
            Restart();
            SignIn(me.Email, me.Password);
            Menu("All Cases");
            Filter("Past");   // role 4 stays: everyone's past cases, not only mine
            // Finds the flag image bound to the past case, because other users' cases carry flags
            // too.
            var flag = All<Image>().First(i => i.BindingContext is Case c && c.CaseID == past && (i.Source as FileImageSource)?.File == "icn_flag");

            Tap(flag);
            // Each tap toggles the flag on the server; the image and Abuse are checked after each
            // tap.
            Assert.True(WaitUntil(() => ((FileImageSource)flag.Source).File == "icn_flag_active" && Shows<AllCases>()));
            Assert.True(Abuse(me, past));
            Tap(flag);
            Assert.True(WaitUntil(() => ((FileImageSource)flag.Source).File == "icn_flag" && Shows<AllCases>()));
            Assert.False(Abuse(me, past));
        }

        [Fact]
        public void MyCasesFiltersByRoleAndStatus()
        {
            var (me, other) = (NewAccount("Carol"), NewAccount("Ann"));
            var plaintiff = FileCase(me, other);
            var past = FileCase(me, other, deadline: DateTime.UtcNow.AddDays(-1));
            var defendant = FileCase(other, me);
            var juror = FileCase(other, NewAccount("Ben"), new[] { me });
            Accept(me, juror);
            Restart();
            SignIn(me.Email, me.Password);
            Assert.True(WaitUntil(() => Shows<MyCases>() && Cases().Count == 4));

            // Applies a filter and returns the listed case ids in ascending order, so the
            // comparisons do not depend on list order.
            int[] Ids(string filter) { Filter(filter); return Cases().Select(c => c.CaseID).OrderBy(i => i).ToArray(); }
            Assert.Equal(new[] { plaintiff, past }, Ids("Plaintiff"));
            Assert.Equal(new[] { defendant }, Ids("Defendant"));
            Assert.Equal(new[] { juror }, Ids("Juror"));
            Assert.Equal(new[] { past }, Ids("Past"));
            Assert.Equal(new[] { plaintiff, defendant, juror }, Ids("Ongoing"));
        }

        [Fact]
        public void EmptyListsSayWhy()
        {
            var me = NewAccount("Nobody");
            Restart();
            SignIn(me.Email, me.Password);
            // Each empty state has its own message: no cases, nothing matching the filter, or no
            // search results.
            Assert.True(WaitUntil(() => FindText("No cases present.") != null));
            Filter("Juror");
            Assert.NotNull(FindText("No cases matching filter."));
            Search(Word());
            Assert.True(WaitUntil(() => FindText("No search results.") != null));
            FileCase(me, NewAccount("Ann"));
            Tap(Find<Grid>("SearchView").Children[1]);   // close the search: the filter stays
            Assert.True(WaitUntil(() => FindText("No cases matching filter.") != null));
        }

        [Fact]
        public void MyCasesLoadsMoreRefreshesAndAddsACase()
        {
            var (me, other) = (NewAccount("Carol"), NewAccount("Ann"));
            for (var i = 0; i < 21; i++) FileCase(me, other);
            Restart();
            SignIn(me.Email, me.Password);
            Assert.True(WaitUntil(() => Shows<MyCases>() && Cases().Count == 20));
            // The collection view's threshold event loads the next page, bringing the list from
            // twenty to twenty-one.
            All<CollectionView>().First().SendRemainingItemsThresholdReached();
            Assert.True(WaitUntil(() => Cases().Count == 21));

            var fresh = FileCase(other, me);
            // Setting IsRefreshing starts the refresh command, as a pull-to-refresh would.
            All<RefreshView>().First().IsRefreshing = true;
            Assert.True(WaitUntil(() => Cases().Count == 20 && Cases()[0].CaseID == fresh));

            Tap(All<Image>().First(i => (i.Source as FileImageSource)?.File == "icn_add"));
            Assert.True(WaitUntil(() => AppHost.CurrentPage() is AddCase));
            // Opening add from My cases gives a new case, not an edit.
            Assert.False(Vm<AddEditCaseViewModel>().IsEdit);
        }

        [Fact]
        public void MyCasesReportsAbuseOpensOngoingInTheEditorAndPastInDetails()
        {
            var (me, other) = (NewAccount("Carol"), NewAccount("Ann"));
            var ongoing = FileCase(me, other, text: "Still open");
            var past = FileCase(me, other, deadline: DateTime.UtcNow.AddDays(-1), text: "Closed");
            Restart();
            SignIn(me.Email, me.Password);
            Assert.True(WaitUntil(() => Shows<MyCases>() && Cases().Count == 2));
            var page = AppHost.CurrentPage();
            // Flags the first listed case from its card; the wait then checks both the server and
            // the local IsAbusive flag.
            Tap(Visible(Card(Cases()[0])).OfType<Image>().First(i => (i.Source as FileImageSource)?.File == "icn_flag"));
            Assert.True(WaitUntil(() => Abuse(me, Cases()[0].CaseID) && Cases()[0].IsAbusive && Shows<MyCases>()));

            var card = Card(Cases().First(c => c.CaseID == ongoing));
            ((ISwipeViewController)card).SendSwipeEnded(new SwipeEndedEventArgs(SwipeDirection.Left, true));
            Tap(Visible(card).OfType<Label>().First());   // the first tap after a swipe only closes it
            Assert.Same(page, AppHost.CurrentPage());
            Tap(Visible(card).OfType<Label>().First());
            Assert.True(WaitUntil(() => AppHost.CurrentPage() is AddCase));
            Assert.Equal("Still open", Vm<AddEditCaseViewModel>().Case.CaseDetails);
            // Back from the editor must return to the same My cases page instance.
            Vm<BaseViewModel>().BackCommand.Execute(null);
            Assert.True(WaitUntil(() => AppHost.CurrentPage() == page));

            // A past case opens the read-only details page instead of the editor.
            Tap(Visible(Card(Cases().First(c => c.CaseID == past))).OfType<Label>().First());
            Assert.True(WaitUntil(() => AppHost.CurrentPage() is CaseDetailsPage));
            Assert.NotNull(FindText("Closed"));
        }

        [Fact]
        public void SwipeDeleteAsksAndOnlyThePlaintiffsOpenCaseOffersIt()
        {
            var (me, other, juror) = (NewAccount("Carol"), NewAccount("Ann"), NewAccount("Jay"));
            var mine = FileCase(me, other);
            var locked = FileCase(me, other, new[] { juror });
            Accept(juror, locked);
            var theirs = FileCase(other, me);
            var late = FileCase(me, other, new[] { juror });
            Restart();
            SignIn(me.Email, me.Password);
            Assert.True(WaitUntil(() => Shows<MyCases>() && Cases().Count == 4));
            // The delete action is the first right swipe item of the case's card. It is visible
            // only on the plaintiff's own case with no accepted juror.
            SwipeItem Delete(int id) => (SwipeItem)((SwipeView)Card(Cases().First(c => c.CaseID == id))).RightItems[0];
            Assert.False(Delete(locked).IsVisible);
            Assert.False(Delete(theirs).IsVisible);
            Assert.True(Delete(mine).IsVisible);

            AppHost.Platform.AlertAnswer = a => false;
            ((ISwipeItem)Delete(mine)).OnInvoked();
            Assert.True(WaitUntil(() => AppHost.Alerts.Any(l => l.Contains("Are you sure you want to delete this case?"))));
            Assert.Equal(4, Cases().Count);

            // Only a prompt with an accept button is answered yes, so plain alerts are not
            // affected.
            AppHost.Platform.AlertAnswer = a => a.Accept != null;
            ((ISwipeItem)Delete(mine)).OnInvoked();
            Assert.True(WaitUntil(() => Cases().Count == 3 && Shows<MyCases>()));
            // After deletion, case/detail for that id answers with Error 1.
            Assert.Equal(1, (int)Post("case/detail", new { caseid = mine }, me.Token)["Error"]);

            Accept(juror, late);   // after the list was shown: the server refuses
            ((ISwipeItem)Delete(late)).OnInvoked();
            Assert.True(WaitUntil(() => AppHost.Alerts.Last().Contains("A case cannot be deleted once a juror has accepted.") && Shows<MyCases>()));
            Assert.Equal(3, Cases().Count);
        }

        [Fact]
        public void SwipeDeleteWithNoReplySaysSoAndTheNextTryDeletes()
        {
            var me = NewAccount("Carol");
            FileCase(me, NewAccount("Ann"));
            Restart();
            SignIn(me.Email, me.Password);
            Assert.True(WaitUntil(() => Shows<MyCases>() && Cases().Count == 1));
            SwipeItem Delete() => (SwipeItem)((SwipeView)Card(Cases()[0])).RightItems[0];

            EmptyReplies["case/delete"] = true;   // the server's reply is empty
            ((ISwipeItem)Delete()).OnInvoked();
            Assert.True(WaitUntil(() => AppHost.Alerts.Last().Contains("\"Something went wrong.\"") && Shows<MyCases>()));
            Assert.Single(Cases());
            EmptyReplies.Clear();
            ((ISwipeItem)Delete()).OnInvoked();
            Assert.True(WaitUntil(() => Cases().Count == 0 && Shows<MyCases>()));
        }

        [Fact]
        public void CaseDetailsFromTheListShowTheWholeCase()
        {
            var (a, b, me, other) = (NewAccount("Ann"), NewAccount("Ben"), NewAccount("Carol"), NewAccount("Dave"));
            // The case gets two jurors who both accept and vote for different sides, a defendant
            // rebuttal with a juror of their own, and a document.
            var id = FileCase(a, b, new[] { me, other }, text: "Ben broke the fence.");
            Accept(me, id);
            Accept(other, id);
            Vote(me, id, 1, "Ben pays for it");
            Vote(other, id, 2, "");
            var theirs = NewAccount("Eve");
            Post("case/update", new { caseid = id, usertype = 2, case_details = new { rebuttal_text = "It was rotten." }, juror_invitation = new[] { new { userid = theirs.Id } } }, b.Token);
            Upload(a, id, "photo.pdf");
            // Resending the case with a voting time one minute in the past closes voting, so the
            // details page shows it as past.
            Post("case/update", new
            {
                caseid = id, usertype = 1, defendant_invitation = new { userid = b.Id },
                case_details = new { p_case_text = "Ben broke the fence.", is_pvt_or_pub = 0, time_for_voting = DateTime.UtcNow.AddMinutes(-1).ToString("MM-dd-yyyy HH:mm:ss") },
            }, a.Token);   // voting ends
            Restart();
            SignIn(me.Email, me.Password);
            Assert.True(WaitUntil(() => Shows<MyCases>() && Cases().Count == 1));
            Tap(Visible(Card(Cases()[0])).OfType<Label>().First());
            Assert.True(WaitUntil(() => AppHost.CurrentPage() is CaseDetailsPage && Vm<CaseDetailsViewModel>().ShowDocumentList));

            var texts = All<Label>().Select(l => l.Text).ToList();
            foreach (var text in new[] { "Public", "Ben broke the fence.", "It was rotten.", "50%", "My vote", "Ben pays for it", "Clarifications" })
                Assert.Contains(text, texts);
            Assert.Contains(texts, t => t.StartsWith("Ann ")); Assert.Contains(texts, t => t.StartsWith("Ben "));
            // The vote tally label appears twice on the page.
            Assert.Equal(2, texts.Count(t => t == "Jurors voted: 1/2"));
            string Name(Account x) => x.Email.Split('@')[0];
            // Jurors invited by the plaintiff are listed before the "Defendant jurors" heading;
            // the defendant's juror comes after it.
            Assert.True(texts.IndexOf(Name(other)) < texts.IndexOf("Defendant jurors") && texts.IndexOf(Name(theirs)) > texts.IndexOf("Defendant jurors"));
            Assert.Equal("icn_votes", Vm<CaseDetailsViewModel>().VotedPlaintiffImage);
            Assert.Null(EditIcon());   // past: no edit

            var docs = Find<CollectionView>("DocumentsCollectionView");
            var tile = (View)docs.ItemTemplate.CreateContent();
            tile.BindingContext = Vm<CaseDetailsViewModel>().CaseDocumentList[0];
            tile.Parent = docs;
            // Tapping a document tile opens its URL, which the host records in Launcher.Opened.
            Tap(Visible(tile).OfType<Image>().First());
            Assert.True(WaitUntil(() => Xamarin.Essentials.Launcher.Opened.Any(u => u.EndsWith("/photo.pdf"))));

            Tap("Clarifications");
            Assert.True(WaitUntil(() => AppHost.CurrentPage() is Clarification));
        }

        [Fact]
        public void GuestCaseDetailsShowTheListedDocuments()
        {
            var (a, b) = (NewAccount("Ann"), NewAccount("Ben"));
            var id = FileCase(a, b, text: "A guest reads the deed.");
            Upload(a, id, "deed.pdf");
            Restart();
            Tap("Skip");
            Assert.True(WaitUntil(() => Shows<AllCases>() && Cases().Any(c => c.CaseID == id)));
            // Case numbers show the id padded to four digits, so id 7 reads "CASE-0007".
            Tap(FindText($"CASE-{id:D4}"));
            Assert.True(WaitUntil(() => AppHost.CurrentPage() is CaseDetailsPage && FindText("A guest reads the deed.") != null));
            Assert.True(WaitUntil(() => Vm<CaseDetailsViewModel>().ShowDocumentList));
            Assert.Equal("deed.pdf", Assert.Single(Vm<CaseDetailsViewModel>().CaseDocumentList).DocumentName);
        }

        [Fact]
        public void CaseDetailsByIdTakeTheRoleFromTheFetchedCase()
        {
            var (a, me) = (NewAccount("Ann"), NewAccount("Jay"));
            var id = FileCase(a, NewAccount("Ben"), new[] { me }, text: "Opened from the invitation");
            Restart();
            SignIn(me.Email, me.Password);
            Menu("Invitations");
            // The case number may be a label of its own or part of a longer label, so both are
            // accepted.
            Assert.True(WaitUntil(() => FindText($"CASE-{id:D4}") != null || All<Label>().Any(l => l.Text?.Contains($"CASE-{id:D4}") == true)));
            Tap(All<Label>().First(l => l.Text?.Contains($"CASE-{id:D4}") == true));
            Assert.True(WaitUntil(() => Shows<CaseDetailsPage>() && FindText("Opened from the invitation") != null));
            // The role comes from the fetched case: an invited juror sees the vote section.
            Assert.NotNull(FindText("My vote"));                        // invited juror
            Assert.Null(EditIcon());                     // not accepted yet: no edit
        }

        [Fact]
        public void CaseDetailsEditWhenAllowedReportAbuseAndAMissingCase()
        {
            var (me, other) = (NewAccount("Carol"), NewAccount("Ann"));
            var mine = FileCase(me, other, text: "Mine to edit");
            Restart();
            SignIn(me.Email, me.Password);
            Menu("All Cases");
            Search("Mine to edit");
            Assert.True(WaitUntil(() => Cases().Count == 1 && Shows<AllCases>()));
            var listed = Cases()[0];
            Tap(FindText($"CASE-{mine:D4}"));
            Assert.True(WaitUntil(() => Shows<CaseDetailsPage>() && Vm<CaseDetailsViewModel>().Case != listed));   // refetched
            var details = AppHost.CurrentPage();

            var flag = All<Image>().First(i => (i.Source as FileImageSource)?.File == "icn_flag");
            Tap(flag);
            Assert.True(WaitUntil(() => ((FileImageSource)flag.Source).File == "icn_flag_active" && Abuse(me, mine)));

            // The edit icon is shown here because the plaintiff's case is still open.
            Tap(Find<Image>("ImageThirdColumn"));
            Assert.True(WaitUntil(() => AppHost.CurrentPage() is AddCase));
            Assert.True(Vm<AddEditCaseViewModel>().IsEdit);
            Vm<BaseViewModel>().BackCommand.Execute(null);
            Assert.True(WaitUntil(() => AppHost.CurrentPage() == details));

            Vm<BaseViewModel>().BackCommand.Execute(null);
            Assert.True(WaitUntil(() => Shows<AllCases>()));
            Post("case/delete", new { caseid = mine }, me.Token);   // gone before it is opened by id (as from an invitation)
            ((JuryApp.Core.Interfaces.IPage)AppHost.CurrentPage()).NavigateTo(JuryApp.Core.Common.PageEnum.CaseDetail, mine);
            // Opening a deleted case by id raises the generic error and leaves the list page in
            // place.
            Assert.True(WaitUntil(() => AppHost.Alerts.Last().Contains("Something went wrong.") && Shows<AllCases>()));
        }
    }
}
