/*
 * Exercises the app's real service client against the in-process server, one scenario per test.
 * Accounts, cases and invitations are set up with the shared driver helpers. Each test then signs
 * in through the client, which stores the issued tokens in the settings the client reads. Every
 * result is checked through the client's replies and those stored settings.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using JuryApp.Core.Common;
using JuryApp.Core.Helpers;
using JuryApp.Core.Services;
using Xunit;
using static JuryApp.Tests.AppDriver;

namespace JuryApp.Tests
{
    // Core's real client (JuryAppService) against the in-process server.
    public class ServiceTests
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so each test gets its own client and runs
        /// the constructor's Restart first.
        /// </summary>
        readonly JuryAppService _service = new JuryAppService();

        public ServiceTests() => Restart();   // platform services (device id) and a fresh settings file

        /// <summary>
        /// Takes the Data of the login reply and stores it, so later client calls carry this
        /// account's tokens; signing in again replaces the previous account's tokens.
        /// </summary>
        async Task SignInAs(Account a) => JuryAppUtils.SaveTokenDetails((await _service.Login(a.Email, a.Password)).Data);

        [Fact]
        public async Task ExpiredAccessTokenIsRefreshedAndTheCallSucceeds()
        {
            var user = NewAccount();
            // A zero lifetime makes the server issue an access token that has already expired, so
            // the next call must go through the refresh path.
            Server.ServerApp.AccessTokenLifetime = TimeSpan.Zero;
            // The lifetime is restored in finally, so later sign-ins in any test get normal tokens
            // even if this login throws.
            try { await SignInAs(user); }
            finally { Server.ServerApp.AccessTokenLifetime = TimeSpan.FromHours(1); }
            // Both tokens are captured now so the asserts can show that the call replaced both of
            // them.
            var (access, refresh) = (Settings.AccessToken, Settings.RefreshToken);

            var reply = await _service.GetMyCaseList(CaseFilters.All, null, 1);

            Assert.True(reply.IsSuccess, reply.Message);
            Assert.NotEqual(access, Settings.AccessToken);
            Assert.NotEqual(refresh, Settings.RefreshToken);
            // A second call proves the refreshed tokens were stored and work without another
            // refresh.
            Assert.True((await _service.GetMyCaseList(CaseFilters.All, null, 1)).IsSuccess);
        }

        [Fact]
        public async Task CaseListFiltersByRoleAndByOngoingOrPast()
        {
            var (plaintiff, defendant, juror) = (NewAccount(), NewAccount(), NewAccount());
            var ongoing = FileCase(plaintiff, defendant, new[] { juror });
            // A deadline a day in the past makes this case count as past; it has its own defendant
            // and no jurors.
            var past = FileCase(plaintiff, NewAccount(), deadline: DateTime.UtcNow.AddDays(-1));
            // The juror accepts the invitation through the raw API, which stands in for a UI step,
            // so the juror filter can see the ongoing case.
            var invitation = (int)Post("user/invitations", new { type = "recieved", status = 0 }, juror.Token)["Data"][0]["id"];
            Post("userinvitation/updateinvitaionstatus", new { invitation_id = invitation, status = 1 }, juror.Token);
            async Task<int[]> Ids(CaseFilters f) => (await _service.GetMyCaseList(f, null, 1)).Data.Select(c => c.CaseID).ToArray();

            await SignInAs(plaintiff);
            // The plaintiff filter returns both cases, past first, so the assert checks the order
            // as well as the members.
            Assert.Equal(new[] { past, ongoing }, await Ids(CaseFilters.Plaintiff));
            Assert.Empty(await Ids(CaseFilters.Defendant));
            Assert.Equal(new[] { ongoing }, await Ids(CaseFilters.Ongoing));
            Assert.Equal(new[] { past }, await Ids(CaseFilters.Past));
            await SignInAs(defendant);
            Assert.Equal(new[] { ongoing }, await Ids(CaseFilters.Defendant));
            Assert.Empty(await Ids(CaseFilters.Plaintiff));
            await SignInAs(juror);
            Assert.Equal(new[] { ongoing }, await Ids(CaseFilters.Juror));
            // The past case has no juror, so finding it here shows the all-cases list ignores the
            // juror filter.
            Assert.Contains(past, (await _service.GetAllCaseList(CaseFilters.Juror, null, 1)).Data.Select(c => c.CaseID));   // all cases: role 4 whatever the filter
        }

        [Fact]
        public async Task AcceptedInvitationPutsTheJurorOnTheCase()
        {
            var juror = NewAccount();
            var caseId = FileCase(NewAccount(), NewAccount(), new[] { juror });
            await SignInAs(juror);
            // Single fails the test if the juror has no open invitation for this case, or more
            // than one.
            var invitation = (await _service.GetInvitationList(InvitationStatusFilters.Open, true, 1)).Data.Single(i => i.CaseId == caseId);

            var reply = await _service.UpdateInvitationStatus(invitation, InvitationStatus.Accepted);

            Assert.True(reply.IsSuccess, reply.Message);
            Assert.Equal((int)InvitationStatus.Accepted, reply.Data.InvitationStatus);
            // After acceptance the invitation is no longer open, so the open list is empty.
            Assert.Empty((await _service.GetInvitationList(InvitationStatusFilters.Open, true, 1)).Data);
            var jurors = (await _service.GetCaseDetail(caseId)).Data.JurorList;
            Assert.Equal(InvitationStatus.Accepted, Assert.Single(jurors, j => j.JurorId == juror.Id).InvitationStatus);
            // Once the invitation has been answered it cannot be changed to rejected.
            Assert.False((await _service.UpdateInvitationStatus(invitation, InvitationStatus.Rejected)).IsSuccess);
        }
    }
}
