// Stands in for JuryApp's REST backend, the service that JuryAppService (JuryApp.Core) calls: every
// endpoint the client posts to, with state kept in memory while it runs. It listens where --urls
// says, e.g. `dotnet run --project stubs/Server -- --urls http://127.0.0.1:5080`.
using System.Globalization;
using System.Text.Json;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.StaticFiles;

// Builds an ASP.NET Core app in which each POST route goes through the local Api helper. That
// helper reads either a JSON body or a multipart form and its files into a Call, takes the bearer
// token from the Authorization header and looks up the caller with it. Routes that require a
// signed-in user answer with ErrorCode 401 when no user is found for the token. A single
// SemaphoreSlim makes handlers and the GET /files download take turns on the in-memory Store, and
// Page slices a list by limit (default 20) and paged and adds its Total. Cases link defendant
// invitations (UserType 2), juror invitations (UserType 3), uploaded documents, clarifications and
// abuse reports. Deleting a case removes its documents, stored files, invitations, clarifications
// and abuse reports with it.
Server.ServerApp.Build(args).Run();

namespace Server
{
    /// <summary>One request: its JSON body (or form and files), the caller and the bearer token.</summary>
    public class Call
    {
        public HttpContext Http;
        public JsonObject Body = new JsonObject();
        public IFormCollection Form;
        public List<(string Field, string Name, byte[] Bytes)> Files = new List<(string, string, byte[])>();
        public UserRec Me;
        public string Token;

        public static string Text(JsonNode n) => n == null ? null : n is JsonValue v && v.TryGetValue(out string s) ? s : n.ToJsonString();
        public static int? Num(JsonNode n) => int.TryParse(Text(n), NumberStyles.Integer, CultureInfo.InvariantCulture, out var i) ? i : (int?)null;
        public static bool Flag(JsonNode n) => Text(n) is "true" or "1";
        public string Str(string key) => Text(Body[key]);
        public int? Int(string key) => Num(Body[key]) ?? (int.TryParse(Form?[key], out var i) ? i : (int?)null);
        public bool Bool(string key) => Flag(Body[key]);
    }

    public static class ServerApp
    {
        /// <summary>How long an access token lives; the client refreshes it when the server answers ErrorCode 401.</summary>
        public static TimeSpan AccessTokenLifetime { get; set; } = TimeSpan.FromHours(1);
        static readonly TimeSpan RefreshTokenLifetime = TimeSpan.FromDays(30);

        static object Ok(string message, object data = null) => new { Error = 0, Message = message, Data = data };
        static object Fail(string message, int error = 1) => new { Error = error, Message = message };
        static bool Blank(string s) => string.IsNullOrWhiteSpace(s);

        static object Page<T>(IEnumerable<T> all, Call c, Func<T, object> map)
        {
            var list = all.ToList();
            var limit = c.Int("limit") is int l && l > 0 ? l : 20;
            var page = Math.Max(1, c.Int("paged") ?? 1);
            return new { Error = 0, Message = "", Data = list.Skip((page - 1) * limit).Take(limit).Select(map).ToList(), Total = list.Count };
        }

        public static WebApplication Build(string[] args)
        {
            var builder = WebApplication.CreateBuilder(args);
            builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);
            var app = builder.Build();
            var store = new Store();
            var gate = new SemaphoreSlim(1, 1);
            var json = new JsonSerializerOptions { PropertyNamingPolicy = null };

            app.UseRouting();

            void Api(string path, Func<Call, object> handler, bool auth = true) => app.MapPost(path, async (HttpContext ctx) =>
            {
                var call = new Call { Http = ctx };
                if (ctx.Request.HasFormContentType)
                {
                    call.Form = await ctx.Request.ReadFormAsync();
                    foreach (var f in call.Form.Files)
                    {
                        using var ms = new MemoryStream();
                        await f.CopyToAsync(ms);
                        call.Files.Add((f.Name, Path.GetFileName(f.FileName), ms.ToArray()));
                    }
                }
                else
                {
                    var text = await new StreamReader(ctx.Request.Body).ReadToEndAsync();
                    try { call.Body = JsonNode.Parse(text) as JsonObject ?? call.Body; } catch (JsonException) { }
                }
                var header = ctx.Request.Headers.Authorization.ToString();
                call.Token = header.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase) ? header.Substring(7).Trim() : null;
                await gate.WaitAsync();
                try
                {
                    call.Me = store.ByToken(call.Token, false);
                    if (auth && call.Me == null)
                        return Results.Json(new { Error = 1, ErrorCode = 401, Message = "Your session has expired. Please sign in again." }, json);
                    return Results.Json(handler(call), json);
                }
                finally { gate.Release(); }
            });

            (int Id, string Url) SaveFile(Call c, string name, byte[] bytes)
            {
                var id = store.Next();
                store.Files[id] = new FileRec { Name = name, Bytes = bytes };
                var r = c.Http.Request;
                return (id, $"{r.Scheme}://{r.Host}{r.PathBase}/files/{id}/{Uri.EscapeDataString(name)}");
            }

            app.MapGet("/files/{id:int}/{*name}", async (int id) =>
            {
                await gate.WaitAsync();
                try
                {
                    if (!store.Files.TryGetValue(id, out var f)) return Results.NotFound();
                    return Results.File(f.Bytes, new FileExtensionContentTypeProvider().TryGetContentType(f.Name, out var type) ? type : "application/octet-stream");
                }
                finally { gate.Release(); }
            });

            // ---- accounts and tokens ----

            object SignIn(UserRec u, Call c, string message)
            {
                u.DeviceId = c.Str("device_id") ?? u.DeviceId;
                u.DeviceType = c.Int("device_type") ?? u.DeviceType;
                u.PushToken = c.Str("push_token") ?? u.PushToken;
                return Ok(message, store.UserJson(u, store.Issue(u, false, AccessTokenLifetime), store.Issue(u, true, RefreshTokenLifetime)));
            }

            object Profile(Call c) => store.UserJson(c.Me, null, null);

            Api("login", c =>
            {
                var u = store.Users.FirstOrDefault(x => Store.SameText(x.Email, c.Str("email")));
                if (u == null || u.Password == null || u.Password != c.Str("password"))
                    return Fail("Invalid email or password.");
                return SignIn(u, c, "You are signed in.");
            }, auth: false);

            Api("signup", c =>
            {
                var type = (c.Str("signupType") ?? "normal").ToLowerInvariant();
                var email = c.Str("email");
                var byEmail = Blank(email) ? null : store.Users.FirstOrDefault(x => Store.SameText(x.Email, email));
                UserRec u = null;
                if (type == "social" && !Blank(c.Str("fb_id")))
                    u = store.Users.FirstOrDefault(x => x.FbId == c.Str("fb_id")) ?? (byEmail?.FbId == null ? byEmail : null);
                if (type == "apple" && !Blank(c.Str("apple_id")))
                    u = store.Users.FirstOrDefault(x => x.AppleId == c.Str("apple_id")) ?? (byEmail?.AppleId == null ? byEmail : null);
                if (u != null)
                {
                    // A Facebook or Apple sign-in of a known account: link the id and sign in.
                    if (type == "social") { u.FbId = c.Str("fb_id"); u.FbToken = c.Str("fb_token") ?? u.FbToken; }
                    else u.AppleId = c.Str("apple_id");
                    return SignIn(u, c, "You are signed in.");
                }
                if (byEmail != null) return Fail("An account with this email already exists.");
                if (type == "normal" && (Blank(email) || Blank(c.Str("password")))) return Fail("Please enter your email and a password.");
                if (type == "normal" && c.Str("password") != c.Str("confirm_password")) return Fail("The passwords do not match.");
                if (!Blank(c.Str("username")) && store.Users.Any(x => Store.SameText(x.UserName, c.Str("username")))) return Fail("This username is taken.");
                u = new UserRec
                {
                    Id = store.Next(), FirstName = c.Str("first_name"), LastName = c.Str("last_name"), UserName = c.Str("username"), Email = email,
                    Password = type == "normal" ? c.Str("password") : null, Phone = c.Str("phone_number"), Address = c.Str("address"), City = c.Str("city"),
                    State = c.Str("state"), Zip = c.Str("zipcode"), SignupType = type, FbId = c.Str("fb_id"), FbToken = c.Str("fb_token"),
                    AppleId = c.Str("apple_id"), JurorPrivate = c.Bool("is_juror_private"), JurorPublic = c.Bool("is_juror_public"),
                };
                store.Users.Add(u);
                store.Link(u);
                return SignIn(u, c, "Your account has been created.");
            }, auth: false);

            Api("forgot/password", c => store.Users.Any(x => Store.SameText(x.Email, c.Str("email")))
                ? Ok($"Instructions to reset your password have been sent to {c.Str("email")}.")
                : Fail("No account uses this email address."), auth: false);

            Api("user/facebook/verify", c => Ok("", new
            {
                verify = !Blank(c.Str("fbId")) && store.Users.Any(x => x.FbId == c.Str("fbId") || (x.FbId == null && Store.SameText(x.Email, c.Str("email")))),
            }), auth: false);

            Api("user/apple/verify", c => Ok("", new { verify = !Blank(c.Str("appleId")) && store.Users.Any(x => x.AppleId == c.Str("appleId")) }), auth: false);

            Api("token/refresh", c =>
            {
                var token = c.Token ?? c.Str("refresh_token");
                var u = store.ByToken(token, true);
                if (u == null) return Fail("Your session has expired. Please sign in again.");
                return SignIn(u, c, "");
            }, auth: false);

            Api("user/updateuser", c =>
            {
                var u = c.Me;
                var name = c.Str("username");
                if (!Blank(name) && store.Users.Any(x => x != u && Store.SameText(x.UserName, name))) return Fail("This username is taken.");
                u.FirstName = c.Str("first_name"); u.LastName = c.Str("last_name"); u.UserName = name; u.Phone = c.Str("phone");
                u.JurorPrivate = c.Bool("is_juror_private"); u.JurorPublic = c.Bool("is_juror_public");
                u.City = c.Str("city"); u.Address = c.Str("address"); u.State = c.Str("state"); u.Zip = c.Str("zipcode");
                store.Link(u);
                return Ok("Your profile has been updated.", Profile(c));
            });

            Api("user/image/upload", c =>
            {
                var f = c.Files.FirstOrDefault(x => x.Field == "image");
                if (f.Bytes == null || f.Bytes.Length == 0) return Fail("Please choose a picture.");
                c.Me.ProfileImage = SaveFile(c, f.Name, f.Bytes).Url;
                return Ok("Your profile picture has been updated.", new { profile_image = c.Me.ProfileImage, fileName = f.Name });
            });

            Api("user/changepassword", c =>
            {
                if (c.Me.Password == null || c.Me.Password != c.Str("old_password")) return Fail("The current password is not correct.");
                if (Blank(c.Str("new_password")) || c.Str("new_password") != c.Str("confirm_password")) return Fail("The new passwords do not match.");
                c.Me.Password = c.Str("new_password");
                return Ok("Your password has been changed.");
            });

            Api("user/notify/update", c =>
            {
                c.Me.Notify = c.Int("status") == 1;
                return Ok(c.Me.Notify ? "Notifications are on." : "Notifications are off.");
            });

            Api("common/updateDevice", c =>
            {
                c.Me.PushToken = c.Str("push_token");
                return Ok("", Profile(c));
            });

            Api("useritemcount/get", c => Ok("", new
            {
                user_notification_count = store.Notes.Count(n => n.UserId == c.Me.Id && !n.Read),
                user_invitation_count = store.Invites.Count(i => i.UserId == c.Me.Id && i.Status == 0),
            }));

            // ---- people pickers ----

            IEnumerable<UserRec> Eligible(Call c) => store.Users.Where(u => u != c.Me
                && ((c.Int("private") == 1 && u.JurorPrivate) || (c.Int("public") == 1 && u.JurorPublic)));

            bool Found(UserRec u, string q) => new[] { u.FirstName, u.LastName, u.FullName, u.UserName, u.Email, u.Phone }
                .Any(s => s != null && s.Contains(q ?? "", StringComparison.OrdinalIgnoreCase));

            Api("jurors/list", c => Page(Eligible(c).OrderBy(u => u.Id), c, u => store.JurorJson(u)));
            Api("jurors/search", c => Ok("", Eligible(c).Where(u => Found(u, c.Str("param"))).Select(u => store.JurorJson(u)).ToList()));
            Api("juror/list/random", c => Ok("", Eligible(c)
                .Where(u => u.Id != c.Int("plaintiffId") && u.Id != c.Int("defendantId"))
                .OrderBy(_ => Random.Shared.Next()).Select(u => store.JurorJson(u)).ToList()));
            Api("defendants/list", c => Page(store.Users.Where(u => u != c.Me).OrderBy(u => u.Id), c, store.DefendantJson));
            Api("defendants/search", c => Ok("", store.Users.Where(u => u != c.Me && Found(u, c.Str("param"))).Select(store.DefendantJson).ToList()));

            // ---- cases ----

            CaseRec Case(int? id) => store.Cases.FirstOrDefault(k => k.Id == id);

            (UserRec User, string Email, string Phone) Party(JsonNode n)
            {
                var id = Call.Num(n?["userid"]);
                var email = Call.Text(n?["email"]);
                var phone = Call.Text(n?["phone_number"]);
                return (id != null ? store.User(id) : store.ByContact(email, phone), email, phone);
            }

            bool Matches(InviteRec i, (UserRec User, string Email, string Phone) p) => p.User != null
                ? i.UserId == p.User.Id
                : i.UserId == null && (Store.SameText(i.Email, p.Email) || Store.SamePhone(i.Phone, p.Phone));

            bool Nobody((UserRec User, string Email, string Phone) p) => p.User == null && Blank(p.Email) && Blank(p.Phone);

            void InviteJurors(CaseRec k, UserRec me, int role, JsonArray list)
            {
                foreach (var p in (list ?? new JsonArray()).Select(Party))
                {
                    if (Nobody(p) || (p.User != null && (p.User.Id == k.PlaintiffId || p.User.Id == k.DefendantId))) continue;
                    if (store.Invites.Any(i => i.CaseId == k.Id && Matches(i, p))) continue;
                    var inv = new InviteRec { Id = store.Next(), CaseId = k.Id, UserType = 3, UserId = p.User?.Id, Email = p.Email, Phone = p.Phone, InviterId = me.Id, InvitedBy = role, Added = DateTime.UtcNow };
                    store.Invites.Add(inv);
                    store.Notify(inv.UserId, 10, k, "Jury invitation", $"{me.FullName} invited you to serve as a juror on case {k.Number}.");
                }
            }

            void SyncJurors(CaseRec k, UserRec me, int role, JsonArray list)
            {
                var wanted = (list ?? new JsonArray()).Select(Party).ToList();
                store.Invites.RemoveAll(i => i.CaseId == k.Id && i.UserType == 3 && i.InvitedBy == role && i.Status != 1 && !wanted.Any(p => Matches(i, p)));
                InviteJurors(k, me, role, list);
            }

            void SetDefendant(CaseRec k, UserRec me, (UserRec User, string Email, string Phone) p)
            {
                var old = store.Invites.FirstOrDefault(i => i.CaseId == k.Id && i.UserType == 2);
                if (Nobody(p) || (old != null && Matches(old, p))) return;
                if (old != null) store.Invites.Remove(old);
                k.DefendantId = p.User?.Id;
                k.DefendantEmail = p.User?.Email ?? p.Email;
                k.DefendantPhone = p.User?.Phone ?? p.Phone;
                store.Invites.Add(new InviteRec { Id = store.Next(), CaseId = k.Id, UserType = 2, UserId = k.DefendantId, Email = k.DefendantEmail, Phone = k.DefendantPhone, InviterId = me.Id, InvitedBy = 1, Added = DateTime.UtcNow });
                store.Notify(k.DefendantId, 13, k, "New case", $"{me.FullName} has filed case {k.Number} naming you as the defendant.");
            }

            void DeleteDocs(CaseRec k, UserRec me, JsonNode ids)
            {
                var gone = (ids as JsonArray ?? new JsonArray()).Select(Call.Num).ToList();
                foreach (var d in store.Docs.Where(d => d.CaseId == k.Id && d.OwnerId == me.Id && gone.Contains(d.Id)).ToList())
                {
                    store.Docs.Remove(d);
                    store.Files.Remove(d.FileId);
                }
            }

            void NotifyAll(CaseRec k, UserRec me, int type, string title, string message)
            {
                foreach (var id in new int?[] { k.PlaintiffId, k.DefendantId }.Concat(store.AcceptedJurors(k).Select(i => i.UserId)).Distinct())
                    if (id != me.Id) store.Notify(id, type, k, title, message);
            }

            string CheckCase(JsonNode d, UserRec me, (UserRec User, string Email, string Phone) defendant)
            {
                if (Blank(Call.Text(d?["p_case_text"]))) return "Please describe your case.";
                if (Store.ParseWire(Call.Text(d?["time_for_voting"])) == null) return "Please choose the last day for voting.";
                return defendant.User == me ? "You cannot name yourself as the defendant." : null;
            }

            Api("case/add", c =>
            {
                var me = c.Me;
                var d = c.Body["case_details"];
                var defendant = Party(c.Body["defendant_invitation"]);
                if (CheckCase(d, me, defendant) is string error) return Fail(error);
                var k = new CaseRec
                {
                    Id = store.Next(), PlaintiffId = me.Id, Text = Call.Text(d["p_case_text"]), Private = Call.Flag(d["is_pvt_or_pub"]),
                    Deadline = Call.Text(d["time_for_voting"]), Paid = me.Subscribed,
                };
                k.Number = $"CASE-{k.Id:D4}";
                store.Cases.Add(k);
                SetDefendant(k, me, defendant);
                InviteJurors(k, me, 1, c.Body["juror_invitation"] as JsonArray);
                return Ok("Your case has been created.", new
                {
                    case_details = new { id = k.Id, is_pvt_or_pub = k.Private, p_case_text = k.Text, time_for_voting = k.Deadline, arbitration = false, rebuttal_text = k.Rebuttal, retribution = (string)null, vote_to = 0 },
                    juror_invitation = c.Body["juror_invitation"],
                    defendant_invitation = c.Body["defendant_invitation"],
                    plans = Store.Plans,
                    user_plan_status = k.Paid,
                });
            });

            Api("case/update", c =>
            {
                var me = c.Me;
                var k = Case(c.Int("caseid"));
                if (k == null) return Fail("This case no longer exists.");
                var d = c.Body["case_details"];
                var jurors = c.Body["juror_invitation"] as JsonArray;
                var row = store.AcceptedJurors(k).FirstOrDefault(i => i.UserId == me.Id);
                switch (c.Int("usertype"))
                {
                    case 1 when k.PlaintiffId == me.Id:
                        var defendant = Party(c.Body["defendant_invitation"]);
                        if (CheckCase(d, me, defendant) is string error) return Fail(error);
                        k.Text = Call.Text(d["p_case_text"]);
                        k.Private = Call.Flag(d["is_pvt_or_pub"]);
                        k.Deadline = Call.Text(d["time_for_voting"]);
                        SetDefendant(k, me, defendant);
                        SyncJurors(k, me, 1, jurors);
                        DeleteDocs(k, me, c.Body["deletedDocs"]);
                        NotifyAll(k, me, 23, "Case updated", $"{me.FullName} has updated case {k.Number}.");
                        return Ok("The case has been updated.");
                    case 2 when k.DefendantId == me.Id:
                        k.Rebuttal = Call.Text(d?["rebuttal_text"]);
                        SyncJurors(k, me, 2, jurors);
                        DeleteDocs(k, me, c.Body["deletedDocs"]);
                        NotifyAll(k, me, 24, "Case updated", $"{me.FullName} has answered case {k.Number}.");
                        return Ok("Your response has been saved.");
                    case 3 when row != null:
                        if (!Store.Ongoing(k)) return Fail("Voting on this case has closed.");
                        if (Call.Num(d?["vote_to"]) is not (1 or 2)) return Fail("Please vote for the plaintiff or the defendant.");
                        row.VoteTo = Call.Num(d["vote_to"]);
                        row.Retribution = Call.Text(d["retribution"]);
                        row.RetributionDate = DateTime.UtcNow;
                        return Ok("Your vote has been recorded.");
                    default:
                        return Fail("You cannot change this case.");
                }
            });

            Api("case/delete", c =>
            {
                var k = Case(c.Int("caseid"));
                if (k == null || k.PlaintiffId != c.Me.Id) return Fail("Only the plaintiff can delete this case.");
                if (store.AcceptedJurors(k).Any()) return Fail("A case cannot be deleted once a juror has accepted.");
                foreach (var i in store.Jurors(k)) store.Notify(i.UserId, 11, k, "Case deleted", $"Case {k.Number} has been deleted.");
                store.Notify(k.DefendantId, 17, k, "Case deleted", $"Case {k.Number} has been deleted.");
                foreach (var d in store.Docs.Where(d => d.CaseId == k.Id)) store.Files.Remove(d.FileId);
                store.Docs.RemoveAll(d => d.CaseId == k.Id);
                store.Invites.RemoveAll(i => i.CaseId == k.Id);
                store.Clars.RemoveAll(x => x.CaseId == k.Id);
                store.Abuse.RemoveWhere(a => a.caseId == k.Id);
                store.Cases.Remove(k);
                return Ok("The case has been deleted.");
            });

            Api("case/detail", c => Case(c.Int("caseid")) is CaseRec k
                ? new { Error = 0, Message = "", Data = new[] { store.CaseJson(k, c.Me) }, Total = 1 }
                : Fail("This case no longer exists."));

            object CaseList(Call c, string role)
            {
                var me = c.Me;
                bool Juror(CaseRec k) => store.AcceptedJurors(k).Any(i => i.UserId == me.Id);
                var q = store.Cases.Where(k => role switch
                {
                    "1" => k.PlaintiffId == me.Id,
                    "2" => k.DefendantId == me.Id,
                    "3" => Juror(k),
                    "4" => true,
                    _ => k.PlaintiffId == me.Id || k.DefendantId == me.Id || Juror(k),
                });
                var ongoing = c.Str("ongoing");
                if (ongoing == "1" || ongoing == "2") q = q.Where(k => Store.Ongoing(k) == (ongoing == "1"));
                var term = c.Str("searchTerm");
                if (!Blank(term))
                    q = q.Where(k => new[] { k.Number, k.Text, k.Rebuttal, store.User(k.PlaintiffId)?.FullName, store.User(k.DefendantId)?.FullName }
                        .Any(s => s != null && s.Contains(term.Trim(), StringComparison.OrdinalIgnoreCase)));
                return Page(q.OrderByDescending(k => k.Id), c, k => store.CaseJson(k, me));
            }

            Api("case/list", c => CaseList(c, c.Str("usertype")));
            Api("guest/case/list", c => CaseList(c, "4"), auth: false);

            Api("case/abuse", c =>
            {
                var k = Case(c.Int("caseid"));
                if (k == null) return Fail("This case no longer exists.");
                if (c.Bool("abuse")) store.Abuse.Add((c.Me.Id, k.Id)); else store.Abuse.Remove((c.Me.Id, k.Id));
                return Ok(c.Bool("abuse") ? "Thank you. The case has been reported." : "Your report has been withdrawn.");
            });

            Api("case/documents/get", c => Ok("", store.Docs.Where(d => d.CaseId == c.Int("caseid")).Select(store.DocJson).ToList()));

            Api("case/documents/upload", c =>
            {
                var k = Case(c.Int("caseid"));
                if (k == null || (k.PlaintiffId != c.Me.Id && k.DefendantId != c.Me.Id)) return Fail("Only the plaintiff and the defendant can add documents.");
                var added = new List<DocRec>();
                foreach (var f in c.Files.Where(f => f.Field == "docs[]"))
                {
                    var file = SaveFile(c, f.Name, f.Bytes);
                    var doc = new DocRec { Id = store.Next(), CaseId = k.Id, OwnerId = c.Me.Id, FileId = file.Id, Name = f.Name, Url = file.Url, Size = f.Bytes.Length };
                    store.Docs.Add(doc);
                    added.Add(doc);
                }
                return Ok("Documents uploaded.", new { id = k.Id, documents_uploaded = added.Select(store.DocJson).ToList() });
            });

            Api("purchase/validate", c =>
            {
                var plan = Store.Plans.FirstOrDefault(p => p.product_id == c.Str("productId"));
                if (!Billing.AcceptPurchases || plan == null) return Fail("The purchase could not be verified.", 1109);
                if (plan.is_subscription == 1) c.Me.Subscribed = true;
                if (Case(c.Int("caseid")) is CaseRec k && k.PlaintiffId == c.Me.Id) k.Paid = true;
                return Ok("Your purchase has been verified.", new { user_plan_status = "1" });
            });

            // ---- invitations, notifications, clarifications ----

            Api("user/invitations", c =>
            {
                var sent = c.Str("type") == "sent";
                var status = c.Int("status") ?? 0;
                var q = store.Invites.Where(i => (sent ? i.InviterId == c.Me.Id : i.UserId == c.Me.Id) && (status == 4 || i.Status == status));
                return Page(q.OrderByDescending(i => i.Id), c, store.InviteJson);
            });

            Api("userinvitation/updateinvitaionstatus", c =>
            {
                var i = store.Invites.FirstOrDefault(x => x.Id == c.Int("invitation_id") && x.UserId == c.Me.Id);
                var status = c.Int("status");
                if (i == null) return Fail("This invitation no longer exists.");
                if (status is not (1 or 2)) return Fail("Please accept or decline the invitation.");
                if (i.Status != 0) return Fail("This invitation has already been answered.");
                var k = Case(i.CaseId);
                if (!Store.Ongoing(k)) return Fail("Voting on this case has closed.");
                var accepted = status == 1;
                i.Status = status.Value;
                if (accepted) i.AcceptedOn = DateTime.UtcNow; else i.DeclinedOn = DateTime.UtcNow;
                var type = i.InvitedBy == 2 ? (accepted ? 18 : 22) : (accepted ? 9 : 21);
                store.Notify(i.InvitedBy == 2 ? k.DefendantId : k.PlaintiffId, type, k, accepted ? "Invitation accepted" : "Invitation declined",
                    $"{c.Me.FullName} has {(accepted ? "accepted" : "declined")} the invitation for case {k.Number}.");
                return Ok(accepted ? "You have accepted the invitation." : "You have declined the invitation.", store.InviteJson(i));
            });

            Api("user/notifications", c =>
            {
                var mine = store.Notes.Where(n => n.UserId == c.Me.Id).OrderByDescending(n => n.Id).ToList();
                var reply = Page(mine, c, n => new { id = n.Id, title = n.Title, message = n.Message, date = n.Date });
                // The client clears its badge once it has shown the first page.
                if ((c.Int("paged") ?? 1) <= 1) mine.ForEach(n => n.Read = true);
                return reply;
            });

            Api("user/notifications/clear", c =>
            {
                store.Notes.RemoveAll(n => n.UserId == c.Me.Id);
                return Ok("All notifications have been cleared.");
            });

            bool Member(CaseRec k, UserRec u) => k.PlaintiffId == u.Id || k.DefendantId == u.Id || store.Jurors(k).Any(i => i.UserId == u.Id);

            Api("caseclarifications/list", c =>
            {
                var k = Case(c.Int("caseid"));
                if (k == null || !Member(k, c.Me)) return Fail("Only the parties and jurors of this case can read its clarifications.");
                return Ok("", store.Clars.Where(x => x.CaseId == k.Id).OrderByDescending(x => x.Id).Select(store.ClarJson).ToList());
            });

            Api("caseclarifications/add", c =>
            {
                var me = c.Me;
                var k = Case(c.Int("caseid"));
                var text = c.Str("clarification");
                if (k == null) return Fail("This case no longer exists.");
                if (Blank(text)) return Fail("Please write your clarification.");
                if (!Store.Ongoing(k)) return Fail("Voting on this case has closed.");
                var others = store.AcceptedJurors(k).Select(i => i.UserId).Where(id => id != me.Id).ToList();
                if ((c.Int("parent") ?? 0) == 0)
                {
                    if (c.Int("userType") != 3 || !store.AcceptedJurors(k).Any(i => i.UserId == me.Id)) return Fail("Only the jurors of this case can ask for clarifications.");
                    var x = new ClarRec { Id = store.Next(), CaseId = k.Id, JurorId = me.Id, JurorText = text };
                    store.Clars.Add(x);
                    var msg = $"A juror has asked for a clarification on case {k.Number}.";
                    store.Notify(k.PlaintiffId, 1, k, "Clarification asked", msg);
                    store.Notify(k.DefendantId, 14, k, "Clarification asked", msg);
                    others.ForEach(id => store.Notify(id, 5, k, "Clarification asked", msg));
                    return Ok("Your question has been sent.", new[] { store.ClarJson(x) });
                }
                var q = store.Clars.FirstOrDefault(x => x.Id == c.Int("parent") && x.CaseId == k.Id);
                if (q == null) return Fail("This question no longer exists.");
                var plaintiff = c.Int("userType") == 1 && k.PlaintiffId == me.Id;
                if (!plaintiff && !(c.Int("userType") == 2 && k.DefendantId == me.Id)) return Fail("Only the plaintiff and the defendant can answer clarifications.");
                if ((plaintiff ? q.PlaintiffText : q.DefendantText) != null) return Fail("You have already answered this question.");
                if (plaintiff) q.PlaintiffText = text; else q.DefendantText = text;
                var answer = $"The {(plaintiff ? "plaintiff" : "defendant")} has answered a clarification on case {k.Number}.";
                store.Notify(q.JurorId, plaintiff ? 4 : 3, k, "Clarification answered", answer);
                others.Where(id => id != q.JurorId).ToList().ForEach(id => store.Notify(id, plaintiff ? 6 : 7, k, "Clarification answered", answer));
                return Ok("Your answer has been sent.", new[] { store.ClarJson(q) });
            });

            return app;
        }
    }
}
