/*
 * Builds, in code, the card shown for one retribution entry: an outer padded frame holding a
 * rounded card whose horizontal row has a column with name and date labels and, beside it, the
 * retribution label. Label styles come from FindResource, which searches parentValues in array
 * order and then application resources. parentValues should be set before LoadDataTemplate runs,
 * or only application resources are searched.
 */
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using JuryApp.Controls;

namespace JuryApp.Views
{
    /// <summary>
    /// Page to show a juror's case
    /// </summary>
    public partial class CaseDetails : JuryApp.Views.Base.JuryBasePage
    {
        sealed partial class RetributionItemTemplate
        {
            /// <summary>
            /// Searched front to back, so the first element holding a key shadows later ones; when
            /// null, lookups go straight to application resources.
            /// </summary>
            internal object[] parentValues;

            /// <summary>
            /// Each call builds a new, separate tree. The bindings carry no source, so they resolve
            /// against the BindingContext inherited from the returned root.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var outerFrame = new Frame
                {
                    Padding = new Thickness(0, 10, 8, 0),
                    HasShadow = false,
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Fill
                };
                // A fresh name scope on the root keeps names inside each card from clashing with
                // other cards or the page.
                NameScope.SetNameScope(outerFrame, new NameScope());

                var cardFrame = new Frame
                {
                    Padding = new Thickness(8, 15, 8, 15),
                    BackgroundColor = Color.FromRgba(243, 245, 248, 255),
                    BorderColor = Color.FromRgba(215, 223, 230, 255),
                    CornerRadius = 18f,
                    HasShadow = false,
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.StartAndExpand
                };

                // The text column is added first, so the retribution label sits to its right.
                var rowLayout = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal
                };

                var textLayout = new StackLayout
                {
                    Orientation = StackOrientation.Vertical
                };

                var nameLabel = new JuryLabel();
                // A missing style key throws KeyNotFoundException here, which aborts building the
                // whole card.
                nameLabel.Style = (Style)FindResource("SmallLabelPoppinsSemiBoldStyle");
                // The path must match the bound property name exactly as spelled; a mismatch
                // leaves the label empty without raising an error.
                nameLabel.SetBinding(Label.TextProperty, new Binding("JurorVisibileName"));
                textLayout.Children.Add(nameLabel);

                var dateLabel = new JuryLabel();
                dateLabel.Style = (Style)FindResource("SmallLabelPoppinsSemiBoldStyle");
                dateLabel.SetBinding(Label.TextProperty, new Binding("RetributionDateDisplay"));
                textLayout.Children.Add(dateLabel);

                rowLayout.Children.Add(textLayout);

                var retributionLabel = new JuryLabel();
                retributionLabel.HorizontalOptions = LayoutOptions.Start;
                retributionLabel.Style = (Style)FindResource("BlueLabelSubTitleStyle");
                retributionLabel.SetBinding(Label.TextProperty, new Binding("Retribution"));
                // Centered vertically against the two-line text column beside it.
                retributionLabel.VerticalOptions = LayoutOptions.Center;
                rowLayout.Children.Add(retributionLabel);

                cardFrame.Content = rowLayout;
                // The outer frame's padding adds the gap around each card.
                outerFrame.Content = cardFrame;
                return outerFrame;
            }

            /// <summary>
            /// Resolves a style key the way StaticResource does: the nearest element in
            /// parentValues holding the key wins, then application resources. A missing
            /// key throws rather than returning null, so the cast to Style at each call site never
            /// gets a null.
            /// </summary>
            object FindResource(string key)
            {
                if (parentValues != null)
                {
                    foreach (var parent in parentValues)
                    {
                        // Each parent that is a visual element is searched through its own
                        // resources before the application's.
                        if (parent is VisualElement provider
                            && provider.Resources.TryGetValue(key, out var value))
                            return value;
                    }
                }
                // When no application exists, any key not found in parentValues falls through to
                // the throw.
                if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out var appValue))
                    return appValue;
                throw new KeyNotFoundException($"StaticResource not found for key {key}");
            }
        }
    }
}
