/*
 * Registered for every ViewCell. The renderer builds each cell as usual, then makes the list
 * holding it use a transparent selector and cache colour hint, so no row shows a highlight.
 */
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;
using JuryApp.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Color = Android.Graphics.Color;

[assembly: ExportCell(typeof(ViewCell), typeof(JuryApp.Droid.Renderer.ViewCellTransparent))]

namespace JuryApp.Droid.Renderer
{
	public class ViewCellTransparent : ViewCellRenderer
	{
		protected override Android.Views.View GetCellCore(Xamarin.Forms.Cell item, Android.Views.View convertView, ViewGroup parent, Context context)
		{
			var cell = base.GetCellCore(item, convertView, parent, context);
			var listView = parent as Android.Widget.ListView;
			// Cells placed in a parent other than a native ListView are returned unchanged.
			if (listView != null)
			{
				listView.SetSelector(Android.Resource.Color.Transparent);
				listView.CacheColorHint = Color.Transparent;
			}
			return cell;
		}
	}
}
