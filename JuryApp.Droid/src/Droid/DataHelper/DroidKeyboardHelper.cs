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

            var inputMethodManager = context?.GetSystemService(Context.InputMethodService) as InputMethodManager;
            // Does nothing while no Activity is current.
            if (inputMethodManager != null)
            {
                // With no focused view the token is null.
                var token = context.CurrentFocus?.WindowToken;
                inputMethodManager.HideSoftInputFromWindow(token, HideSoftInputFlags.None);

                context.Window.DecorView.ClearFocus();
            }
        }
    }
}
