using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Views.InputMethods;
using JuryApp.Core.Interfaces;

[assembly: Xamarin.Forms.Dependency(typeof(JuryApp.Droid.DataHelper.DroidKeyboardHelper))]

namespace JuryApp.Droid.DataHelper
{
    public class DroidKeyboardHelper : IKeyboardHelper
    {
        public void HideKeyboard()
        {
            var context = global::Android.App.Application.Context;

            // Hides the keyboard provided that the context is the actual UI activity
            var inputMethodManager = context.GetSystemService(Context.InputMethodService) as InputMethodManager;
            // Does nothing unless the context is an Activity.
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
