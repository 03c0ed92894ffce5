// Stands in for the Android head (JuryApp.Droid): MainActivity's start (platform services registered, then
// LoadApplication(new App())), and a reader of the page the app shows, used by Program and by the tests.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using JuryApp.Core.Interfaces;
using JuryApp.Droid.DataHelper;
using JuryApp.Droid.DataHelpers;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace JuryApp.Host
{
    public static class AppHost
    {
        public static HeadlessPlatform Platform { get; private set; }

        // Every alert, action sheet and prompt answered (and the app closing), in order; printed as they happen.
        public static readonly List<string> Alerts = new List<string>();

        // The data folder holds the settings file, Documents (SQLite_Droid's database) and Library (FileManager's logs):
        // dataDir, else JURYAPP_DATA_DIR, else JuryApp under the user's application-data folder. Fixed by the first Start.
        public static App Start(string dataDir = null)
        {
            if (Platform == null)
            {
                dataDir = dataDir ?? Environment.GetEnvironmentVariable("JURYAPP_DATA_DIR");
                if (!string.IsNullOrEmpty(dataDir) && string.IsNullOrEmpty(Environment.GetEnvironmentVariable("JURYAPP_SETTINGS_FILE")))
                    Environment.SetEnvironmentVariable("JURYAPP_SETTINGS_FILE", Path.Combine(dataDir, "settings.json"));
                dataDir = Path.GetFullPath(string.IsNullOrEmpty(dataDir) ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "JuryApp") : dataDir);
                Directory.CreateDirectory(Path.Combine(dataDir, "Documents"));
                Directory.CreateDirectory(Path.Combine(dataDir, "Library"));
                Environment.SetEnvironmentVariable("XDG_DOCUMENTS_DIR", Path.Combine(dataDir, "Documents"));   // SpecialFolder.MyDocuments here

                Platform = HeadlessPlatform.Init();
                DependencyService.Register<ISQLite, SQLite_Droid>();
                DependencyService.Register<IFileManager, FileManager>();
                DependencyService.Register<ILocale, DesktopLocale>();
                DependencyService.Register<IDeviceHelper, DesktopDeviceHelper>();
                DependencyService.Register<INotificationHelper, DesktopNotificationHelper>();
                DependencyService.Register<IFirebaseAnalytics, DesktopFirebaseAnalytics>();
            }
            var app = new App();
            HeadlessPlatform.Attach(app);
            app.SendStart();                    // LoadApplication and the activity's OnStart
            app.MainPage?.SendAppearing();      // the renderer, once the page is on screen
            return app;
        }

        // The page on screen: the top popup, else the top modal or MainPage, through FlyoutPage.Detail and NavigationPage.CurrentPage.
        public static Page CurrentPage()
        {
            Page page = PopupNavigation.Instance.PopupStack.LastOrDefault() ?? Shown();
            while (true)
            {
                if (page is FlyoutPage flyout) page = flyout.Detail;
                else if (page is IPageContainer<Page> container && container.CurrentPage != null) page = container.CurrentPage;
                else return page;
            }
        }

        internal static Page Shown() => Application.Current?.MainPage?.Navigation.ModalStack.LastOrDefault() ?? Application.Current?.MainPage;

        // The page's type and title, then the text of its visible labels, entries, editors and buttons, one a line.
        public static string Describe(Page page)
        {
            var text = new StringBuilder($"{page.GetType().FullName} \"{page.Title}\"\n");
            foreach (var e in Elements(page))
            {
                if (e is Label label && !string.IsNullOrEmpty(label.Text ?? label.FormattedText?.ToString())) text.Append($"  Label: {label.Text ?? label.FormattedText.ToString()}\n");
                else if (e is Entry entry) text.Append($"  Entry: \"{entry.Text}\"{(string.IsNullOrEmpty(entry.Placeholder) ? "" : $" ({entry.Placeholder})")}\n");
                else if (e is Editor editor) text.Append($"  Editor: \"{editor.Text}\"{(string.IsNullOrEmpty(editor.Placeholder) ? "" : $" ({editor.Placeholder})")}\n");
                else if (e is Button button) text.Append($"  Button: {button.Text}\n");
            }
            return text.ToString();
        }

        // The visible elements under root, depth first.
        public static IEnumerable<Element> Elements(Element root)
        {
            foreach (var child in ((IElementController)root).LogicalChildren)
            {
                if (child is VisualElement visual && !visual.IsVisible) continue;
                yield return child;
                foreach (var e in Elements(child)) yield return e;
            }
        }

        // A user's tap: a Button's click, else the tap gesture of the element or of the nearest view around it.
        public static void Tap(Element element)
        {
            if (element is Button button) { ((IButtonController)button).SendClicked(); return; }
            for (var e = element; e is View view; e = e.Parent)
            {
                var taps = view.GestureRecognizers.OfType<TapGestureRecognizer>().ToList();   // the phone fires them all
                if (taps.Count > 0) { foreach (var tap in taps) tap.SendTapped(view); return; }
            }
            throw new InvalidOperationException("Nothing to tap at " + element);
        }

        internal static void Record(string line)
        {
            lock (Alerts) Alerts.Add(line);
            Console.WriteLine(line);
        }
    }
}
