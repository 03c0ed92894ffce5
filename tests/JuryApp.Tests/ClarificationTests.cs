/*
 * Drives the app through AppDriver to exercise the clarification thread of a case. Accounts and a
 * case with one juror are set up through server calls, and the juror's invitation is accepted
 * through the API. Each party then signs in and reaches the Clarification page through Open. Shown
 * reads what that page displays, counting the list header only while it is visible. Send types
 * into the one editor, taps the one Send button and waits for a confirmation alert. Because every
 * Open restarts the app, each step reads back what the server stored rather than what was shown
 * locally.
 */
using System.Linq;
using JuryApp.Core.ViewModels;
using JuryApp.Host;
using JuryApp.Views;
using Xamarin.Forms;
using PushStructure = JuryApp.Core.Models.PushStructure;
using Xunit;
using static JuryApp.Tests.AppDriver;

namespace JuryApp.Tests
{
    // Clarifications on a case: a juror asks, the plaintiff and the defendant answer, on the host against the in-process server.
    public class ClarificationTests
    {
        // Signs in, opens the case from My Cases (its edit page while voting is open), then taps Clarifications.
        static void Open(Account who, int caseId)
        {
            // Restarting first means each call starts signed out, whichever account the previous
            // step used.
            Restart();
            SignIn(who.Email, who.Password);
            var cases = (MyCasesViewModel)AppHost.CurrentPage().BindingContext;
            // My Cases fills its list asynchronously, so the test waits for the case to appear
            // before picking it.
            Assert.True(WaitUntil(() => cases.CaseListToShow.Any(c => c.CaseID == caseId)));
            // The command is run with the list item itself as its parameter, as a tap on that row
            // would pass it.
            Run(cases.GoToCaseDetailCommand, cases.CaseListToShow.First(c => c.CaseID == caseId));
            Assert.True(WaitUntil(() => AppHost.CurrentPage() is AddCase));
            // The link does nothing while the page loads the case; a user taps again.
            Assert.True(WaitUntil(() =>
            {
                // Checking the page before tapping stops the loop from tapping again once
                // Clarification is already on top.
                if (AppHost.CurrentPage() is Clarification) return true;
                Tap("Clarifications");
                return false;
            }));
            // Waiting for IsBusy to drop means the thread has finished loading, so Shown reads
            // loaded rows rather than an empty list.
            Assert.True(WaitUntil(() => !((ClarificationViewModel)AppHost.CurrentPage().BindingContext).IsBusy));
        }

        // The editors, the buttons and the label texts shown: the list's header (the juror's question entry) and its rows.
        static (Editor[] Editors, Button[] Send, string[] Texts) Shown()
        {
            // Single makes every caller fail if the page shows more or fewer than one list.
            var list = All<ListView>().Single();
            // The header is reached through IListViewController because it is not one of the
            // list's rows; a header that is not a VisualElement yields null here.
            var header = ((IListViewController)list).HeaderElement as VisualElement;
            // A hidden or missing header contributes nothing, so a party who may not ask gets no
            // question editor from it; the plaintiff's page after answering yields no Editors at
            // all.
            var elements = (header?.IsVisible == true ? new Element[] { header }.Concat(AppHost.Elements(header)) : new Element[0]).Concat(Visible()).ToList();
            // Only buttons captioned Send count, and labels without text are dropped so callers
            // can match strings directly.
            return (elements.OfType<Editor>().ToArray(), elements.OfType<Button>().Where(b => b.Text == "Send").ToArray(),
                elements.OfType<Label>().Select(l => l.Text).Where(t => t != null).ToArray());
        }

        /// <summary>
        /// Fills the page's only editor, sends it, and passes once an alert containing the given
        /// text appears; Single throws if zero or several editors or Send buttons are shown.
        /// </summary>
        static void Send(string text, string alert)
        {
            var (editors, send, _) = Shown();
            Type(editors.Single(), text);
            Tap(send.Single());
            Assert.True(WaitUntil(() => AppHost.Alerts.Any(a => a.Contains(alert))));
        }

        /// <summary>
        /// The juror asks, the plaintiff answers, the defendant clears a draft and then answers,
        /// and the juror finally sees all three in order.
        /// </summary>
        [Fact]
        public void JurorAsksThenPlaintiffAndDefendantAnswer()
        {
            var plaintiff = NewAccount("Paula");
            var defendant = NewAccount("Dan");
            var juror = NewAccount("Judy");
            var caseId = FileCase(plaintiff, defendant, new[] { juror });
            // The juror was invited to this one case only, so the first invitation returned is
            // that one; setting it to status 1 accepts it, the value InvitationTests reads back
            // after tapping Accept.
            var invitation = (int)Post("user/invitations", new { status = 0, type = "recieved" }, juror.Token)["Data"][0]["id"];
            Post("userinvitation/updateinvitaionstatus", new { invitation_id = invitation, status = 1 }, juror.Token);

            Open(juror, caseId);
            Send("Where does the fence stand?", "Your question has been sent.");
            Assert.Contains("Where does the fence stand?", Shown().Texts);
            // A successful send empties the question editor.
            Assert.True(string.IsNullOrEmpty(Shown().Editors.Single().Text));

            Open(plaintiff, caseId);
            Send("On my side of the line.", "Your answer has been sent.");
            Assert.Contains("On my side of the line.", Shown().Texts);
            // Once the plaintiff has answered, no editor remains on the page.
            Assert.Empty(Shown().Editors);

            Open(defendant, caseId);
            Type(Shown().Editors.Single(), "draft");
            // Clear empties the defendant's draft without sending it, so only the later answer
            // reaches the server.
            Tap("Clear");
            Assert.True(string.IsNullOrEmpty(Shown().Editors.Single().Text));
            Send("On the line itself.", "Your answer has been sent.");

            Open(juror, caseId);
            // A fresh Open as the juror shows the three messages came back from the server.
            var texts = Shown().Texts;
            // Filtering by the two prefixes drops every other label; the expected array fixes the
            // order as question, first answer, second answer.
            Assert.Equal(new[] { "Where does the fence stand?", "On my side of the line.", "On the line itself." },
                texts.Where(t => t.StartsWith("Where") || t.StartsWith("On ")).ToArray());
        }

        /// <summary>
        /// Here the Clarification page is opened from a push that carries only the case id, not
        /// from My Cases.
        /// </summary>
        [Fact]
        public void JurorOpenedFromAPushCanAsk()
        {
            var juror = NewAccount("Jill");
            var caseId = FileCase(NewAccount("Pete"), NewAccount("Dora"), new[] { juror });
            var invitation = (int)Post("user/invitations", new { status = 0, type = "recieved" }, juror.Token)["Data"][0]["id"];
            Post("userinvitation/updateinvitaionstatus", new { invitation_id = invitation, status = 1 }, juror.Token);
            // The app restarts only after the invitation is accepted, so the juror signs in
            // already accepted.
            Restart();
            SignIn(juror.Email, juror.Password);

            // MainActivity.HandlePushData for a tapped "another juror asked" push: the page gets the case by its id only.
            var push = new PushStructure { IsFromBg = true, NotificationType = 5, Message = "asked", CaseId = caseId };
            (((MasterDetailPage)((NavigationPage)Application.Current.MainPage).CurrentPage).Detail as BaseView).HandlingPushMessages(push.NotificationType, push);
            // The push handler opens the page itself; the test waits for it to be on top and done
            // loading before asking.
            Assert.True(WaitUntil(() => AppHost.CurrentPage() is Clarification && !((ClarificationViewModel)AppHost.CurrentPage().BindingContext).IsBusy));
            Send("Who built the fence?", "Your question has been sent.");
            Assert.Contains("Who built the fence?", Shown().Texts);
        }
    }
}
