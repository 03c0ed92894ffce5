/*
 * Builds in code the list cell that shows one clarification: a white card holding the juror's
 * question, then a plaintiff block and a defendant block. Each party block shows either an editor
 * with Send and Clear buttons or a read-only answer label, chosen by bound visibility flags.
 * CreateClarificationCell puts together the parts made by the small factory methods below, which
 * all read styles and colors through FindResource. Text and visibility bind to the cell's binding
 * context, while button commands bind to an element found by name on the page and receive the
 * cell's context as parameter.
 */
using JuryApp.Behaviour;
using JuryApp.Controls;
using JuryApp.Core.ResourceFiles;
using JuryApp.Views.Base;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.PancakeView;
using Xamarin.Forms.Xaml;

namespace JuryApp.Views
{
    public partial class Clarification : JuryBasePage
    {
        private ViewCell CreateClarificationCell()
        {
            // Looked up once and shared as the binding source of all four buttons, so their
            // "BindingContext." command paths resolve against this element's context rather than
            // the cell's.
            var parentView = this.FindByName<object>("ClarificationParentView");

            var jurorClarificationLabel = new Label
            {
                Margin = new Thickness(0, 3, 0, 0),
                IsVisible = true,
                Style = (Style)FindResource("BlueLabelDetailStyle")
            };
            // Every control in the cell without an explicit source inherits the cell's binding
            // context, so this path and the others below are read from that object.
            jurorClarificationLabel.SetBinding(Label.TextProperty, "JurorClarification");
            // Row 1 sits under the header, which CreatePartyHeader always puts in row 0.
            Grid.SetRow(jurorClarificationLabel, 1);

            var jurorQueryLayout = new Grid
            {
                IsVisible = true,
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto }
                },
                Children =
                {
                    CreatePartyHeader("JurorName", CreateRoleBadge(AppResources.Juror, "YellowBorderColor", "YellowTextColor")),
                    jurorClarificationLabel
                }
            };

            // The editors are kept in variables rather than built inline so they can be registered
            // by name in the cell's name scope at the end.
            var plaintiffEditor = CreateResponseEditor("PlaintiffEntry");
            // The editor's own placeholder color is not the one its style sets, so it is set here,
            // as it is for the defendant editor below.
            plaintiffEditor.PlaceholderColor = (Color)FindResource("PlaceHolderTextColor");

            var plaintiffResponseLayout = new Grid
            {
                Margin = new Thickness(0, 5, 0, 0),
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto }
                },
                Children =
                {
                    CreatePartyHeader("PlaintiffName", CreateRoleBadge(AppResources.Plaintiff, "GreenBorderColor", "GreenTextColor")),
                    CreateResponseEntry(plaintiffEditor, LayoutOptions.Fill, "PlaintiffEntryVisibility",
                        "BindingContext.PlaintiffResponseSendCommand", "BindingContext.PlaintiffResponseClearCommand", parentView),
                    CreateResponseLabel("PlaintiffClarification", "PlaintiffResponseVisibility")
                }
            };
            // In each party grid the entry layout and the answer label both occupy row 1, so their
            // own visibility bindings decide which one shows; this binding hides the whole block,
            // header included.
            plaintiffResponseLayout.SetBinding(VisualElement.IsVisibleProperty, "PlaintiffLayoutVisible");

            var defendantBadge = CreateRoleBadge(AppResources.Defendant, "RedBorderColor", "RedTextColor");
            Grid.SetRow(defendantBadge, 0);
            var defendantHeader = CreatePartyHeader("DefendantName", defendantBadge);
            // Unlike the plaintiff header, this one is StartAndExpand, keeping the defendant name
            // and badge at the top of row 0.
            defendantHeader.VerticalOptions = LayoutOptions.StartAndExpand;

            var defendantEditor = CreateResponseEditor("DefendantEntry");
            defendantEditor.PlaceholderColor = (Color)FindResource("PlaceHolderTextColor");

            var defendantResponseLayout = new Grid
            {
                Margin = new Thickness(0, 5, 0, 5),
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto }
                },
                Children =
                {
                    defendantHeader,
                    CreateResponseEntry(defendantEditor, LayoutOptions.StartAndExpand, "DefendantEntryVisibility",
                        "BindingContext.DefendantResponseSendCommand", "BindingContext.DefendantResponseClearCommand", parentView),
                    CreateResponseLabel("DefendantClarification", "DefendantResponseVisibility")
                }
            };
            defendantResponseLayout.SetBinding(VisualElement.IsVisibleProperty, "DefendantLayoutVisible");

            // CornerRadius gives the top-left corner 34 and the others 6, and the bottom margin of
            // 12 spaces consecutive cards.
            var card = new PancakeView
            {
                Margin = new Thickness(0, 0, 0, 12),
                Padding = new Thickness(12),
                BackgroundColor = (Color)FindResource("WhiteColor"),
                CornerRadius = new CornerRadius(34, 6, 6, 6),
                HasShadow = false,
                IsClippedToBounds = true,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Content = new StackLayout
                {
                    Orientation = StackOrientation.Vertical,
                    VerticalOptions = LayoutOptions.StartAndExpand,
                    Children =
                    {
                        jurorQueryLayout,
                        plaintiffResponseLayout,
                        defendantResponseLayout
                    }
                }
            };

            // The card is the cell's only view; the three blocks stack top to bottom inside it.
            var cell = new ViewCell { View = card };

            // A new scope is made for each cell, so the same names can be registered in every cell
            // without clashing with each other or with the page's own names.
            INameScope nameScope = new NameScope();
            NameScope.SetNameScope(cell, nameScope);
            RegisterCellName(nameScope, "JurorQueryLayout", jurorQueryLayout);
            RegisterCellName(nameScope, "PlaintiffResponseLayout", plaintiffResponseLayout);
            RegisterCellName(nameScope, "PlaintiffEditor", plaintiffEditor);
            RegisterCellName(nameScope, "DefendantResponseLayout", defendantResponseLayout);
            RegisterCellName(nameScope, "DefendantEditor", defendantEditor);

            return cell;
        }

        /// <summary>
        /// Registers the element under the name and also copies the name to StyleId when none is
        /// set, so an existing StyleId is kept unchanged.
        /// </summary>
        private static void RegisterCellName(INameScope nameScope, string name, Element element)
        {
            nameScope.RegisterName(name, element);
            if (element.StyleId == null)
            {
                element.StyleId = name;
            }
        }

        /// <summary>
        /// Builds the horizontal row of a bound party name followed by its role badge, and places
        /// it in row 0 of the grid it is added to.
        /// </summary>
        private StackLayout CreatePartyHeader(string nameBindingPath, View badge)
        {
            var nameLabel = new Label
            {
                Margin = new Thickness(0, 9, 0, 0),
                Style = (Style)FindResource("PoppinsSemiBold14Style")
            };
            nameLabel.SetBinding(Label.TextProperty, nameBindingPath);

            var header = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Children = { nameLabel, badge }
            };
            Grid.SetRow(header, 0);
            return header;
        }

        /// <summary>
        /// Makes the small outlined tag beside a name; the text is fixed, while border and text
        /// colors come from the given resource keys, so the three parties differ only in those
        /// keys, for example yellow for the juror and red for the defendant.
        /// </summary>
        private PancakeView CreateRoleBadge(string text, string borderColorKey, string textColorKey)
        {
            return new PancakeView
            {
                Margin = new Thickness(0, 6, 0, 0),
                Padding = new Thickness(6, 0),
                BorderColor = (Color)FindResource(borderColorKey),
                BorderThickness = 1f,
                CornerRadius = new CornerRadius(14, 8, 8, 8),
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Content = new Label
                {
                    Margin = new Thickness(0, 3, 0, 0),
                    Style = (Style)FindResource("SmallPopinsLightStyle"),
                    Text = text,
                    TextColor = (Color)FindResource(textColorKey)
                }
            };
        }

        /// <summary>
        /// The editor starts at a requested height of 100 and grows as text changes; Editor.Text
        /// binds two-way by default, so typed text is written back to the bound property.
        /// </summary>
        private JuryAppEditor CreateResponseEditor(string textBindingPath)
        {
            var editor = new JuryAppEditor
            {
                AutoSize = EditorAutoSizeOption.TextChanges,
                HeightRequest = 100,
                Keyboard = Keyboard.Text,
                Placeholder = AppResources.TypeComments,
                Style = (Style)FindResource("RegularEditorStyle")
            };
            editor.SetBinding(Editor.TextProperty, textBindingPath);
            // Each editor gets its own behaviour instance, with its limit set to 500.
            editor.Behaviors.Add(new EditorMaxLengthValidator { MaxLength = 500 });
            return editor;
        }

        /// <summary>
        /// Stacks the editor with a thin line under it above a row holding Send and Clear, and
        /// places the whole stack in row 1 of the party grid.
        /// </summary>
        private StackLayout CreateResponseEntry(JuryAppEditor editor, LayoutOptions editorLayoutOptions, string visibilityBindingPath,
            string sendCommandPath, string clearCommandPath, object parentView)
        {
            var editorLayout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                VerticalOptions = editorLayoutOptions,
                Children =
                {
                    editor,
                    new BoxView
                    {
                        Style = (Style)FindResource("ThinLineStyle"),
                        VerticalOptions = LayoutOptions.End
                    }
                }
            };

            var buttonLayout = new StackLayout
            {
                Margin = new Thickness(0, 5, 0, 0),
                Orientation = StackOrientation.Horizontal,
                Children =
                {
                    CreateCommandButton(AppResources.Send, "OrangeSmallButtonStyle", sendCommandPath, parentView),
                    CreateCommandButton(AppResources.Clear, "WhiteButtonStyle", clearCommandPath, parentView)
                }
            };

            var entryLayout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Children = { editorLayout, buttonLayout }
            };
            Grid.SetRow(entryLayout, 1);
            // This flag and the answer label's flag share row 1, so when both are true the two
            // overlap.
            entryLayout.SetBinding(VisualElement.IsVisibleProperty, visibilityBindingPath);
            return entryLayout;
        }

        private Button CreateCommandButton(string text, string styleKey, string commandPath, object parentView)
        {
            var button = new Button
            {
                Style = (Style)FindResource(styleKey),
                Text = text
            };
            // The source makes the path resolve from parentView; if that lookup found nothing, the
            // command simply stays unset.
            button.SetBinding(Button.CommandProperty, new Binding(commandPath, source: parentView));
            // "." binds the parameter to the button's own binding context, which it inherits from
            // the cell, so the command learns which clarification was acted on.
            button.SetBinding(Button.CommandParameterProperty, ".");
            return button;
        }

        /// <summary>
        /// Builds the read-only answer text that takes row 1 in place of the editor, shown or
        /// hidden by its own bound flag.
        /// </summary>
        private Label CreateResponseLabel(string textBindingPath, string visibilityBindingPath)
        {
            var label = new Label
            {
                HorizontalOptions = LayoutOptions.Start,
                HorizontalTextAlignment = TextAlignment.Start,
                Style = (Style)FindResource("BlueLabelDetailStyle"),
                VerticalOptions = LayoutOptions.Start,
                VerticalTextAlignment = TextAlignment.Start
            };
            Grid.SetRow(label, 1);
            label.SetBinding(VisualElement.IsVisibleProperty, visibilityBindingPath);
            label.SetBinding(Label.TextProperty, textBindingPath);
            return label;
        }

        /// <summary>
        /// Looks in the page's resources first, so a page-level key overrides an application-wide
        /// one; any other key is read from Application.Current.Resources, whose indexer throws when
        /// the key is missing there too.
        /// </summary>
        private object FindResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return value;
            }
            // Callers cast the result to Style or Color, so a key that holds a value of another
            // type fails at that cast.
            return Application.Current.Resources[key];
        }
    }
}
