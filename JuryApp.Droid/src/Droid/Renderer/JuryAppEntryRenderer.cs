/*
 * Renders JuryAppEntry with a transparent background, a placeholder colour and custom padding, and
 * maps its ReturnKeyType to an Android IME action. EnumExtensions finds the matching ImeAction by
 * Description attribute or field name. The renderer applies that action when the element attaches
 * and again when ReturnKeyType changes. Pressing the action key either unfocuses the entry or
 * calls OnNext, then raises Completed.
 */
using Android.Content;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using JuryApp.Controls;
using Android.Views.InputMethods;
using ComponentModel = System.ComponentModel;
using System.ComponentModel;
using System.Reflection;
using ImeAction = global::Android.Views.InputMethods.ImeAction;

[assembly: ExportRenderer(typeof(JuryAppEntry), typeof(JuryApp.Droid.Renderer.JuryAppEntryRenderer))]

namespace JuryApp.Droid.Renderer
{
	public class JuryAppEntryRenderer : EntryRenderer
	{
		public static bool IsTablet
		{
			get { return Device.Idiom == TargetIdiom.Tablet; }
		}
		public JuryAppEntryRenderer(Context context) : base(context)
		{
		}
		protected override void OnElementChanged (ElementChangedEventArgs<Entry> e)
		{
			base.OnElementChanged(e);
			if (Control != null && Element != null)
			{
				// Remove Android Padding and Border
				Control.SetBackgroundColor(global::Android.Graphics.Color.Transparent);
				// Replaced a few lines below by the placeholder colour.
				Control.SetHintTextColor(global::Android.Graphics.Color.LightGray);
				Control.SetTextColor(Element.TextColor.ToAndroid());
				// Clears left padding and sets bottom padding to 12 pixels, keeping top and right
				// as they were.
				Control.SetPadding(0, Control.PaddingTop, Control.PaddingRight, 12);
				JuryAppEntry entryExt = e.NewElement as JuryAppEntry;
				Control.SetHintTextColor((!entryExt.PlaceholderColor.Equals(Color.Default) ? entryExt.PlaceholderColor : Element.TextColor).ToAndroid());
				// Null when no ImeAction matches, which leaves the control's current ImeOptions.
				var action = entryExt.ReturnKeyType.GetValueFromDescription();
				if (action != null)
				{
					Control.ImeOptions = (ImeAction)action;
				}
				// The label is the ReturnKeyType name, such as Next.
				Control.SetImeActionLabel(entryExt.ReturnKeyType.ToString(), Control.ImeOptions);
				// Next calls OnNext; every other type unfocuses the entry. Completed is raised in
				// both cases.
				Control.EditorAction += (object sender, global::Android.Widget.TextView.EditorActionEventArgs args) =>
				{
					if (entryExt.ReturnKeyType != ReturnKeyTypes.Next)
					{
						Element.Unfocus();
					}
					else
					{
						entryExt.OnNext();
					}
					entryExt.InvokeCompleted();
				};
			}
		}
		protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			base.OnElementPropertyChanged(sender, e);
			// Reacts only to ReturnKeyType. Here the label is the ImeAction name, not the
			// ReturnKeyType name used at creation.
			if (e.PropertyName == nameof(JuryAppEntry.ReturnKeyType))
			{
				JuryAppEntry entryExt = sender as JuryAppEntry;
				var action = entryExt.ReturnKeyType.GetValueFromDescription();
				if (action != null)
				{
					Control.ImeOptions = (ImeAction)action;
					Control.SetImeActionLabel($"{action}", Control.ImeOptions);
				}
			}
		}
	}
	public static class EnumExtensions
	{
		public static ImeAction? GetValueFromDescription(this ReturnKeyTypes value)
		{
			var type = typeof(ImeAction);
			// ImeAction is an enum, so this check never throws.
			if (!type.IsEnum)
				throw new InvalidOperationException();
			foreach (var field in type.GetFields())
			{
				var attribute = Attribute.GetCustomAttribute(field, typeof(DescriptionAttribute)) as DescriptionAttribute;
				if (attribute != null)
				{
					// Fields with a Description match on it, others match on their name;
					// ReturnKeyTypes.Next finds ImeAction.Next by name.
					if (attribute.Description == value.ToString())
					{
						return (ImeAction)field.GetValue(null);
					}
				}
				else if (field.Name == value.ToString())
				{
					return (ImeAction)field.GetValue(null);
				}
			}
			// No matching field gives null.
			return null;
		}
	}
}
