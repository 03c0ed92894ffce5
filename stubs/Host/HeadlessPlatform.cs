// Stands in for the Android head (JuryApp.Droid): a headless Xamarin.Forms platform, the part that
// Forms.Init and the page renderers do on Android (platform services, alerts, appearing events).
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace JuryApp.Host
{
    public class HeadlessPlatform : IPlatformServices, ISystemResourcesProvider
    {
        public Func<AlertArguments, bool> AlertAnswer = a => a.Accept != null;        // "press" Accept when there is one
        public Func<ActionSheetArguments, string> SheetAnswer = a => a.Buttons.FirstOrDefault() ?? a.Cancel;

        public static HeadlessPlatform Init()
        {
            var p = new HeadlessPlatform();
            Device.PlatformServices = p;
            Device.SetIdiom(TargetIdiom.Phone);                                            // FlyoutPage reads Device.Info unless Phone
            DependencyService.RegisterSingleton<ISystemResourcesProvider>(p);              // new Application() needs it
            MessagingCenter.Subscribe<Page, AlertArguments>(p, Page.AlertSignalName, (_, a) =>
            {
                var answer = p.AlertAnswer(a);
                AppHost.Record($"Alert \"{a.Title}\": \"{a.Message}\" [{a.Accept}|{a.Cancel}] -> {(answer ? a.Accept : a.Cancel)}");
                Later(() => a.SetResult(answer));
            });
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(p, Page.ActionSheetSignalName, (_, a) =>
            {
                var answer = p.SheetAnswer(a);
                AppHost.Record($"ActionSheet \"{a.Title}\": [{string.Join(", ", a.Buttons)}|{a.Destruction}|{a.Cancel}] -> {answer}");
                Later(() => a.SetResult(answer));
            });
            MessagingCenter.Subscribe<Page, PromptArguments>(p, Page.PromptSignalName, (_, a) =>
            {
                AppHost.Record($"Prompt \"{a.Title}\": \"{a.Message}\" -> {a.InitialValue}");
                Later(() => a.SetResult(a.InitialValue));
            });
            return p;
        }

        // The user's answer is a later event, as a tap on the phone is: it waits while AnswerGate is shut (a driver shuts it
        // while its user acts), so the tap or set that showed the dialog has finished before the dialog's await goes on.
        // Counted in Busy until answered.
        public static readonly ManualResetEventSlim AnswerGate = new ManualResetEventSlim(true);
        static void Later(Action answer)
        {
            Interlocked.Increment(ref Busy);
            Task.Run(() => { try { AnswerGate.Wait(); answer(); } finally { Interlocked.Decrement(ref Busy); } });
        }

        // Page.DisplayAlert/ActionSheet/Prompt only send their message once the page IsPlatformEnabled (a renderer sets it on
        // Android); the renderers also send OnAppearing/OnDisappearing as pages are shown and hidden.
        public static void Attach(Application app)
        {
            app.DescendantAdded += (_, e) => Enable(e.Element);          // raised for every element added under a page (push, Detail, Content)
            app.ModalPushing += (_, e) => { AppHost.Shown()?.SendDisappearing(); EnableTree(e.Modal); };
            app.ModalPushed += (_, e) => e.Modal.SendAppearing();
            app.ModalPopped += (_, e) => { e.Modal.SendDisappearing(); AppHost.Shown()?.SendAppearing(); };
            app.PropertyChanging += (_, e) => { if (e.PropertyName == nameof(Application.MainPage)) app.MainPage?.SendDisappearing(); };
            app.PropertyChanged += (_, e) =>
            {
                if (e.PropertyName != nameof(Application.MainPage) || app.MainPage == null) return;
                EnableTree(app.MainPage);
                app.MainPage.SendAppearing();
            };
            PopupNavigation.Instance.Pushing += (_, e) => EnableTree(e.Page);   // the popup stand-in sends its appearing itself
            if (app.MainPage != null) EnableTree(app.MainPage);
        }
        static void EnableTree(Element e) { Enable(e); foreach (var c in ((IElementController)e).LogicalChildren) EnableTree(c); }
        static void Enable(Element e)
        {
            if (e is Page page) page.IsPlatformEnabled = true;
            if (e is ScrollView sv) { sv.ScrollToRequested -= ScrollDone; sv.ScrollToRequested += ScrollDone; }  // else ScrollToAsync never completes
            if (e is NavigationPage nav)
            {
                nav.Pushed -= Pushed; nav.Pushed += Pushed;
                nav.Popped -= Popped; nav.Popped += Popped;
                nav.PoppedToRoot -= Popped; nav.PoppedToRoot += Popped;
            }
            if (e is FlyoutPage flyout)
            {
                flyout.PropertyChanging -= DetailChanging; flyout.PropertyChanging += DetailChanging;
                flyout.PropertyChanged -= DetailChanged; flyout.PropertyChanged += DetailChanged;
                flyout.Appearing -= FlyoutAppearing; flyout.Appearing += FlyoutAppearing;            // FlyoutPageRenderer: both halves follow the page
                flyout.Disappearing -= FlyoutDisappearing; flyout.Disappearing += FlyoutDisappearing;
            }
        }
        static void ScrollDone(object s, ScrollToRequestedEventArgs e) => ((ScrollView)s).SendScrollFinished();
        static void Pushed(object s, NavigationEventArgs e)
        {
            var stack = ((NavigationPage)s).Navigation.NavigationStack;
            if (stack.Count > 1) stack[stack.Count - 2].SendDisappearing();
            e.Page.SendAppearing();
        }
        static void Popped(object s, NavigationEventArgs e)
        {
            if (e is PoppedToRootEventArgs root) foreach (var p in root.PoppedPages) p.SendDisappearing();
            else e.Page.SendDisappearing();
            ((NavigationPage)s).CurrentPage?.SendAppearing();
        }
        static void DetailChanging(object s, PropertyChangingEventArgs e) { if (e.PropertyName == nameof(FlyoutPage.Detail)) ((FlyoutPage)s).Detail?.SendDisappearing(); }
        static void DetailChanged(object s, System.ComponentModel.PropertyChangedEventArgs e) { if (e.PropertyName == nameof(FlyoutPage.Detail)) ((FlyoutPage)s).Detail?.SendAppearing(); }
        static void FlyoutAppearing(object s, EventArgs e) { ((FlyoutPage)s).Flyout?.SendAppearing(); ((FlyoutPage)s).Detail?.SendAppearing(); }
        static void FlyoutDisappearing(object s, EventArgs e) { ((FlyoutPage)s).Flyout?.SendDisappearing(); ((FlyoutPage)s).Detail?.SendDisappearing(); }

        public bool IsInvokeRequired => false;
        public OSAppTheme RequestedTheme => OSAppTheme.Light;
        public string RuntimePlatform => Device.Android;
        // Main-thread work runs inline on the caller's thread; Busy counts what is running now, so a driver can let it finish.
        public static int Busy;
        public void BeginInvokeOnMainThread(Action action) => OnMain(() => { action(); return true; });
        static bool OnMain(Func<bool> work) { Interlocked.Increment(ref Busy); try { return work(); } finally { Interlocked.Decrement(ref Busy); } }
        public Ticker CreateTicker() => new NoAnimations();   // FadeTo/TranslateTo/... jump to their end value
        class NoAnimations : Ticker { public override bool SystemEnabled => false; protected override void EnableTimer() { } protected override void DisableTimer() { } }
        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();
        public string GetHash(string input) => throw new NotImplementedException(nameof(GetHash));
        public string GetMD5Hash(string input) => throw new NotImplementedException(nameof(GetMD5Hash));
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => size switch { NamedSize.Micro => 10, NamedSize.Small => 12, NamedSize.Medium => 16, NamedSize.Large => 20, _ => 14 };
        public Color GetNamedColor(string name) => throw new NotImplementedException(nameof(GetNamedColor));
        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => throw new NotImplementedException(nameof(GetStreamAsync));
        public IIsolatedStorageFile GetUserStoreForApplication() => new NoStore();   // UriImageSource's static ctor asks it once
        class NoStore : IIsolatedStorageFile
        {
            public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(true);
            public Task CreateDirectoryAsync(string path) => throw new NotImplementedException();
            public Task<bool> GetFileExistsAsync(string path) => throw new NotImplementedException();
            public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => throw new NotImplementedException();
            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => throw new NotImplementedException();
            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share) => throw new NotImplementedException();
        }
        public void OpenUriAction(Uri uri) => throw new NotImplementedException(nameof(OpenUriAction));
        public async void StartTimer(TimeSpan interval, Func<bool> callback) { do await Task.Delay(interval); while (OnMain(callback)); }
        public void QuitApplication() => throw new NotImplementedException(nameof(QuitApplication));
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => throw new NotImplementedException(nameof(GetNativeSize));
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }
}
