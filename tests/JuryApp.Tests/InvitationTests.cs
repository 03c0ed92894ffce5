/*
 * Exercises invitations, notifications, menu badges, push handling and the stored device token
 * through the host, with each test first creating its own accounts and cases on the server. Open
 * taps a drawer item and waits for its page and its load. Row finds a list cell by the formatted
 * case number, Badge reads the number beside a menu item, and ServerStatus reads an invitation's
 * stored status from the API so that UI actions can be checked against the server.
 * AppHost.Platform.AlertAnswer decides how every dialog is answered, NoReply makes one API path go
 * unanswered, and HandlePushData routes a push the way the platform's handler does.
 */
using System;
using System.Linq;
using JuryApp.Core.Helpers;
using PushStructure = JuryApp.Core.Models.PushStructure;
using JuryApp.Core.ViewModels;
using JuryApp.Host;
using JuryApp.Views;
using Xamarin.Forms;
using Xunit;
using static JuryApp.Tests.AppDriver;

namespace JuryApp.Tests
{
    // Invitations, notifications, menu badges, push routing and the device token, on the host against the in-process server.
    public class InvitationTests
    {
        /// <summary>
        /// The drawer is the navigation root, so this finds it even while other pages are pushed on
        /// top.
        /// </summary>
        static MenuDrawerMasterDetailPage Drawer() => (MenuDrawerMasterDetailPage)((NavigationPage)Application.Current.MainPage).RootPage;

        static void Open(string menuItem, Type page)
        {
            // The item is looked up inside the flyout only, so the same text elsewhere on screen
            // is never tapped.
            Tap(FindText(menuItem, Drawer().Flyout));
            Assert.True(WaitUntil(() => AppHost.CurrentPage().GetType() == page));
            WaitUntil(() => false, 100);                                    // its appearing starts the load
            // Checking for idle straight after the page switch could catch IsBusy still false
            // before the load begins; the pause above stops this wait from passing early.
            Assert.True(WaitUntil(Idle));
        }

        /// <summary>
        /// Assumes the page on top is bound to a BaseViewModel; any other binding context makes the
        /// cast throw.
        /// </summary>
        static bool Idle() => !((BaseViewModel)AppHost.CurrentPage().BindingContext).IsBusy;

        // The badge the menu shows beside item (null when hidden).
        static string Badge(string item)
        {
            // The row is the first flyout cell holding the item's text; the badge is its first
            // label with different text, so a row showing only its title yields null.
            var row = Visible(Drawer().Flyout).OfType<ViewCell>().First(c => FindText(item, c) != null);
            return Visible(row).OfType<Label>().Select(l => l.Text).FirstOrDefault(t => t != item);
        }

        /// <summary>
        /// Case numbers are shown with four digits and leading zeros, so case 7 appears as
        /// CASE-0007; null when no visible cell holds that number.
        /// </summary>
        static ViewCell Row(int caseId) => All<ViewCell>().FirstOrDefault(c => Visible(c).OfType<Label>().Any(l => l.Text?.Contains($"CASE-{caseId:D4}") == true));

        /// <summary>
        /// Reads the stored status of the received invitation for caseId, and First throws if that
        /// case is missing; the tests expect 0 while it is open, 1 after Accept and 2 after
        /// Decline.
        /// </summary>
        static int ServerStatus(Account me, int caseId) =>
            (int)Post("user/invitations", new { status = 4, type = "recieved" }, me.Token)["Data"].AsArray().First(i => (int)i["caseid"] == caseId)["status"];

        /// <summary>
        /// These icons carry no text, so they are found by their image file name.
        /// </summary>
        static void TapIcon(string icon) => Tap(All<Image>().First(i => (i.Source as FileImageSource)?.File == icon));

        // MainActivity.HandlePushData: the Detail of the drawer on top, else the BaseView on top.
        static void HandlePushData(PushStructure push)
        {
            // When a drawer page is on top its Detail handles the push, otherwise the page on top
            // does if it is a BaseView; any other page drops the push.
            var nav = (NavigationPage)Application.Current.MainPage;
            if (nav.CurrentPage is MasterDetailPage master) (master.Detail as BaseView)?.HandlingPushMessages(push.NotificationType, push);
            else (nav.CurrentPage as BaseView)?.HandlingPushMessages(push.NotificationType, push);
        }

        /// <summary>
        /// Accept and Decline are each checked on the server, then the Accepted filter hides the
        /// declined row, and tapping the remaining row opens that case.
        /// </summary>
        [Fact]
        public void AcceptDeclineFilterAndOpenCase()
        {
            var me = NewAccount("Bob");
            var plaintiff = NewAccount("Alice");
            var asDefendant = FileCase(plaintiff, me);
            var asJuror = FileCase(plaintiff, NewAccount("Carol"), new[] { me });
            Restart();
            SignIn(me.Email, me.Password);
            Open("Invitations", typeof(Invitations));
            Assert.True(WaitUntil(() => Row(asDefendant) != null && Row(asJuror) != null));

            Tap(FindText("Accept", Row(asJuror)));
            // Waiting on the server status rather than the screen shows the answer was stored.
            Assert.True(WaitUntil(() => ServerStatus(me, asJuror) == 1 && Idle()));
            Tap(FindText("Decline", Row(asDefendant)));
            Assert.True(WaitUntil(() => ServerStatus(me, asDefendant) == 2 && Idle()));
            // Alert records end with an arrow and the button chosen, so this checks that the
            // accept dialog was answered Yes.
            Assert.Contains(AppHost.Alerts, a => a.Contains("Are you sure you want to accept this invitation?") && a.EndsWith("-> Yes"));
            Assert.Contains(AppHost.Alerts, a => a.Contains("You have declined the invitation."));

            // Choosing Accepted from the filter reloads the list with accepted invitations only.
            TapIcon("icn_filter");
            Tap("Accepted");
            Assert.True(WaitUntil(() => AppHost.CurrentPage() is Invitations && Row(asDefendant) == null && Row(asJuror) != null));
            // An accepted row no longer offers Accept.
            Assert.Null(FindText("Accept", Row(asJuror)));

            Tap(Visible(Row(asJuror)).OfType<Label>().First());
            // An accepted juror case opens on its details page with a My vote section.
            Assert.True(WaitUntil(() => AppHost.CurrentPage() is CaseDetails && FindText($"CASE-{asJuror:D4}") != null && FindText("My vote") != null));
        }

        [Fact]
        public void SentTabAndLoadMore()
        {
            var me = NewAccount("Sender");
            var sent = FileCase(me, NewAccount("Dave", "Day"));
            var plaintiff = NewAccount("Many");
            // Twenty-one received invitations, one more than the first page holds.
            var received = Enumerable.Range(0, 21).Select(_ => FileCase(plaintiff, NewAccount("Def"), new[] { me })).ToList();
            Restart();
            SignIn(me.Email, me.Password);
            Open("Invitations", typeof(Invitations));
            var vm = (InvitationsViewModel)AppHost.CurrentPage().BindingContext;
            // The first load stops at 20 rows.
            Assert.Equal(20, vm.InvitationList.Count);

            var list = All<ListView>().First();
            ((IListViewController)list).SendCellAppearing(list.TemplatedItems.Last());     // the user scrolls to the last row
            // Reporting the last cell as appearing loads the next page, bringing the count to 21.
            Assert.True(WaitUntil(() => vm.InvitationList.Count == 21 && !vm.IsBusy));
            // The list is expected in descending case id order.
            Assert.Equal(received.OrderByDescending(i => i), vm.InvitationList.Select(i => i.CaseId));

            Tap("Sent");
            // The Sent tab replaces the list with the single invitation this account sent.
            Assert.True(WaitUntil(() => Row(sent) != null && vm.InvitationList.Count == 1));
            // Sent rows offer no Accept button and name the invited party by full name.
            Assert.Null(FindText("Accept", Row(sent)));
            Assert.NotNull(FindText("Dave Day", Row(sent)));
        }

        [Fact]
        public void AnsweringNoOrAClosedCaseLeavesTheInvitationOpen()
        {
            var me = NewAccount("Late");
            var plaintiff = NewAccount("Pat");
            // A deadline five minutes in the past closes voting before the invitation is answered.
            var closed = FileCase(plaintiff, me, deadline: DateTime.UtcNow.AddMinutes(-5));
            Restart();
            SignIn(me.Email, me.Password);
            Open("Invitations", typeof(Invitations));

            // Every dialog is answered No, so this Accept stops at the confirmation.
            AppHost.Platform.AlertAnswer = a => false;
            Tap(FindText("Accept", Row(closed)));
            Assert.True(WaitUntil(() => AppHost.Alerts.Any(a => a.Contains("accept this invitation?") && a.EndsWith("-> No")) && Idle()));
            // Dialogs are now answered with their accept button where they have one, so the second
            // tap passes the confirmation and reaches the closed-voting refusal.
            AppHost.Platform.AlertAnswer = a => a.Accept != null;
            Tap(FindText("Accept", Row(closed)));
            Assert.True(WaitUntil(() => AppHost.Alerts.Any(a => a.Contains("Voting on this case has closed."))));
            // Neither attempt changed the stored status, and the row still offers Accept.
            Assert.Equal(0, ServerStatus(me, closed));
            Assert.NotNull(FindText("Accept", Row(closed)));
        }

        [Fact]
        public void NotificationsListThenClearAllAfterConfirm()
        {
            var me = NewAccount("Note");
            var plaintiff = NewAccount("Ann", "Lee");
            var caseId = FileCase(plaintiff, me);
            FileCase(plaintiff, NewAccount("Other"), new[] { me });
            Restart();
            SignIn(me.Email, me.Password);
            // Reading the counter before opening lets the test check that opening Notifications
            // clears the desktop notifications exactly once.
            var cleared = DesktopNotificationHelper.Cleared;
            Open("Notifications", typeof(Notifications));
            // Two cells, one notification for each filed case.
            Assert.True(WaitUntil(() => All<ViewCell>().Count == 2));
            Assert.NotNull(FindText($"Ann Lee has filed case CASE-{caseId:D4} naming you as the defendant."));
            Assert.Equal(cleared + 1, DesktopNotificationHelper.Cleared);

            AppHost.Platform.AlertAnswer = a => false;
            TapIcon("icn_clear");
            // Answering No leaves both notifications in place.
            Assert.True(WaitUntil(() => AppHost.Alerts.Any(a => a.Contains("delete all notifications?") && a.EndsWith("-> No")) && Idle()));
            Assert.Equal(2, All<ViewCell>().Count);
            AppHost.Platform.AlertAnswer = a => a.Accept != null;
            TapIcon("icn_clear");
            Assert.True(WaitUntil(() => FindText("No notifications received.") != null));
            Assert.Empty(All<ViewCell>());
            // The server total shows the clear reached the server, not just the screen.
            Assert.Equal(0, (int)Post("user/notifications", new { paged = 1 }, me.Token)["Total"]);
        }

        /// <summary>
        /// Matches the message in quotes, as the alert records show it, and also waits for the page
        /// to go idle.
        /// </summary>
        static bool SaidSomethingWentWrong() => WaitUntil(() => AppHost.Alerts.Any(a => a.Contains("\"Something went wrong.\"")) && Idle());

        /// <summary>
        /// Fires the pull-to-refresh gesture on the first list, which reloads it.
        /// </summary>
        static void PullToRefresh() => ((IListViewController)All<ListView>().First()).SendRefreshing();

        /// <summary>
        /// An unanswered list load and an unanswered Accept each show the generic error, and both
        /// work once the server replies again.
        /// </summary>
        [Fact]
        public void InvitationsSayWhenTheListOrAnAnswerGetsNoReplyAndWorkAfterwards()
        {
            var me = NewAccount("Nora");
            var id = FileCase(NewAccount("Pat"), NewAccount("Dan"), new[] { me });
            Restart();
            SignIn(me.Email, me.Password);
            // NoReply names an API path whose requests go unanswered; passing null restores normal
            // replies.
            NoReply("user/invitations");
            Open("Invitations", typeof(Invitations));
            Assert.True(SaidSomethingWentWrong());
            NoReply(null);
            PullToRefresh();
            Assert.True(WaitUntil(() => Row(id) != null && Idle()));

            NoReply("userinvitation/updateinvitaionstatus");
            Tap(FindText("Accept", Row(id)));
            Assert.True(SaidSomethingWentWrong());
            // The failed Accept left the invitation open on the server.
            Assert.Equal(0, ServerStatus(me, id));
            NoReply(null);
            Tap(FindText("Accept", Row(id)));
            Assert.True(WaitUntil(() => ServerStatus(me, id) == 1 && Idle()));
        }

        [Fact]
        public void NotificationsSayWhenTheListOrClearAllGetsNoReplyAndWorkAfterwards()
        {
            var me = NewAccount("Nell");
            FileCase(NewAccount("Ann"), me);
            Restart();
            SignIn(me.Email, me.Password);
            NoReply("user/notifications");
            Open("Notifications", typeof(Notifications));
            Assert.True(SaidSomethingWentWrong());
            NoReply(null);
            PullToRefresh();
            Assert.True(WaitUntil(() => All<ViewCell>().Count == 1 && Idle()));

            NoReply("user/notifications/clear");
            TapIcon("icn_clear");
            Assert.True(SaidSomethingWentWrong());
            // The failed clear leaves the one notification on screen.
            Assert.Single(All<ViewCell>());
            NoReply(null);
            TapIcon("icn_clear");
            Assert.True(WaitUntil(() => FindText("No notifications received.") != null && Idle()));
            Assert.Empty(All<ViewCell>());
        }

        [Fact]
        public void MenuBadgesComeFromTheServerAndOpeningTheScreensClearsThem()
        {
            // One case naming this account as defendant and two naming it as juror give three
            // invitations and three notifications.
            var me = NewAccount("Badge");
            var plaintiff = NewAccount("Ben");
            FileCase(plaintiff, me);
            FileCase(plaintiff, NewAccount("Other"), new[] { me });
            FileCase(plaintiff, NewAccount("Third"), new[] { me });
            Restart();
            SignIn(me.Email, me.Password);
            // After sign-in the badges show the server's counts.
            Assert.True(WaitUntil(() => Badge("Invitations") == "3" && Badge("Notifications") == "3"));

            Open("Invitations", typeof(Invitations));
            // Opening Invitations clears only its own badge.
            Assert.True(WaitUntil(() => Badge("Invitations") == null));
            Assert.Equal("3", Badge("Notifications"));
            Open("Notifications", typeof(Notifications));
            Assert.True(WaitUntil(() => Badge("Notifications") == null));
        }

        [Fact]
        public void PushOpensOrRefreshesThePageItsTypeNames()
        {
            var me = NewAccount("Push");
            var plaintiff = NewAccount("Paul");
            var caseId = FileCase(plaintiff, me);
            Restart();
            SignIn(me.Email, me.Password);
            Restart(keepSignIn: true);                                   // opened from a tapped notification: MainActivity's start
            var nav = (NavigationPage)Application.Current.MainPage;

            // A background push of type 10 opens Invitations, and its NotificationCount becomes
            // the Notifications badge.
            HandlePushData(new PushStructure { IsFromBg = true, NotificationType = 10, Message = "invited", CaseId = caseId, NotificationCount = 4, InvitationCount = 1 });
            Assert.True(WaitUntil(() => AppHost.CurrentPage() is Invitations && Row(caseId) != null));
            Assert.Equal("4", Badge("Notifications"));

            var later = FileCase(plaintiff, me);
            // With Invitations already open, type 12 refreshes it in place, adding the new case,
            // and updates the badge.
            HandlePushData(new PushStructure { IsFromBg = true, NotificationType = 12, Message = "invited", CaseId = later, NotificationCount = 5, InvitationCount = 2 });
            Assert.True(WaitUntil(() => Row(later) != null && Badge("Notifications") == "5"));

            // Type 2 opens the details of the named case.
            HandlePushData(new PushStructure { IsFromBg = true, NotificationType = 2, Message = "case", CaseId = caseId });
            Assert.True(WaitUntil(() => AppHost.CurrentPage() is CaseDetails && FindText($"CASE-{caseId:D4}") != null));
            HandlePushData(new PushStructure { IsFromBg = true, NotificationType = 2, Message = "case", CaseId = caseId });
            // There is no condition to wait for, so the test pauses two seconds to let any extra
            // navigation happen.
            WaitUntil(() => false, 2000);
            Assert.Equal(2, nav.Navigation.NavigationStack.Count);      // refreshed in place, not opened twice

            // Popping to the root leaves Invitations on top, which the final assertion expects
            // after the dialog is closed.
            nav.PopToRootAsync();
            AppHost.Platform.AlertAnswer = a => false;                  // in the foreground the user is asked first: Close
            HandlePushData(new PushStructure { IsFromBg = false, NotificationType = 11, Message = "Case deleted", CaseId = caseId, NotificationCount = 9 });
            Assert.True(WaitUntil(() => Badge("Notifications") == "9"));
            Assert.Contains(AppHost.Alerts, a => a.Contains("\"Case deleted\" [View|Close] -> Close"));
            Assert.IsType<Invitations>(AppHost.CurrentPage());
        }

        [Fact]
        public void DeviceTokenIsSentWhenItChanged()
        {
            // A token stored while signed out is sent at sign-in and then recorded as the one the
            // server holds.
            var me = NewAccount("Token");
            Restart();
            Settings.FCMToken = "token-" + me.Id;                        // OnNewToken stored it while signed out
            SignIn(me.Email, me.Password);
            Assert.True(WaitUntil(() => Settings.FCMTokenUpdatedToServer == "token-" + me.Id));
        }
    }
}
