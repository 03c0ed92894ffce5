/*
 * Builds the item templates for juror chips on the case details page. Each template calls
 * CreateJurorChip, which lays out a group icon, a name label bound to JurorVisibileName, and two
 * status icons whose visibility is bound to JurorAccepted and JurorDeclained. The two templates
 * differ only in the name label's vertical alignment, the status icons' margin and the declined
 * icon source. Label styles are looked up by key in the page resources, then in the application
 * resources.
 */
using JuryApp.Controls;
using JuryApp.Views.Base;
using Xamarin.Forms;

namespace JuryApp.Views
{
    public partial class CaseDetails : JuryBasePage
    {
        private DataTemplate CreateJurorChipTemplate()
        {
            // The lambda runs each time an item is inflated, so every item gets its own view tree
            // instead of sharing one instance.
            return new DataTemplate(() => CreateJurorChip(LayoutOptions.CenterAndExpand, new Thickness(0d, 0d, 0d, 0d), "icn_declained"));
        }

        private DataTemplate CreateSpacedJurorChipTemplate()
        {
            return new DataTemplate(() => CreateJurorChip(LayoutOptions.Center, new Thickness(4d, 0d, 0d, 0d), "icn_declain"));
        }

        private View CreateJurorChip(LayoutOptions nameVerticalOptions, Thickness statusMargin, string declinedIcon)
        {
            var groupImage = new Image
            {
                Margin = new Thickness(4d, 0d, 0d, 0d),
                Aspect = Aspect.AspectFit,
                HorizontalOptions = LayoutOptions.Start,
                Source = "icn_group",
                VerticalOptions = LayoutOptions.CenterAndExpand
            };

            var nameLabel = new JuryLabel
            {
                HorizontalOptions = LayoutOptions.Start,
                Style = FindStyle("SmallLabelPoppinsSemiBoldStyle"),
                VerticalOptions = nameVerticalOptions
            };
            // The binding path resolves against the BindingContext of each templated item and is
            // used exactly as spelled.
            nameLabel.SetBinding(Label.TextProperty, "JurorVisibileName");

            var acceptedImage = CreateStatusImage(statusMargin, "JurorAccepted", "icn_accepted");
            var declinedImage = CreateStatusImage(statusMargin, "JurorDeclained", declinedIcon);

            var stackLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal
            };
            stackLayout.Children.Add(groupImage);
            stackLayout.Children.Add(nameLabel);
            stackLayout.Children.Add(acceptedImage);
            stackLayout.Children.Add(declinedImage);

            var chip = new Frame
            {
                Padding = new Thickness(8d, 5d, 8d, 5d),
                BackgroundColor = new Color(0.95294117927551270d, 0.9607843160629272d, 0.97254902124404910d),
                BorderColor = new Color(0.843137264251709d, 0.8745098114013672d, 0.9019607901573181d),
                CornerRadius = 18f,
                HasShadow = false,
                HeightRequest = 30d,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.Center,
                Content = stackLayout
            };

            // The outer Frame has zero padding and no shadow, so it only adds the top and right
            // margin of 10 that spaces the chips apart.
            return new Frame
            {
                Margin = new Thickness(0d, 10d, 10d, 0d),
                Padding = new Thickness(0d),
                HasShadow = false,
                Content = chip
            };
        }

        private static Image CreateStatusImage(Thickness margin, string visibilityPath, string icon)
        {
            var image = new Image
            {
                Margin = margin,
                Aspect = Aspect.AspectFit,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Source = icon,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            Grid.SetRow(image, 0);
            Grid.SetColumn(image, 1);
            // Each icon shows only while its own bound value is true, so the accepted and declined
            // icons are toggled independently.
            image.SetBinding(VisualElement.IsVisibleProperty, visibilityPath);
            return image;
        }

        private Style FindStyle(string key)
        {
            // Page resources take precedence over application resources with the same key. A key
            // found here with a non-Style value returns null rather than falling through to the
            // application lookup.
            if (Resources != null && Resources.TryGetValue(key, out var pageValue))
            {
                return pageValue as Style;
            }

            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out var appValue))
            {
                return appValue as Style;
            }

            return null;
        }
    }
}
