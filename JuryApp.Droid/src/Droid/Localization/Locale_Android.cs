using JuryApp.Core.Interfaces;
using Android.App;
using System;
using System.Globalization;
using Xamarin.Forms;
using Java.Interop;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Java.Lang;
using Android.Util;

[assembly: Dependency(typeof(JuryApp.Droid.Localization.Locale_Android))]

namespace JuryApp.Droid.Localization
{
	public class Locale_Android : Core.Interfaces.ILocale
	{
		public void SetLocale()
		{
			Java.Util.Locale androidLocale = Java.Util.Locale.Default;
			// A Java locale such as "en_US" becomes the .NET culture name "en-US" through its language
			// tag, which also spells a script ("zh_CN_#Hans" gives "zh-Hans-CN") and gives legacy codes
			// their current form ("iw" gives "he"). A name .NET does not know keeps the current culture.
			var netLanguage = androidLocale.ToLanguageTag();
			CultureInfo ci;
			try
			{
				ci = new CultureInfo(netLanguage);
			}
			catch (CultureNotFoundException)
			{
				ci = CultureInfo.CurrentCulture;
			}
			System.Threading.Thread.CurrentThread.CurrentCulture = ci;
			System.Threading.Thread.CurrentThread.CurrentUICulture = ci;
		}
		/// <summary>
		/// This sets the thread cultures exactly as SetLocale does, then returns the culture.
		/// </summary>
		public CultureInfo GetCurrent()
		{
			Java.Util.Locale androidLocale = Java.Util.Locale.Default;
			var netLanguage = androidLocale.ToLanguageTag();
			CultureInfo ci;
			try
			{
				ci = new CultureInfo(netLanguage);
			}
			catch (CultureNotFoundException)
			{
				ci = CultureInfo.CurrentCulture;
			}
			System.Threading.Thread.CurrentThread.CurrentCulture = ci;
			System.Threading.Thread.CurrentThread.CurrentUICulture = ci;
			System.Console.WriteLine("thread:  " + System.Threading.Thread.CurrentThread.CurrentCulture);
			System.Console.WriteLine("threadui:" + System.Threading.Thread.CurrentThread.CurrentUICulture);
			return ci;
		}

		public void CloseAndroidApplication()
		{
			// Forms.Context is an Activity here. FinishAffinity closes it and every activity below
			// it in the same task.
			var context = (Activity)Forms.Context;

			context.FinishAffinity();
		}
	}
}
