// Stands in for the Android head (JuryApp.Droid): the console start that does MainActivity's part,
// then prints the page the app shows (alerts are printed as they are answered).
using System;

namespace JuryApp.Host
{
    public static class Program
    {
        public static int Main()
        {
            AppHost.Start();
            var page = AppHost.CurrentPage();
            if (page == null)
            {
                Console.WriteLine("No page shown (App did not set MainPage).");
                return 1;
            }
            Console.Write(AppHost.Describe(page));
            return 0;
        }
    }
}
