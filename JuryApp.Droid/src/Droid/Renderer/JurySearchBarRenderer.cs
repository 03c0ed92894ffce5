/*
 * Styles the native search view of a JurySearchBar. It swaps the magnifier icon and tints the
 * search plate with SearchBarLineColor. It also makes the clear button empty Text and, when
 * SearchOnCancelClick is set, run SearchCommand.
 */
using Android.Content;
using Android.Graphics;
using Android.Widget;
using JuryApp.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(JurySearchBar), typeof(JuryApp.Droid.Renderer.JurySearchBarRenderer))]

namespace JuryApp.Droid.Renderer
{
class JurySearchBarRenderer : SearchBarRenderer
    {
        public JurySearchBarRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.SearchBar> e)
        {
            base.OnElementChanged(e);
            if (Control != null)
            {
                // A plain SearchBar that is not a JurySearchBar keeps the platform look.
                var searchBar = e.NewElement as JurySearchBar;
                if (searchBar != null)
                {
                    var searchbarLineColor = searchBar.SearchBarLineColor;
                    var searchView = (SearchView)Control;
                    // The plate, magnifier and close button are platform views, so their ids are
                    // looked up by name at run time rather than taken from the app's Resource
                    // class.
                    var plateId = searchView.Context.Resources.GetIdentifier("android:id/search_plate", null, null);
                    var searchPlate = searchView.FindViewById(plateId);

                    var searchIcon = (ImageView)searchView.FindViewById(searchView.Resources.GetIdentifier("android:id/search_mag_icon", null, null));
                    searchIcon.SetImageResource(Resource.Drawable.icon_seach);

                    // The plate's own background is its underline (an alpha mask); SrcIn paints it in
                    // SearchBarLineColor, so Transparent hides it. Mutate keeps the tint to this bar.
                    searchPlate.Background.Mutate().SetColorFilter(searchbarLineColor.ToAndroid(), PorterDuff.Mode.SrcIn);

                    var closebtnId = searchView.Context.Resources.GetIdentifier("android:id/search_close_btn", null, null);
                    var btnX = searchView.FindViewById(closebtnId);
                    // Text is emptied before the command runs, so a command that reads the search
                    // text sees it empty. Execute is skipped when SearchCommand is null.
                    btnX.Click += delegate
                    {
                        searchBar.Text = string.Empty;
                        if (searchBar.SearchOnCancelClick)
                        {
                            searchBar.SearchCommand?.Execute(searchBar.SearchCommandParameter);
                        }
                    };
                }

            }


        }
    }
}
