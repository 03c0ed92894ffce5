/*
 * Builds, in code, the view tree for one clarification item. The tree is a rounded card holding
 * the juror's question, a plaintiff section and a defendant section, stacked vertically. Texts,
 * visibility flags and editor contents bind to properties of whatever BindingContext the card
 * inherits. The Send and Clear buttons bind to commands on the BindingContext of the page element
 * named "ClarificationParentView" and pass the item itself as the parameter. Styles and colours
 * are looked up through FindStaticResource, which checks the page's resources and then the
 * application's and throws if a key is missing, so those dictionaries must be filled before the
 * template is built.
 */
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using JuryApp.Behaviour;
using JuryApp.Controls;
using JuryApp.Core.ResourceFiles;
using JuryApp.Views.Base;
namespace JuryApp.Views
{
    public partial class Clarification : JuryBasePage
    {
        /// <summary>
        /// Each call creates a complete new tree with its own controls, name scope, behaviours and
        /// bindings, and returns its root PancakeView typed as object. No element is reused between
        /// calls, so it can be called once per displayed item.
        /// </summary>
        private object LoadClarificationTemplate()
        {
            Xamarin.Forms.PancakeView.PancakeView rootView = new Xamarin.Forms.PancakeView.PancakeView();
            StackLayout contentLayout = new StackLayout();
            Grid jurorQueryLayout = new Grid();
            Grid plaintiffResponseLayout = new Grid();
            JuryAppEditor plaintiffEditor = new JuryAppEditor();
            Grid defendantResponseLayout = new Grid();
            JuryAppEditor defendantEditor = new JuryAppEditor();

            // The name scope is attached to this tree's root, so the five names below are local to
            // each card. Repeated cards therefore do not clash with each other or with names on
            // the page. Because the scope is new on every call, each name is registered exactly
            // once in it.
            NameScope nameScope = new NameScope();
            NameScope.SetNameScope(rootView, nameScope);
            RegisterTemplateName(nameScope, "JurorQueryLayout", jurorQueryLayout);
            RegisterTemplateName(nameScope, "PlaintiffResponseLayout", plaintiffResponseLayout);
            RegisterTemplateName(nameScope, "PlaintiffEditor", plaintiffEditor);
            RegisterTemplateName(nameScope, "DefendantResponseLayout", defendantResponseLayout);
            RegisterTemplateName(nameScope, "DefendantEditor", defendantEditor);

            // CornerRadius takes top-left, top-right, bottom-left, bottom-right in that order, so
            // only the top-left corner gets the large 34 radius. IsClippedToBounds keeps the
            // children inside those rounded corners.
            rootView.Margin = new Thickness(0d, 0d, 0d, 12d);
            rootView.Padding = new Thickness(12d);
            // The cast unboxes the stored resource, so the "WhiteColor" entry must actually be a
            // Color. Any other type makes this throw InvalidCastException while the card is being
            // built; the same applies to every (Color) and (Style) cast below.
            rootView.BackgroundColor = (Color)FindStaticResource("WhiteColor");
            rootView.CornerRadius = new CornerRadius(34, 6, 6, 6);
            rootView.HasShadow = false;
            rootView.IsClippedToBounds = true;
            rootView.VerticalOptions = LayoutOptions.FillAndExpand;

            contentLayout.Orientation = StackOrientation.Vertical;
            contentLayout.VerticalOptions = LayoutOptions.StartAndExpand;

            // Juror question
            jurorQueryLayout.IsVisible = true;
            // Both rows size to their content. Row 0 holds the name-and-badge header and row 1
            // holds the question text.
            jurorQueryLayout.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            jurorQueryLayout.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            StackLayout jurorHeaderLayout = new StackLayout();
            Grid.SetRow(jurorHeaderLayout, 0);
            jurorHeaderLayout.Orientation = StackOrientation.Horizontal;

            Label jurorLabel = new Label();
            jurorLabel.Margin = new Thickness(0d, 9d, 0d, 0d);
            jurorLabel.Style = (Style)FindStaticResource("PoppinsSemiBold14Style");
            // These bindings have no explicit source, so they resolve against the BindingContext
            // the card inherits, i.e. the item it displays.
            jurorLabel.SetBinding(Label.TextProperty, new Binding("JurorName"));
            jurorHeaderLayout.Children.Add(jurorLabel);

            // This is the small bordered badge beside the name that labels the person's role. The
            // plaintiff and defendant headers repeat the same shape with green and red colours.
            Xamarin.Forms.PancakeView.PancakeView jurorBorderView = new Xamarin.Forms.PancakeView.PancakeView();
            jurorBorderView.Margin = new Thickness(0d, 6d, 0d, 0d);
            jurorBorderView.Padding = new Thickness(6d, 0d);
            jurorBorderView.BorderColor = (Color)FindStaticResource("YellowBorderColor");
            jurorBorderView.BorderThickness = 1f;
            jurorBorderView.CornerRadius = new CornerRadius(14, 8, 8, 8);
            jurorBorderView.HorizontalOptions = LayoutOptions.Start;
            jurorBorderView.VerticalOptions = LayoutOptions.CenterAndExpand;

            Label jurorLabelDetail = new Label();
            jurorLabelDetail.Margin = new Thickness(0d, 3d, 0d, 0d);
            jurorLabelDetail.Style = (Style)FindStaticResource("SmallPopinsLightStyle");
            jurorLabelDetail.Text = AppResources.Juror;
            jurorLabelDetail.TextColor = (Color)FindStaticResource("YellowTextColor");
            jurorBorderView.Content = jurorLabelDetail;
            jurorHeaderLayout.Children.Add(jurorBorderView);
            jurorQueryLayout.Children.Add(jurorHeaderLayout);

            Label jurorClarificationLabel = new Label();
            Grid.SetRow(jurorClarificationLabel, 1);
            jurorClarificationLabel.Margin = new Thickness(0d, 3d, 0d, 0d);
            jurorClarificationLabel.IsVisible = true;
            jurorClarificationLabel.Style = (Style)FindStaticResource("BlueLabelDetailStyle");
            jurorClarificationLabel.SetBinding(Label.TextProperty, new Binding("JurorClarification"));
            jurorQueryLayout.Children.Add(jurorClarificationLabel);
            contentLayout.Children.Add(jurorQueryLayout);

            // Plaintiff response
            plaintiffResponseLayout.Margin = new Thickness(0d, 5d, 0d, 0d);
            // When PlaintiffLayoutVisible is false the whole plaintiff block is hidden, header
            // included. That overrides the entry and answer visibility flags further down.
            plaintiffResponseLayout.SetBinding(VisualElement.IsVisibleProperty, new Binding("PlaintiffLayoutVisible"));
            plaintiffResponseLayout.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            plaintiffResponseLayout.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            StackLayout plaintiffHeaderLayout = new StackLayout();
            Grid.SetRow(plaintiffHeaderLayout, 0);
            plaintiffHeaderLayout.Orientation = StackOrientation.Horizontal;

            Label plaintiffNameLabel = new Label();
            plaintiffNameLabel.Margin = new Thickness(0d, 9d, 0d, 0d);
            plaintiffNameLabel.Style = (Style)FindStaticResource("PoppinsSemiBold14Style");
            plaintiffNameLabel.SetBinding(Label.TextProperty, new Binding("PlaintiffName"));
            plaintiffHeaderLayout.Children.Add(plaintiffNameLabel);

            Xamarin.Forms.PancakeView.PancakeView plaintiffClarificationView = new Xamarin.Forms.PancakeView.PancakeView();
            plaintiffClarificationView.Margin = new Thickness(0d, 6d, 0d, 0d);
            plaintiffClarificationView.Padding = new Thickness(6d, 0d);
            plaintiffClarificationView.BorderColor = (Color)FindStaticResource("GreenBorderColor");
            plaintiffClarificationView.BorderThickness = 1f;
            plaintiffClarificationView.CornerRadius = new CornerRadius(14, 8, 8, 8);
            plaintiffClarificationView.HorizontalOptions = LayoutOptions.Start;
            plaintiffClarificationView.VerticalOptions = LayoutOptions.CenterAndExpand;

            Label plaintiffClarificationTitleLabel = new Label();
            plaintiffClarificationTitleLabel.Margin = new Thickness(0d, 3d, 0d, 0d);
            plaintiffClarificationTitleLabel.Style = (Style)FindStaticResource("SmallPopinsLightStyle");
            plaintiffClarificationTitleLabel.Text = AppResources.Plaintiff;
            plaintiffClarificationTitleLabel.TextColor = (Color)FindStaticResource("GreenTextColor");
            plaintiffClarificationView.Content = plaintiffClarificationTitleLabel;
            plaintiffHeaderLayout.Children.Add(plaintiffClarificationView);
            plaintiffResponseLayout.Children.Add(plaintiffHeaderLayout);

            // The entry area and the plaintiff answer label are both placed in row 1 of the same
            // grid. The item's PlaintiffEntryVisibility and PlaintiffResponseVisibility flags
            // decide which of the two is seen in that cell.
            StackLayout entrybuttonLayoutQuery = new StackLayout();
            Grid.SetRow(entrybuttonLayoutQuery, 1);
            entrybuttonLayoutQuery.SetBinding(VisualElement.IsVisibleProperty, new Binding("PlaintiffEntryVisibility"));
            entrybuttonLayoutQuery.Orientation = StackOrientation.Vertical;

            StackLayout entryViewLayoutQuery = new StackLayout();
            entryViewLayoutQuery.Orientation = StackOrientation.Vertical;

            // With TextChanges the editor grows as text is typed, and the two Auto rows let the
            // card grow with it.
            plaintiffEditor.AutoSize = EditorAutoSizeOption.TextChanges;
            plaintiffEditor.Keyboard = Keyboard.Text;
            // Placeholder and its colour are set through their bindable properties on
            // JuryAppEditor. The colour resource is passed on uncast.
            plaintiffEditor.SetValue(JuryAppEditor.PlaceholderProperty, AppResources.TypeComments);
            plaintiffEditor.SetValue(JuryAppEditor.PlaceholderColorProperty, FindStaticResource("PlaceHolderTextColor"));
            plaintiffEditor.Style = (Style)FindStaticResource("RegularEditorStyle");
            // Editor text binds two-way by default, so whatever is typed here is written back into
            // the item's PlaintiffEntry property. That is where the send command can read it from.
            plaintiffEditor.SetBinding(Editor.TextProperty, new Binding("PlaintiffEntry"));
            // A separate validator instance is created for each editor and configured with a
            // 500-character limit. How that limit is applied is decided inside the behaviour.
            EditorMaxLengthValidator plaintiffValidator = new EditorMaxLengthValidator();
            plaintiffValidator.MaxLength = 500;
            plaintiffEditor.Behaviors.Add(plaintiffValidator);
            entryViewLayoutQuery.Children.Add(plaintiffEditor);

            // A thin line drawn under the editor, pinned to the end of the vertical stack.
            BoxView linePropfLabelQuery = new BoxView();
            linePropfLabelQuery.Style = (Style)FindStaticResource("ThinLineStyle");
            linePropfLabelQuery.VerticalOptions = LayoutOptions.End;
            entryViewLayoutQuery.Children.Add(linePropfLabelQuery);
            entrybuttonLayoutQuery.Children.Add(entryViewLayoutQuery);

            StackLayout buttonsLayoutQuery = new StackLayout();
            buttonsLayoutQuery.Margin = new Thickness(0d, 5d, 0d, 0d);
            buttonsLayoutQuery.Orientation = StackOrientation.Horizontal;

            Button plaintiffEntrySend = new Button();
            // The command lives on the parent view's BindingContext, not on the item, so the
            // binding source is the named page element. FindByName runs once when the card is
            // built, so "ClarificationParentView" must already be registered on the page by then.
            // The "." parameter below hands the item itself to the command, which tells the shared
            // page-level command which clarification was sent.
            plaintiffEntrySend.SetBinding(Button.CommandProperty, new Binding("BindingContext.PlaintiffResponseSendCommand", source: FindByName("ClarificationParentView")));
            plaintiffEntrySend.SetBinding(Button.CommandParameterProperty, new Binding("."));
            plaintiffEntrySend.Style = (Style)FindStaticResource("OrangeSmallButtonStyle");
            plaintiffEntrySend.Text = AppResources.Send;
            buttonsLayoutQuery.Children.Add(plaintiffEntrySend);

            Button plaintiffEntryClear = new Button();
            // Clear follows the same pattern as Send, reaching the page-level command and passing
            // the item as its parameter.
            plaintiffEntryClear.SetBinding(Button.CommandProperty, new Binding("BindingContext.PlaintiffResponseClearCommand", source: FindByName("ClarificationParentView")));
            plaintiffEntryClear.SetBinding(Button.CommandParameterProperty, new Binding("."));
            plaintiffEntryClear.Style = (Style)FindStaticResource("WhiteButtonStyle");
            plaintiffEntryClear.Text = AppResources.Clear;
            buttonsLayoutQuery.Children.Add(plaintiffEntryClear);
            entrybuttonLayoutQuery.Children.Add(buttonsLayoutQuery);
            plaintiffResponseLayout.Children.Add(entrybuttonLayoutQuery);

            // The read-only answer text shares row 1 with the entry area above, so its left and
            // top alignment keep it flush with the header when it is the one shown.
            Label plaintiffAnswerLabel = new Label();
            Grid.SetRow(plaintiffAnswerLabel, 1);
            plaintiffAnswerLabel.HorizontalOptions = LayoutOptions.Start;
            plaintiffAnswerLabel.HorizontalTextAlignment = TextAlignment.Start;
            plaintiffAnswerLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("PlaintiffResponseVisibility"));
            plaintiffAnswerLabel.Style = (Style)FindStaticResource("BlueLabelDetailStyle");
            plaintiffAnswerLabel.SetBinding(Label.TextProperty, new Binding("PlaintiffClarification"));
            plaintiffAnswerLabel.VerticalOptions = LayoutOptions.Start;
            plaintiffAnswerLabel.VerticalTextAlignment = TextAlignment.Start;
            plaintiffResponseLayout.Children.Add(plaintiffAnswerLabel);
            contentLayout.Children.Add(plaintiffResponseLayout);

            // Defendant response
            defendantResponseLayout.Margin = new Thickness(0d, 5d, 0d, 5d);
            // The defendant block mirrors the plaintiff block, driven by the item's Defendant*
            // properties and commands. Its margin adds 5 below as well as above, giving space
            // before the card's bottom padding.
            defendantResponseLayout.SetBinding(VisualElement.IsVisibleProperty, new Binding("DefendantLayoutVisible"));
            defendantResponseLayout.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            defendantResponseLayout.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            StackLayout defendantHeaderLayout = new StackLayout();
            Grid.SetRow(defendantHeaderLayout, 0);
            defendantHeaderLayout.Orientation = StackOrientation.Horizontal;
            defendantHeaderLayout.VerticalOptions = LayoutOptions.StartAndExpand;

            Label defendantNameLabel = new Label();
            defendantNameLabel.Margin = new Thickness(0d, 9d, 0d, 0d);
            defendantNameLabel.Style = (Style)FindStaticResource("PoppinsSemiBold14Style");
            defendantNameLabel.SetBinding(Label.TextProperty, new Binding("DefendantName"));
            defendantHeaderLayout.Children.Add(defendantNameLabel);

            Xamarin.Forms.PancakeView.PancakeView defendantClarificationView = new Xamarin.Forms.PancakeView.PancakeView();
            Grid.SetRow(defendantClarificationView, 0);
            defendantClarificationView.Margin = new Thickness(0d, 6d, 0d, 0d);
            defendantClarificationView.Padding = new Thickness(6d, 0d);
            defendantClarificationView.BorderColor = (Color)FindStaticResource("RedBorderColor");
            defendantClarificationView.BorderThickness = 1f;
            defendantClarificationView.CornerRadius = new CornerRadius(14, 8, 8, 8);
            defendantClarificationView.HorizontalOptions = LayoutOptions.Start;
            defendantClarificationView.VerticalOptions = LayoutOptions.CenterAndExpand;

            Label defendantClarificationTitleLabel = new Label();
            defendantClarificationTitleLabel.Margin = new Thickness(0d, 3d, 0d, 0d);
            defendantClarificationTitleLabel.Style = (Style)FindStaticResource("SmallPopinsLightStyle");
            defendantClarificationTitleLabel.Text = AppResources.Defendant;
            defendantClarificationTitleLabel.TextColor = (Color)FindStaticResource("RedTextColor");
            defendantClarificationView.Content = defendantClarificationTitleLabel;
            defendantHeaderLayout.Children.Add(defendantClarificationView);
            defendantResponseLayout.Children.Add(defendantHeaderLayout);

            StackLayout defentantEntryLayoutQuery = new StackLayout();
            Grid.SetRow(defentantEntryLayoutQuery, 1);
            defentantEntryLayoutQuery.SetBinding(VisualElement.IsVisibleProperty, new Binding("DefendantEntryVisibility"));
            defentantEntryLayoutQuery.Orientation = StackOrientation.Vertical;

            StackLayout defendantEntryQueryViewLayout = new StackLayout();
            defendantEntryQueryViewLayout.Orientation = StackOrientation.Vertical;
            defendantEntryQueryViewLayout.VerticalOptions = LayoutOptions.StartAndExpand;

            defendantEditor.AutoSize = EditorAutoSizeOption.TextChanges;
            defendantEditor.Keyboard = Keyboard.Text;
            defendantEditor.SetValue(JuryAppEditor.PlaceholderProperty, AppResources.TypeComments);
            defendantEditor.SetValue(JuryAppEditor.PlaceholderColorProperty, FindStaticResource("PlaceHolderTextColor"));
            defendantEditor.Style = (Style)FindStaticResource("RegularEditorStyle");
            // This binds two-way into DefendantEntry, like the plaintiff editor.
            defendantEditor.SetBinding(Editor.TextProperty, new Binding("DefendantEntry"));
            EditorMaxLengthValidator defendantValidator = new EditorMaxLengthValidator();
            defendantValidator.MaxLength = 500;
            defendantEditor.Behaviors.Add(defendantValidator);
            defendantEntryQueryViewLayout.Children.Add(defendantEditor);

            BoxView lineDefendantLabelQuery = new BoxView();
            lineDefendantLabelQuery.Style = (Style)FindStaticResource("ThinLineStyle");
            lineDefendantLabelQuery.VerticalOptions = LayoutOptions.End;
            defendantEntryQueryViewLayout.Children.Add(lineDefendantLabelQuery);
            defentantEntryLayoutQuery.Children.Add(defendantEntryQueryViewLayout);

            StackLayout defentantButtonlayoutQuery = new StackLayout();
            defentantButtonlayoutQuery.Margin = new Thickness(0d, 5d, 0d, 0d);
            defentantButtonlayoutQuery.Orientation = StackOrientation.Horizontal;

            Button defendantEntrySend = new Button();
            // Built the same way as the plaintiff Send button, so the same rule holds:
            // "ClarificationParentView" must be findable when the card is built. The "." parameter
            // passes the item itself.
            defendantEntrySend.SetBinding(Button.CommandProperty, new Binding("BindingContext.DefendantResponseSendCommand", source: FindByName("ClarificationParentView")));
            defendantEntrySend.SetBinding(Button.CommandParameterProperty, new Binding("."));
            defendantEntrySend.Style = (Style)FindStaticResource("OrangeSmallButtonStyle");
            defendantEntrySend.Text = AppResources.Send;
            defentantButtonlayoutQuery.Children.Add(defendantEntrySend);

            Button defendantEntryClear = new Button();
            defendantEntryClear.SetBinding(Button.CommandProperty, new Binding("BindingContext.DefendantResponseClearCommand", source: FindByName("ClarificationParentView")));
            defendantEntryClear.SetBinding(Button.CommandParameterProperty, new Binding("."));
            defendantEntryClear.Style = (Style)FindStaticResource("WhiteButtonStyle");
            defendantEntryClear.Text = AppResources.Clear;
            defentantButtonlayoutQuery.Children.Add(defendantEntryClear);
            defentantEntryLayoutQuery.Children.Add(defentantButtonlayoutQuery);
            defendantResponseLayout.Children.Add(defentantEntryLayoutQuery);

            // This label shares row 1 with the defendant entry area, and
            // DefendantResponseVisibility decides when it shows.
            Label defendantAnswerLabel = new Label();
            Grid.SetRow(defendantAnswerLabel, 1);
            defendantAnswerLabel.HorizontalOptions = LayoutOptions.Start;
            defendantAnswerLabel.HorizontalTextAlignment = TextAlignment.Start;
            defendantAnswerLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("DefendantResponseVisibility"));
            defendantAnswerLabel.Style = (Style)FindStaticResource("BlueLabelDetailStyle");
            defendantAnswerLabel.SetBinding(Label.TextProperty, new Binding("DefendantClarification"));
            defendantAnswerLabel.VerticalOptions = LayoutOptions.Start;
            defendantAnswerLabel.VerticalTextAlignment = TextAlignment.Start;
            defendantResponseLayout.Children.Add(defendantAnswerLabel);
            contentLayout.Children.Add(defendantResponseLayout);

            // The stack becomes the card's only content, and the root is what the caller receives.
            rootView.Content = contentLayout;
            return rootView;
        }

        /// <summary>
        /// Registers the element under the given name in the card's own scope. It also copies the
        /// name into StyleId when none is set, so each named element carries a matching identifier.
        /// A StyleId that was already set is left unchanged.
        /// </summary>
        private static void RegisterTemplateName(INameScope nameScope, string name, Element element)
        {
            nameScope.RegisterName(name, element);
            if (element.StyleId == null)
            {
                element.StyleId = name;
            }
        }

        /// <summary>
        /// Page-level resources are checked before application-level ones, so a page entry
        /// overrides an application entry with the same key. Nothing in between is searched, such
        /// as parent elements or other pages. Both Resources and Application.Current may be null,
        /// and each is checked before use. If neither dictionary has the key, the method throws
        /// KeyNotFoundException naming that key instead of returning a default.
        /// </summary>
        private object FindStaticResource(string key)
        {
            object value;
            if (Resources != null && Resources.TryGetValue(key, out value))
            {
                return value;
            }
            if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
            {
                return value;
            }
            throw new KeyNotFoundException("StaticResource not found for key " + key);
        }
    }
}
