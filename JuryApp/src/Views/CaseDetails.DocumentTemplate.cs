/*
 * Builds the item template for a case's document list: each item is a two-row grid with a document
 * icon in a rounded frame above the item's DocumentName. Tapping the frame runs
 * OpenDocumentCommand from the parent view's binding context, with the tapped item as the
 * parameter. Styles and colours come from FindStaticResource, which checks the page's resources
 * before the application's.
 */
using System;
using System.Collections.Generic;
using JuryApp.Core.Models;
using Plugin.FilePicker.Abstractions;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using JuryApp.Core.Helpers;
using JuryApp.Views.Base;

namespace JuryApp.Views
{
    public partial class CaseDetails : JuryBasePage
    {
        #region Implementation/Action
        private byte[] imageToSave;
        private string keyForImage;

        #endregion

        #region WidgetDefinition
        #endregion

        #region Templates
        private DataTemplate CreateDocumentTemplate()
        {
            // The factory runs once per displayed item, so every item gets its own grid, frame and
            // gesture recognizer.
            return new DataTemplate(() =>
            {
                var gridDocument = new Grid
                {
                    StyleId = "GridDocument",
                    Padding = new Thickness(0, 0, 20, 0),
                    WidthRequest = 100
                };
                // Row 0 has a fixed height of 100 for the icon, and row 1 takes the remaining
                // height for the name.
                gridDocument.RowDefinitions.Add(new RowDefinition { Height = new GridLength(100) });
                gridDocument.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

                var documentTap = new TapGestureRecognizer();
                // Because the binding source is CaseDetailParentView, the command is found on the
                // page's binding context rather than on the item's.
                documentTap.SetBinding(TapGestureRecognizer.CommandProperty,
                    new Binding("BindingContext.OpenDocumentCommand", source: CaseDetailParentView));
                // The path "." passes the whole bound item to the command, not one of its
                // properties.
                documentTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));

                var documentFrame = new Frame
                {
                    BorderColor = (Color)FindStaticResource("GreyBackgroundColor"),
                    CornerRadius = 15,
                    HasShadow = false,
                    HeightRequest = 55,
                    WidthRequest = 55,
                    Content = new Image
                    {
                        Aspect = Aspect.AspectFit,
                        HorizontalOptions = LayoutOptions.CenterAndExpand,
                        Source = "icn_doc",
                        VerticalOptions = LayoutOptions.CenterAndExpand
                    }
                };
                // Only the frame carries the tap, so tapping the label does not open the document.
                documentFrame.GestureRecognizers.Add(documentTap);
                Grid.SetRow(documentFrame, 0);
                gridDocument.Children.Add(documentFrame);

                // Names longer than three lines are cut with an ellipsis at the end.
                var documentLabel = new Label
                {
                    LineBreakMode = LineBreakMode.TailTruncation,
                    MaxLines = 3,
                    Style = (Style)FindStaticResource("KarlaRegularBlue11Label"),
                    WidthRequest = 110
                };
                documentLabel.SetBinding(Label.TextProperty, "DocumentName");
                Grid.SetRow(documentLabel, 1);
                gridDocument.Children.Add(documentLabel);

                return gridDocument;
            });
        }

        private object FindStaticResource(string key)
        {
            // When the page has no resources or lacks the key, the lookup falls back to the
            // application dictionary.
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            return Application.Current.Resources[key];
        }
        #endregion
    }
}
