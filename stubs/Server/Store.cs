// Stands in for the database of JuryApp's REST backend: the accounts, tokens, cases, invitations,
// documents, clarifications and notifications it keeps, held in memory while the server runs, and
// their JSON shapes as the client's models (JuryApp.Core Models/*.cs) name the keys.
using System.Globalization;

namespace Server
{
    /// <summary>
    /// Stands in for the store's receipt check: every purchase is refused (unpaid) unless a test
    /// sets AcceptPurchases itself.
    /// </summary>
    public static class Billing
    {
        public static bool AcceptPurchases { get; set; }
    }

    public class UserRec
    {
        public int Id;
        public string FirstName, LastName, UserName, Email, Password, Phone, Address, City, State, Zip;
        public string SignupType = "normal", FbId, FbToken, AppleId, ProfileImage, PushToken, DeviceId;
        public int DeviceType;
        public bool JurorPrivate, JurorPublic, Notify = true, Subscribed;
        public string FullName => $"{FirstName} {LastName}".Trim();
    }

    public class TokenRec { public int UserId; public bool Refresh; public DateTime Expires; }

    public class CaseRec
    {
        public int Id, PlaintiffId;
        public int? DefendantId;
        public string Number, DefendantPhone, DefendantEmail, Text, Rebuttal, Deadline;
        public bool Private, Paid;
    }

    /// <summary>An invitation is also the case's participant row (juror, or the defendant).</summary>
    public class InviteRec
    {
        public int Id, CaseId, UserType, InviterId, InvitedBy, Status;
        public int? UserId, VoteTo;
        public string Phone, Email, Retribution;
        public DateTime Added;
        public DateTime? AcceptedOn, DeclinedOn, RetributionDate;
    }

    public class DocRec { public int Id, CaseId, OwnerId, FileId; public string Name, Url; public long Size; }

    public class ClarRec { public int Id, CaseId, JurorId; public string JurorText, PlaintiffText, DefendantText; }

    public class NoteRec { public int Id, UserId, Type, CaseId; public string Title, Message; public DateTime Date; public bool Read; }

    public class FileRec { public string Name; public byte[] Bytes; }

    public class Store
    {
        const string WireDate = "MM-dd-yyyy HH:mm:ss";
        int _seq;
        public readonly List<UserRec> Users = new List<UserRec>();
        public readonly Dictionary<string, TokenRec> Tokens = new Dictionary<string, TokenRec>();
        public readonly List<CaseRec> Cases = new List<CaseRec>();
        public readonly List<InviteRec> Invites = new List<InviteRec>();
        public readonly List<DocRec> Docs = new List<DocRec>();
        public readonly List<ClarRec> Clars = new List<ClarRec>();
        public readonly List<NoteRec> Notes = new List<NoteRec>();
        public readonly Dictionary<int, FileRec> Files = new Dictionary<int, FileRec>();
        public readonly HashSet<(int user, int caseId)> Abuse = new HashSet<(int, int)>();

        public record Plan(int id, string product_id, string product_name, string product_desc, int is_subscription);

        public static readonly Plan[] Plans =
        {
            new Plan(1, "jury_case_single", "Single case", "Submit this case to the jury", 0),
            new Plan(2, "jury_case_monthly", "Monthly plan", "Submit any number of cases for a month", 1),
        };

        public int Next() => ++_seq;

        public static string Wire(DateTime? d) => d?.ToString(WireDate, CultureInfo.InvariantCulture);

        public static DateTime? ParseWire(string s) =>
            DateTime.TryParseExact(s, WireDate, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal, out var d) ? d : (DateTime?)null;

        public static bool Ongoing(CaseRec c) => ParseWire(c.Deadline) > DateTime.UtcNow;

        static string Digits(string s) => new string((s ?? "").Where(char.IsDigit).ToArray());

        public static bool SameText(string a, string b) => !string.IsNullOrWhiteSpace(a) && string.Equals(a.Trim(), b?.Trim(), StringComparison.OrdinalIgnoreCase);

        public static bool SamePhone(string a, string b) => Digits(a).Length > 0 && Digits(a) == Digits(b);

        public UserRec User(int? id) => Users.FirstOrDefault(u => u.Id == id);

        public UserRec ByContact(string email, string phone) =>
            Users.FirstOrDefault(u => SameText(u.Email, email)) ?? Users.FirstOrDefault(u => SamePhone(u.Phone, phone));

        public string Issue(UserRec u, bool refresh, TimeSpan life)
        {
            var token = Guid.NewGuid().ToString("N");
            Tokens[token] = new TokenRec { UserId = u.Id, Refresh = refresh, Expires = DateTime.UtcNow + life };
            return token;
        }

        public UserRec ByToken(string token, bool refresh) =>
            token != null && Tokens.TryGetValue(token, out var t) && t.Refresh == refresh && t.Expires > DateTime.UtcNow ? User(t.UserId) : null;

        /// <summary>Invitees and defendants named only by email or phone become this user's.</summary>
        public void Link(UserRec u)
        {
            foreach (var i in Invites.Where(i => i.UserId == null && (SameText(i.Email, u.Email) || SamePhone(i.Phone, u.Phone))))
                i.UserId = u.Id;
            foreach (var c in Cases.Where(c => c.DefendantId == null && (SameText(c.DefendantEmail, u.Email) || SamePhone(c.DefendantPhone, u.Phone))))
                c.DefendantId = u.Id;
        }

        public void Notify(int? userId, int type, CaseRec c, string title, string message)
        {
            if (userId != null)
                Notes.Add(new NoteRec { Id = Next(), UserId = userId.Value, Type = type, CaseId = c?.Id ?? 0, Title = title, Message = message, Date = DateTime.UtcNow });
        }

        public IEnumerable<InviteRec> Jurors(CaseRec c) => Invites.Where(i => i.CaseId == c.Id && i.UserType == 3);

        public IEnumerable<InviteRec> AcceptedJurors(CaseRec c) => Jurors(c).Where(i => i.Status == 1);

        public object UserJson(UserRec u, string access, string refresh) => new
        {
            user_id = u.Id, first_name = u.FirstName, last_name = u.LastName, full_name = u.FullName, signupType = u.SignupType,
            email = u.Email, phone = u.Phone, address = u.Address, city = u.City, state = u.State, pin = u.Zip, username = u.UserName,
            is_juror_private = u.JurorPrivate ? 1 : 0, is_juror_public = u.JurorPublic ? 1 : 0, profile_image = u.ProfileImage,
            fb_id = u.FbId, apple_id = u.AppleId, fb_token = u.FbToken, notify_status = u.Notify ? 1 : 0,
            accesstoken = access, jwt_token = refresh, token_expiry = access != null && Tokens.TryGetValue(access, out var t) ? Wire(t.Expires) : null,
        };

        public object JurorJson(UserRec u, InviteRec row = null) => new
        {
            id = u.Id, full_name = u.FullName, username = u.UserName, email = u.Email,
            is_juror_private = u.JurorPrivate ? 1 : 0, is_juror_public = u.JurorPublic ? 1 : 0, profile_image = u.ProfileImage,
            city = u.City, state = u.State, pin = u.Zip, phone = u.Phone,
            exp = Invites.Count(i => i.UserId == u.Id && i.UserType == 3 && i.Status == 1).ToString(CultureInfo.InvariantCulture),
            retribution_date = Wire(row?.RetributionDate),
        };

        public object DefendantJson(UserRec u) => new
        {
            id = u.Id, full_name = u.FullName, profile_image = u.ProfileImage, email = u.Email,
            is_juror_private = u.JurorPrivate ? 1 : 0, is_juror_public = u.JurorPublic ? 1 : 0, state = u.State, city = u.City, pin = u.Zip, phone = u.Phone,
        };

        public object DocJson(DocRec d) => new
        {
            id = d.Id, doc_name = d.Name, doc_path = d.Url, file_size = (d.Size / 1048576.0).ToString("0.###", CultureInfo.InvariantCulture),
        };

        public object ParticipantJson(InviteRec i)
        {
            var u = User(i.UserId);
            return new
            {
                userid = i.UserId, caseid = i.CaseId, user_type = i.UserType, status = i.Status,
                first_name = u?.FirstName, last_name = u?.LastName, email = u?.Email ?? i.Email, phone = u?.Phone ?? i.Phone, username = u?.UserName,
                invited_by = i.InvitedBy, vote_to = i.VoteTo, retribution = i.Retribution, retribution_date = Wire(i.RetributionDate),
                is_juror_public = u == null ? (int?)null : u.JurorPublic ? 1 : 0, is_juror_private = u == null ? (int?)null : u.JurorPrivate ? 1 : 0,
            };
        }

        public object CaseJson(CaseRec c, UserRec caller)
        {
            var p = User(c.PlaintiffId);
            var d = User(c.DefendantId);
            return new
            {
                id = c.Id, case_number = c.Number, ongoing = Ongoing(c), p_case_text = c.Text, rebuttal_text = c.Rebuttal,
                is_pvt_or_pub = c.Private, time_for_voting = c.Deadline, abuse = caller != null && Abuse.Contains((caller.Id, c.Id)),
                plaintiff_user_id = c.PlaintiffId, plaintiff_first_name = p?.FirstName, plaintiff_last_name = p?.LastName, plaintiff_email = p?.Email, plaintiff_phone = p?.Phone,
                defendant_user_id = c.DefendantId, defendant_first_name = d?.FirstName, defendant_last_name = d?.LastName,
                defendant_email = d?.Email ?? c.DefendantEmail, defendant_phone = d?.Phone ?? c.DefendantPhone,
                casedocuments = Docs.Where(x => x.CaseId == c.Id).Select(DocJson).ToList(),
                jurors = AcceptedJurors(c).Where(i => User(i.UserId) != null).Select(i => JurorJson(User(i.UserId), i)).ToList(),
                casedefjurorinvitations = Invites.Where(i => i.CaseId == c.Id).Select(ParticipantJson).ToList(),
            };
        }

        public object InviteJson(InviteRec i)
        {
            var c = Cases.First(x => x.Id == i.CaseId);
            var by = User(i.InviterId);
            var to = User(i.UserId);
            var role = i.UserType == 3 ? "to serve as a juror on" : "as the defendant in";
            return new
            {
                id = i.Id, caseid = i.CaseId, case_number = c.Number, user_type = i.UserType, status = i.Status,
                accepted_on = Wire(i.AcceptedOn), declined_on = Wire(i.DeclinedOn), invited_by_id = i.InviterId,
                invitedby_first_name = by?.FirstName, invitedby_last_name = by?.LastName, invitedby_phone = by?.Phone, invitedby_email = by?.Email,
                invited_by = by?.FullName, description = $"{by?.FullName} invited you {role} case {c.Number}.",
                invited_userid = i.UserId?.ToString(CultureInfo.InvariantCulture),
                invited_first_name = to?.FirstName ?? i.Phone ?? i.Email, invited_last_name = to?.LastName, added_on = i.Added,
            };
        }

        public object ClarJson(ClarRec x)
        {
            var c = Cases.First(k => k.Id == x.CaseId);
            var j = User(x.JurorId);
            return new
            {
                id = x.Id, caseid = x.CaseId, parent = 0, juror_name = string.IsNullOrEmpty(j?.UserName) ? j?.FullName : j.UserName,
                juror_clarification = x.JurorText, plaintiff_name = User(c.PlaintiffId)?.FullName, plaintiff_clarification = x.PlaintiffText,
                defendant_name = User(c.DefendantId)?.FullName ?? c.DefendantPhone, defendant_clarification = x.DefendantText,
            };
        }
    }
}
