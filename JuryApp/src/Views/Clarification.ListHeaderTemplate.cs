/*
 * Builds in code the header view for the clarification list: a rounded card holding a growing
 * query editor with an underline, and Send and Clear buttons beneath it. The editor text, both
 * commands and the visibility are bound by property name with no explicit source, so they resolve
 * against the binding context the header inherits. Styles and colours are dynamic resources, so
 * they follow resource changes at run time. Each call to LoadDataTemplate returns a new tree.
 */
using JuryApp.Behaviour;
using JuryApp.Controls;
using JuryApp.Core.Models;
using JuryApp.Core.ResourceFiles;
using JuryApp.Core.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.PancakeView;
using Xamarin.Forms.Xaml;

namespace JuryApp.Views
{
    public partial class Clarification : Base.JuryBasePage
    {
        private sealed class ClarificationListHeaderTemplate
        {
            internal Clarification root;
            internal object[] parentValues;

            /// <summary>
            /// The editor and its line go in one stack, that stack and the button row in
            /// queryStack, queryStack in the card's grid, and the card in the returned grid. The
            /// order of the Children.Add calls sets the top-to-bottom and left-to-right order.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var editor = new JuryAppEditor
                {
                    StyleId = "JurorQueryEditor",
                    AutoSize = EditorAutoSizeOption.TextChanges,
                    HeightRequest = 100d,
                    Keyboard = Keyboard.Text
                };
                // The placeholder text is read once from the localised resources, unlike the
                // colour and style, which are dynamic.
                editor.SetValue(JuryAppEditor.PlaceholderProperty, AppResources.AskYourQuery);
                editor.SetDynamicResource(JuryAppEditor.PlaceholderColorProperty, "PlaceHolderTextColor");
                editor.SetDynamicResource(VisualElement.StyleProperty, "RegularEditorStyle");
                editor.SetBinding(Editor.TextProperty, "JurorEntry");
                // Attaches a 500-character limit. The editor starts at a requested height of 100
                // and resizes as its text changes.
                editor.Behaviors.Add(new EditorMaxLengthValidator { MaxLength = 500 });

                // Aligned to the bottom and styled as a thin line, this acts as the editor's
                // underline.
                var line = new BoxView
                {
                    VerticalOptions = LayoutOptions.End
                };
                line.SetDynamicResource(VisualElement.StyleProperty, "ThinLineStyle");

                var editorStack = new StackLayout
                {
                    Orientation = StackOrientation.Vertical
                };
                editorStack.Children.Add(editor);
                editorStack.Children.Add(line);

                var sendButton = new Button
                {
                    Text = AppResources.Send
                };
                // Buttons track their command's CanExecute for their enabled state.
                sendButton.SetBinding(Button.CommandProperty, "JurorQuerySendCommand");
                sendButton.SetDynamicResource(VisualElement.StyleProperty, "OrangeSmallButtonStyle");

                var clearButton = new Button
                {
                    Text = AppResources.Clear
                };
                clearButton.SetBinding(Button.CommandProperty, "JurorQueryClearCommand");
                clearButton.SetDynamicResource(VisualElement.StyleProperty, "WhiteButtonStyle");

                // The 5-unit top margin separates the buttons from the underline.
                var buttonStack = new StackLayout
                {
                    Margin = new Thickness(0d, 5d, 0d, 0d),
                    Orientation = StackOrientation.Horizontal
                };
                buttonStack.Children.Add(sendButton);
                buttonStack.Children.Add(clearButton);

                var queryStack = new StackLayout
                {
                    IsVisible = true,
                    Orientation = StackOrientation.Vertical
                };
                // Row 1 of cardGrid; rows 0 and 2 get no children here.
                Grid.SetRow(queryStack, 1);
                queryStack.Children.Add(editorStack);
                queryStack.Children.Add(buttonStack);

                var cardGrid = new Grid();
                cardGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                cardGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                cardGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                cardGrid.Children.Add(queryStack);

                var card = new PancakeView
                {
                    Margin = new Thickness(0d, 0d, 0d, 12d),
                    Padding = new Thickness(12d),
                    CornerRadius = new CornerRadius(34d, 6d, 6d, 6d),
                    HasShadow = false,
                    IsClippedToBounds = true,
                    Content = cardGrid
                };
                card.SetDynamicResource(VisualElement.BackgroundColorProperty, "WhiteColor");
                // The card and the outer grid share this binding, so the whole header hides
                // together.
                card.SetBinding(VisualElement.IsVisibleProperty, "ShowJurorClarificationEntry");

                var root = new Grid();
                // The outer grid goes in row 1 of whatever grid hosts it.
                Grid.SetRow(root, 1);
                root.SetBinding(VisualElement.IsVisibleProperty, "ShowJurorClarificationEntry");
                root.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                root.Children.Add(card);

                return root;
            }
        }
    }
}
