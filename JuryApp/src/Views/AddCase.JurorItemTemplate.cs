/*
 * Builds the item template for the juror list on the AddCase page, done in code rather than XAML.
 * Each juror appears as a rounded chip with an icon, the juror's name, accepted and declined
 * markers, and a delete icon. Item properties drive the name and each icon's visibility. A tap on
 * the chip runs the delete command taken from the collection view's own binding context.
 */
using FFImageLoading.Forms;
using JuryApp.Controls;
using JuryApp.Core.Helpers;
using JuryApp.Core.Interfaces;
using JuryApp.Core.Models;
using JuryApp.Views.Base;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace JuryApp.Views
{
    public partial class AddCase : JuryBasePage, IPhoneContactSelectionListener, IDefendarSelectionListener, IJurorSelectionListener
    {
        private DataTemplate CreateJurorItemTemplate()
        {
            // The factory lambda runs once for each item the list creates, so every chip gets its
            // own views, gesture recognizer and bindings.
            return new DataTemplate(() =>
            {
                var jurorParent = new Frame
                {
                    Padding = new Thickness(8, 5, 8, 5),
                    BackgroundColor = Color.FromHex("#F3F5F8"),
                    BorderColor = Color.FromHex("#D7DFE6"),
                    CornerRadius = 18,
                    HasShadow = false,
                    HeightRequest = 30,
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    VerticalOptions = LayoutOptions.Center
                };

                var deleteTap = new TapGestureRecognizer();
                // Taking the BindingContext from JurorCollectionView means the
                // "DeleteJurorCommand" path on the next line is resolved on the collection view's
                // context instead of on the juror item.
                deleteTap.SetBinding(BindableObject.BindingContextProperty, new Binding("BindingContext", source: JurorCollectionView));
                deleteTap.SetBinding(TapGestureRecognizer.CommandProperty, "DeleteJurorCommand");
                // The chip frame inherits the juror item as its BindingContext, so the command
                // receives the tapped juror as its parameter.
                deleteTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("BindingContext", source: jurorParent));
                // The recognizer sits on the whole chip, not on deleteImage, so a tap anywhere on
                // the chip, name included, raises the command.
                jurorParent.GestureRecognizers.Add(deleteTap);

                var content = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal
                };

                content.Children.Add(new Image
                {
                    Margin = new Thickness(4, 0, 0, 0),
                    Aspect = Aspect.AspectFit,
                    HorizontalOptions = LayoutOptions.Start,
                    Source = "icn_group",
                    VerticalOptions = LayoutOptions.CenterAndExpand
                });

                var nameLabel = new JuryLabel
                {
                    Margin = new Thickness(4, 1, 0, 1),
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    Style = (Style)Application.Current.Resources["DarkBlueLabelSubTitleStyle"],
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };
                nameLabel.SetBinding(Label.TextProperty, "JurorVisibileName");
                content.Children.Add(nameLabel);

                var acceptedImage = new Image
                {
                    Margin = new Thickness(4, 0, 0, 0),
                    Aspect = Aspect.AspectFit,
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    Source = "icn_accepted",
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };
                // Visibility follows the item's boolean "JurorAccepted", and the declined icon
                // below binds separately. Both markers can show, or neither, depending on the
                // item's values.
                acceptedImage.SetBinding(VisualElement.IsVisibleProperty, "JurorAccepted");
                content.Children.Add(acceptedImage);

                var declinedImage = new Image
                {
                    Margin = new Thickness(4, 0, 0, 0),
                    Aspect = Aspect.AspectFit,
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    Source = "icn_declained",
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };
                declinedImage.SetBinding(VisualElement.IsVisibleProperty, "JurorDeclained");
                content.Children.Add(declinedImage);

                var deleteImage = new Image
                {
                    Margin = new Thickness(4, 0, 0, 0),
                    Aspect = Aspect.AspectFit,
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    Source = "icn_delete",
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };
                // "CanDeleteJuror" only hides the delete icon; the tap recognizer on the chip
                // stays attached either way.
                deleteImage.SetBinding(VisualElement.IsVisibleProperty, "CanDeleteJuror");
                content.Children.Add(deleteImage);

                jurorParent.Content = content;

                // The outer frame has zero padding and no shadow and adds only spacing, 10 above
                // and 10 to the right, while the inner frame carries the chip's colours, border
                // and corner radius.
                return new Frame
                {
                    Margin = new Thickness(0, 10, 10, 0),
                    Padding = new Thickness(0),
                    HasShadow = false,
                    Content = jurorParent
                };
            });
        }
    }
}
