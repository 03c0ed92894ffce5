using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Views.InputMethods;
using JuryApp.Core.Interfaces;
using Plugin.CurrentActivity;

[assembly: Xamarin.Forms.Dependency(typeof(JuryApp.Droid.DataHelper.DroidKeyboardHelper))]

namespace JuryApp.Droid.DataHelper
{
    public class DroidKeyboardHelper : IKeyboardHelper
    {
        public void HideKeyboard()
        {
            // The activity on screen, which MainActivity registers; the application context is never one.
            var context = CrossCurrentActivity.Current.Activity;

            // Hides the keyboard provided that the context is the actual UI activity
            var inputMethodManager = context?.GetSystemService(Context.InputMethodService) as InputMethodManager;
            // Does nothing while no Activity is current.
            if (inputMethodManager != null && context is Activity)
            {
                var activity = context as Activity;
                // With no focused view the token is null.
                var token = activity.CurrentFocus?.WindowToken;
                inputMethodManager.HideSoftInputFromWindow(token, HideSoftInputFlags.None);

                activity.Window.DecorView.ClearFocus();
            }
        }
    }
}
