/*
 * Builds the item template for the document tiles shown in CollectionViewDocuments. Each tile is a
 * two-row grid: the top row holds a rounded frame with a document icon, with a delete icon laid
 * over its corner, and the bottom row holds the document name. Both tap handlers run commands on
 * the collection view's binding context and pass the tapped tile's own item as the parameter.
 */
using JuryApp.Controls;
using JuryApp.Core.Helpers;
using JuryApp.Core.Interfaces;
using JuryApp.Core.Models;
using JuryApp.Core.ResourceFiles;
using JuryApp.Views.Base;
using Plugin.FilePicker;
using Plugin.FilePicker.Abstractions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Plugin.Media;
using Xamarin.Essentials;
namespace JuryApp.Views
{
    public partial class AddCase : JuryBasePage, IPhoneContactSelectionListener
    , IDefendarSelectionListener
    , IJurorSelectionListener
    {
        /// <summary>
        /// Xamarin calls the returned lambda for each item it shows, so every tile gets its own
        /// controls and gesture recognizers.
        /// </summary>
        private DataTemplate CreateDocumentTemplate()
        {
            return new DataTemplate(() =>
            {
                var gridDocument = new Grid
                {
                    StyleId = "GridDocument",
                    Padding = new Thickness(0, 5, 20, 5),
                    HeightRequest = 175,
                    WidthRequest = 110
                };
                // The grid is 175 tall with 5 of padding above and below, leaving 165. The fixed
                // 110 row matches the frame's height, and the star row takes the remaining 55 for
                // the name.
                gridDocument.RowDefinitions.Add(new RowDefinition { Height = new GridLength(110) });
                gridDocument.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

                var documentParent = new Frame
                {
                    StyleId = "DocumentParent",
                    BackgroundColor = Color.White,
                    BorderColor = Color.FromRgb(215, 223, 230),
                    CornerRadius = 15f,
                    HasShadow = false,
                    HeightRequest = 110,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    WidthRequest = 55
                };
                Grid.SetRow(documentParent, 0);

                var openTap = new TapGestureRecognizer();
                // The recognizer's context is switched to the collection view's context, so
                // "OpenDocumentCommand" resolves there rather than on the document item. The
                // parameter binding instead reads the grid's context, which is the item itself.
                openTap.SetBinding(BindableObject.BindingContextProperty, new Binding("BindingContext", source: CollectionViewDocuments));
                openTap.SetBinding(TapGestureRecognizer.CommandProperty, "OpenDocumentCommand");
                openTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("BindingContext", source: gridDocument));
                documentParent.GestureRecognizers.Add(openTap);

                documentParent.Content = new Image
                {
                    Aspect = Aspect.AspectFit,
                    HorizontalOptions = LayoutOptions.Center,
                    Source = "icn_doc",
                    VerticalOptions = LayoutOptions.Center
                };
                gridDocument.Children.Add(documentParent);

                // The negative margins push the icon 6 units past the frame's bottom-right corner.
                // It shares row 0 with the frame and is added after it, so it draws on top.
                var deleteImage = new Image
                {
                    Margin = new Thickness(0, 0, -6, -6),
                    Aspect = Aspect.AspectFit,
                    HorizontalOptions = LayoutOptions.End,
                    Source = "icn_delete",
                    VerticalOptions = LayoutOptions.End
                };
                Grid.SetRow(deleteImage, 0);

                var deleteTap = new TapGestureRecognizer();
                deleteTap.SetBinding(BindableObject.BindingContextProperty, new Binding("BindingContext", source: CollectionViewDocuments));
                deleteTap.SetBinding(TapGestureRecognizer.CommandProperty, "DeleteDocumentCommand");
                deleteTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("BindingContext", source: gridDocument));
                deleteImage.GestureRecognizers.Add(deleteTap);
                gridDocument.Children.Add(deleteImage);

                // Page resources are checked first, then application resources. If neither has the
                // key, labelStyle stays null and the label keeps its default look.
                object labelStyle;
                if (!Resources.TryGetValue("KarlaRegularBlue11Label", out labelStyle))
                    Application.Current.Resources.TryGetValue("KarlaRegularBlue11Label", out labelStyle);

                var documentName = new Label
                {
                    LineBreakMode = LineBreakMode.TailTruncation,
                    MaxLines = 3,
                    Style = (Style)labelStyle,
                    WidthRequest = 110
                };
                Grid.SetRow(documentName, 1);
                // This binding resolves against the document item that the grid inherits as its
                // context.
                documentName.SetBinding(Label.TextProperty, "DocumentName");
                gridDocument.Children.Add(documentName);

                return gridDocument;
            });
        }
    }
}
