// Shared test helpers: one in-process backend (stubs/Server) and one temp data folder for the run, the app
// restarted through AppHost as Program starts it, and a user's steps (type, tap, wait) on the page shown.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics.Tracing;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;
using System.Windows.Input;
using JuryApp.Core.Helpers;
using JuryApp.Core.ViewModels;
using JuryApp.Host;
using Microsoft.AspNetCore.Builder;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace JuryApp.Tests
{
    /// <summary>An account made on the server for a test (Id, Email, Password, its access Token).</summary>
    public record Account(int Id, string Email, string Password, string Token);

    public static class AppDriver
    {
        static readonly HttpClient Http = new HttpClient();
        static int _count;
        static int _requests;   // requests the server is answering now
        static int _activity;   // bumped by each request the server takes and each step the driver takes
        static int _settled = -1;   // _activity when the app was last seen settled
        static Func<AlertArguments, bool> _alertAnswer;
        static Func<ActionSheetArguments, string> _sheetAnswer;

        /// <summary>The server's base address with its trailing "/", as JURYAPP_API_URL holds it.</summary>
        public static readonly string ApiUrl = StartServer();

        /// <summary>Paths (as the app names them, "case/list") that the server answers with an empty body, which the app reads as no reply; emptied by Restart.</summary>
        public static readonly ConcurrentDictionary<string, bool> EmptyReplies = new ConcurrentDictionary<string, bool>();

        /// <summary>From now on the server answers path (none when null) with an empty body; the alerts seen so far are dropped.</summary>
        public static void NoReply(string path)
        {
            lock (AppHost.Alerts) AppHost.Alerts.Clear();
            EmptyReplies.Clear();
            if (path != null) EmptyReplies[path] = true;
        }

        /// <summary>The run's data folder (settings file, Documents, Library).</summary>
        public static readonly string DataDir = MakeDataDir();

        static string MakeDataDir()
        {
            var dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "juryapp-tests-" + Guid.NewGuid().ToString("N"))).FullName;
            AppDomain.CurrentDomain.ProcessExit += (_, _) => { try { Directory.Delete(dir, true); } catch (IOException) { } };
            return dir;
        }

        static string StartServer()
        {
            var server = Server.ServerApp.Build(new[] { "--urls", "http://127.0.0.1:0" });
            server.Use(async (context, next) => { Interlocked.Increment(ref _requests); Interlocked.Increment(ref _activity); try { if (!EmptyReplies.ContainsKey(context.Request.Path.Value.TrimStart('/'))) await next(context); } finally { Interlocked.Decrement(ref _requests); } });
            server.StartAsync().GetAwaiter().GetResult();
            var url = server.Urls.First().TrimEnd('/') + "/";
            Environment.SetEnvironmentVariable("JURYAPP_API_URL", url);
            return url;
        }

        /// <summary>
        /// A fresh start of the app as Program does it: alerts, popups and answers reset, and the stored settings
        /// emptied (signed out) unless keepSignIn. Returns the new App; its page is AppHost.CurrentPage().
        /// </summary>
        public static App Restart(bool keepSignIn = false)
        {
            Settle(force: true, quietMs: 300);   // the last test's app first ends what it started
            var settings = Path.Combine(DataDir, "settings.json");
            Environment.SetEnvironmentVariable("JURYAPP_SETTINGS_FILE", settings);
            if (!keepSignIn)
            {
                File.Delete(settings);
                JuryAppSettings.SharedInstance.LogedInUser = null;
            }
            var shared = JuryAppSettings.SharedInstance;   // a new process starts with none of its in-memory refresh requests
            shared.IsMyCaseRefreshRequired = shared.IsInvitationRefreshRequired = shared.IsNotificationRefreshRequired = false;
            lock (AppHost.Alerts) AppHost.Alerts.Clear();
            EmptyReplies.Clear();
            if (PopupNavigation.Instance.PopupStack.Any()) PopupNavigation.Instance.PopAllAsync();
            if (AppHost.Platform != null)
            {
                AppHost.Platform.AlertAnswer = _alertAnswer;
                AppHost.Platform.SheetAnswer = _sheetAnswer;
            }
            var app = AppHost.Start(DataDir);
            if (!keepSignIn) JuryApp.Core.Services.SQLiteDataStore.GetInstance().DeleteUserData().Wait();   // a fresh install stores no user
            _alertAnswer ??= AppHost.Platform.AlertAnswer;
            _sheetAnswer ??= AppHost.Platform.SheetAnswer;
            return app;
        }

        /// <summary>Signs in on the Login page shown, as a user does: types email and password, taps Login; waits until the page changes.</summary>
        public static void SignIn(string email, string password)
        {
            var login = AppHost.CurrentPage();
            var entries = All<Entry>();
            Type(entries[0], email);
            Type(entries[1], password);
            Tap("Login");
            WaitUntil(() => AppHost.CurrentPage() != login);
        }

        /// <summary>A new account made through the server's signup (a juror for public and private cases).</summary>
        public static Account NewAccount(string firstName = "Test", string lastName = null)
        {
            var n = Interlocked.Increment(ref _count);
            var email = $"user{n}_{Environment.ProcessId}@example.com";
            var reply = Post("signup", new Dictionary<string, object>
            {
                ["signupType"] = "normal", ["email"] = email, ["password"] = "secret1", ["confirm_password"] = "secret1",
                ["first_name"] = firstName, ["last_name"] = lastName ?? "User" + n, ["username"] = "user" + n + "_" + Environment.ProcessId,
                ["is_juror_private"] = 1, ["is_juror_public"] = 1,
            });
            var data = reply["Data"];
            return new Account((int)data["user_id"], email, "secret1", (string)data["accesstoken"]);
        }

        /// <summary>plaintiff files a case naming defendant and inviting jurors; voting ends at deadline (default: in 7 days). Returns the case id.</summary>
        public static int FileCase(Account plaintiff, Account defendant, Account[] jurors = null, DateTime? deadline = null, string text = "The fence was built on my land.")
        {
            var reply = Post("case/add", new Dictionary<string, object>
            {
                ["case_details"] = new Dictionary<string, object>
                {
                    ["p_case_text"] = text, ["is_pvt_or_pub"] = 0,
                    ["time_for_voting"] = (deadline ?? DateTime.UtcNow.AddDays(7)).ToString("MM-dd-yyyy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture),
                },
                ["defendant_invitation"] = new Dictionary<string, object> { ["userid"] = defendant.Id },
                ["juror_invitation"] = (jurors ?? new Account[0]).Select(j => new Dictionary<string, object> { ["userid"] = j.Id }).ToList(),
            }, plaintiff.Token);
            Assert.True((int)reply["Error"] == 0, reply.ToJsonString());
            return (int)reply["Data"]["case_details"]["id"];
        }

        /// <summary>Posts JSON to the server (as the app would, with token as bearer) and returns its reply.</summary>
        public static JsonObject Post(string path, object body, string token = null)
        {
            var request = new HttpRequestMessage(HttpMethod.Post, ApiUrl + path) { Content = new StringContent(JsonSerializer.Serialize(body), Encoding.UTF8, "application/json") };
            if (token != null) request.Headers.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", token);
            var response = Http.Send(request);
            return JsonNode.Parse(response.Content.ReadAsStringAsync().GetAwaiter().GetResult()).AsObject();
        }

        /// <summary>Polls condition, each time once the app has settled, until true (handlers are async void); false after ms.</summary>
        public static bool WaitUntil(Func<bool> condition, int ms = 30000)
        {
            var end = DateTime.UtcNow.AddMilliseconds(ms);
            for (var first = true; ; first = false)
            {
                Settle(end, first);
                _waiting = true;
                try { if (condition()) return true; } catch (Exception) { } finally { _waiting = false; }
                if (DateTime.UtcNow > end) return false;
                Thread.Sleep(20);
            }
        }

        static bool _waiting;   // a condition is being read, the app already settled

        /// <summary>
        /// Waits until the app has finished what the last step started: no request at the server, no main-thread work
        /// under way, no delayed step pending (a search sent 1 s after the last key), the page's view model not busy,
        /// for a quiet spell of quietMs; at once when it was seen so and nothing happened since, unless force; gives up
        /// at end (default: in 30 s).
        /// </summary>
        static void Settle(DateTime? until = null, bool force = false, int quietMs = 150)
        {
            var end = until ?? DateTime.UtcNow.AddSeconds(30);
            var seen = Volatile.Read(ref _activity);
            if (!force && seen == _settled && !Working()) return;
            var quiet = DateTime.UtcNow;
            HeadlessPlatform.AnswerGate.Set();   // the user answers dialogs only while looking, not while the test acts
            try
            {
                while (DateTime.UtcNow - quiet < TimeSpan.FromMilliseconds(quietMs) && DateTime.UtcNow < end)
                {
                    Thread.Sleep(10);
                    if (Working() || seen != Volatile.Read(ref _activity)) (quiet, seen) = (DateTime.UtcNow, Volatile.Read(ref _activity));
                }
            }
            finally { HeadlessPlatform.AnswerGate.Reset(); }
            _settled = seen;
        }

        static bool Working()
        {
            try { return Volatile.Read(ref _requests) > 0 || Volatile.Read(ref HeadlessPlatform.Busy) > 0 || Delays.Pending() || (AppHost.CurrentPage()?.BindingContext as BaseViewModel)?.IsBusy == true; }
            catch (Exception) { return true; }   // the page is being swapped
        }

        /// <summary>The app's Task.Delay calls under way (the runtime's task events), such as its debounces; one begun more than 5 s ago is not counted.</summary>
        sealed class Delays : EventListener
        {
            static readonly Delays Listener = new Delays();
            readonly Dictionary<int, DateTime> _begun = new Dictionary<int, DateTime>();

            public static bool Pending()
            {
                lock (Listener._begun) return Listener._begun.Values.Any(t => t > DateTime.UtcNow.AddSeconds(-5));
            }

            protected override void OnEventSourceCreated(EventSource source)
            {
                if (source.Name == "System.Threading.Tasks.TplEventSource") EnableEvents(source, EventLevel.Informational, (EventKeywords)8);   // AsyncCausalityOperation
            }

            protected override void OnEventWritten(EventWrittenEventArgs e)
            {
                if (e.EventName == "TraceOperationBegin" && (string)e.Payload[1] == "Task.Delay" && FromApp()) lock (_begun) _begun[(int)e.Payload[0]] = DateTime.UtcNow;
                else if (e.EventName == "TraceOperationEnd") lock (_begun) _begun.Remove((int)e.Payload[0]);
            }

            // Called by the app or by the host for it (JuryApp, JuryApp.Core, JuryApp.Host), not by the test runner.
            static bool FromApp() => new System.Diagnostics.StackTrace().GetFrames().Any(f =>
                f.GetMethod()?.DeclaringType?.Assembly.GetName().Name is "JuryApp" or "JuryApp.Core" or "JuryApp.Host");
        }

        /// <summary>A step the driver takes: once the app has settled, then counted, so that the next read waits for what it starts.</summary>
        static void Step(Action step)
        {
            Settle();
            try { step(); } finally { Interlocked.Increment(ref _activity); }
        }

        /// <summary>The visible elements under root (default: the page shown), with the rows of its ListViews, depth first; read once the app has settled.</summary>
        public static IEnumerable<Element> Visible(Element root = null)
        {
            if (!_waiting) Settle();
            return Rows(root ?? AppHost.CurrentPage());
        }

        static IEnumerable<Element> Rows(Element root)
        {
            foreach (var e in AppHost.Elements(root))
            {
                yield return e;
                if (e is ListView list)
                    foreach (var cell in ((ITemplatedItemsView<Cell>)list).TemplatedItems)
                    {
                        yield return cell;
                        foreach (var c in Rows(cell)) yield return c;
                    }
            }
        }

        /// <summary>The visible elements of type T on the page shown, in order.</summary>
        public static List<T> All<T>() => Visible().OfType<T>().ToList();

        /// <summary>The element named x:Name on the page shown (its own names or a template's).</summary>
        public static T Find<T>(string name) where T : class
        {
            var visible = Visible();
            foreach (var e in new Element[] { AppHost.CurrentPage() }.Concat(visible))
                if (NameScope.GetNameScope(e)?.FindByName(name) is T found) return found;
            return null;
        }

        /// <summary>The first visible label or button under root (default: the page shown) whose text is text.</summary>
        public static Element FindText(string text, Element root = null) => Visible(root)
            .FirstOrDefault(e => (e is Label l && (l.Text ?? l.FormattedText?.ToString()) == text) || (e is Button b && b.Text == text));

        /// <summary>Taps the label or button showing text (or the view around it that holds the tap, else its ListView row).</summary>
        public static void Tap(string text)
        {
            Element found = null;   // waited for, as the page may still be filling in
            WaitUntil(() => (found = FindText(text)) != null);
            Tap(found ?? throw new InvalidOperationException($"No \"{text}\" on {AppHost.Describe(AppHost.CurrentPage())}"));
        }

        public static void Tap(Element element) => Step(() =>
        {
            var cell = element as Cell;
            for (var e = element; cell == null && e != null; e = e.Parent) cell = e as Cell;
            try { AppHost.Tap(element); }
            catch (InvalidOperationException) when (cell?.Parent is ListView list)
            {
                list.NotifyRowTapped(((ITemplatedItemsView<Cell>)list).TemplatedItems.GetGlobalIndexOfItem(cell.BindingContext), cell);
            }
        });

        public static void Type(InputView view, string text) => Step(() => view.Text = text);

        public static void Type(string name, string text) => Type(Find<InputView>(name), text);

        /// <summary>Runs a bound command as a tap would (its async part goes on; wait with WaitUntil).</summary>
        public static void Run(ICommand command, object parameter = null) => Step(() => command.Execute(parameter));
    }
}
