/*
 * Builds the clarification page in code: a top bar with a back command, then an OnPlatform view
 * holding one grid for Android and one for iOS, wrapped in a scroll view that becomes
 * ContainerContent. Both grids are made by the same helpers: the three-row root grid, the case
 * name label, a busy overlay and the defendant's response label. On Android the clarifications
 * appear in a JuryAppListView with header and item templates. On iOS a query editor card with Send
 * and Clear sits above a bindable FlexLayout over the same ClarificationListToShow items, and all
 * bindings resolve against the page's BindingContext.
 */
using System.Collections.Generic;
using JuryApp.Behaviour;
using JuryApp.Controls;
using JuryApp.Core.Models;
using JuryApp.Core.ResourceFiles;
using JuryApp.Core.ViewModels;
using JuryApp.Views.Base;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.PancakeView;
using Xamarin.Forms.Xaml;

namespace JuryApp.Views
{
    public partial class Clarification : JuryBasePage
    {
        /// <summary>
        /// Points at this page and is registered under the same name in the page's name scope, so
        /// the page can be found by that name.
        /// </summary>
        Clarification ClarificationParentView;
        /// <summary>
        /// Holds the iOS query editor, which InitializeComponent always builds because both
        /// platform layouts are constructed on every platform.
        /// </summary>
        JuryAppEditor JurorQueryEditor;

        private void InitializeComponent()
        {
            var scrollView = new ScrollView();
            var platformView = new OnPlatform<View>();
            var androidView = new On { Platform = new List<string> { "Android" } };
            var iosView = new On { Platform = new List<string> { "iOS" } };

            ClarificationParentView = this;
            INameScope nameScope = new NameScope();
            NameScope.SetNameScope(this, nameScope);
            nameScope.RegisterName("ClarificationParentView", this);

            var topBar = new JuryTopBar();
            topBar.SetValue(JuryTopBar.TitleProperty, AppResources.Clarificaions);
            topBar.SetBinding(JuryTopBar.BackButtonCommandProperty, new Binding("BackCommand"));
            topBar.SetValue(JuryTopBar.ShowBackIconProperty, true);
            topBar.SetValue(JuryTopBar.ShowFilterIconProperty, false);
            topBar.SetValue(JuryTopBar.ShowMenuIconProperty, false);
            topBar.SetValue(JuryTopBar.ShowSearchIconProperty, false);
            HeaderContent = topBar;

            // Android layout
            var androidGrid = CreateRootGrid();
            androidGrid.Children.Add(CreateCaseNameLabel());

            var clarificationListView = new JuryAppListView
            {
                BackgroundColor = Color.Transparent,
                HasUnevenRows = true,
                IsAllowSelection = false,
                IsVisible = true,
                SelectionMode = ListViewSelectionMode.None,
                SeparatorVisibility = SeparatorVisibility.None,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetRow(clarificationListView, 1);
            clarificationListView.SetBinding(ListView.HeaderProperty, new Binding("."));
            clarificationListView.SetBinding(ListView.ItemsSourceProperty, new Binding("ClarificationListToShow"));

            var headerLoader = new ClarificationListHeaderTemplate { root = this };
            var headerTemplate = new DataTemplate(headerLoader.LoadDataTemplate);
            headerLoader.parentValues = new object[] { headerTemplate, clarificationListView, androidGrid, androidView, platformView, scrollView, this };
            clarificationListView.HeaderTemplate = headerTemplate;

            var itemLoader = new ClarificationListItemTemplate { root = this };
            var itemTemplate = new DataTemplate(itemLoader.LoadDataTemplate);
            itemLoader.parentValues = new object[] { itemTemplate, clarificationListView, androidGrid, androidView, platformView, scrollView, this };
            clarificationListView.ItemTemplate = itemTemplate;

            androidGrid.Children.Add(clarificationListView);
            androidGrid.Children.Add(CreateProgressView());
            androidGrid.Children.Add(CreateDefendantResponseLabel());

            androidView.Value = androidGrid;
            platformView.Platforms.Add(androidView);

            // iOS layout
            var iosGrid = CreateRootGrid();
            iosGrid.Children.Add(CreateCaseNameLabel());

            var queryEntryGrid = new Grid();
            Grid.SetRow(queryEntryGrid, 1);
            queryEntryGrid.SetBinding(IsVisibleProperty, new Binding("ShowJurorClarificationEntry"));
            queryEntryGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var queryCard = new PancakeView
            {
                Margin = new Thickness(0, 0, 0, 12),
                Padding = new Thickness(12),
                BackgroundColor = (Color)GetStaticResource("WhiteColor"),
                IsClippedToBounds = true
            };
            queryCard.SetValue(PancakeView.CornerRadiusProperty, new CornerRadius(34, 6, 6, 6));
            queryCard.SetValue(PancakeView.HasShadowProperty, false);
            queryCard.SetBinding(IsVisibleProperty, new Binding("ShowJurorClarificationEntry"));

            var cardGrid = new Grid();
            cardGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            cardGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            cardGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var entryStack = new StackLayout { IsVisible = true, Orientation = StackOrientation.Vertical };
            Grid.SetRow(entryStack, 1);

            var editorStack = new StackLayout { Orientation = StackOrientation.Vertical };

            var queryEditor = new JuryAppEditor
            {
                AutoSize = EditorAutoSizeOption.TextChanges,
                Keyboard = Keyboard.Text,
                PlaceholderColor = (Color)GetStaticResource("PlaceHolderTextColor"),
                Style = (Style)GetStaticResource("RegularEditorStyle")
            };
            queryEditor.SetValue(JuryAppEditor.PlaceholderProperty, AppResources.AskYourQuery);
            queryEditor.SetBinding(Editor.TextProperty, new Binding("JurorEntry"));
            queryEditor.Behaviors.Add(new EditorMaxLengthValidator { MaxLength = 500 });
            JurorQueryEditor = queryEditor;
            editorStack.Children.Add(queryEditor);

            var thinLine = new BoxView
            {
                Style = (Style)GetStaticResource("ThinLineStyle"),
                VerticalOptions = LayoutOptions.End
            };
            editorStack.Children.Add(thinLine);
            entryStack.Children.Add(editorStack);

            var buttonStack = new StackLayout
            {
                Margin = new Thickness(0, 5, 0, 0),
                Orientation = StackOrientation.Horizontal
            };

            var sendButton = new Button
            {
                Style = (Style)GetStaticResource("OrangeSmallButtonStyle"),
                Text = AppResources.Send
            };
            sendButton.SetBinding(Button.CommandProperty, new Binding("JurorQuerySendCommand"));
            buttonStack.Children.Add(sendButton);

            var clearButton = new Button
            {
                Style = (Style)GetStaticResource("WhiteButtonStyle"),
                Text = AppResources.Clear
            };
            clearButton.SetBinding(Button.CommandProperty, new Binding("JurorQueryClearCommand"));
            buttonStack.Children.Add(clearButton);

            entryStack.Children.Add(buttonStack);
            cardGrid.Children.Add(entryStack);
            queryCard.Content = cardGrid;
            queryEntryGrid.Children.Add(queryCard);
            iosGrid.Children.Add(queryEntryGrid);

            var clarificationFlexLayout = new FlexLayout
            {
                AlignContent = FlexAlignContent.Start,
                AlignItems = FlexAlignItems.Stretch,
                Direction = FlexDirection.Column,
                JustifyContent = FlexJustify.Start,
                VerticalOptions = LayoutOptions.StartAndExpand
            };
            Grid.SetRow(clarificationFlexLayout, 2);
            clarificationFlexLayout.SetBinding(BindableLayout.ItemsSourceProperty, new Binding("ClarificationListToShow"));

            var flexItemLoader = new ClarificationFlexItemTemplate { root = this };
            var flexItemTemplate = new DataTemplate(flexItemLoader.LoadDataTemplate);
            flexItemLoader.parentValues = new object[] { flexItemTemplate, clarificationFlexLayout, iosGrid, iosView, platformView, scrollView, this };
            BindableLayout.SetItemTemplate(clarificationFlexLayout, flexItemTemplate);

            iosGrid.Children.Add(clarificationFlexLayout);
            iosGrid.Children.Add(CreateProgressView());
            iosGrid.Children.Add(CreateDefendantResponseLabel());

            iosView.Value = iosGrid;
            platformView.Platforms.Add(iosView);

            scrollView.Content = platformView;
            ContainerContent = scrollView;
        }

        private Grid CreateRootGrid()
        {
            var grid = new Grid
            {
                Padding = new Thickness(15),
                ColumnSpacing = 0,
                HorizontalOptions = LayoutOptions.Fill,
                RowSpacing = 0,
                VerticalOptions = LayoutOptions.Fill
            };
            // Row 0 is a fixed 40 units for the case name. Row 1 is sized to content, for the list
            // or the query entry. Row 2 takes the remaining space, which is where the iOS flex
            // list goes.
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(40) });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            // On Android this row stays empty, because the list sits in the auto-sized row 1.
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            return grid;
        }

        private JuryLabel CreateCaseNameLabel()
        {
            var label = new JuryLabel
            {
                Margin = new Thickness(10),
                Style = (Style)GetStaticResource("BlueLabelHeaderStyle")
            };
            Grid.SetRow(label, 0);
            // Binds through Case, so the label stays empty while Case is null.
            label.SetBinding(Label.TextProperty, new Binding("Case.CaseName"));
            return label;
        }

        private JuryAppProgressView CreateProgressView()
        {
            var progressView = new JuryAppProgressView
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetRow(progressView, 0);
            // Spans all three rows so the busy indicator centres over the whole page and is drawn
            // on top of the earlier children in the same cell.
            Grid.SetRowSpan(progressView, 3);
            progressView.SetBinding(IsVisibleProperty, new Binding("ShowProgressView"));
            return progressView;
        }

        private Label CreateDefendantResponseLabel()
        {
            var label = new Label
            {
                HorizontalOptions = LayoutOptions.Center,
                Style = (Style)GetStaticResource("BlueLabelDetailStyle"),
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetRow(label, 0);
            // Added after the progress view and spanning all rows, so the defendant's response
            // sits over everything else when visible.
            Grid.SetRowSpan(label, 3);
            label.SetBinding(IsVisibleProperty, new Binding("DefendantResponseVisibility"));
            label.SetBinding(Label.TextProperty, new Binding("DefendantClarification"));
            return label;
        }

        /// <summary>
        /// Looks up the page's own resources first, then the application's. The application lookup
        /// uses the indexer, so a key missing from both throws rather than returning null.
        /// </summary>
        private object GetStaticResource(string key)
        {
            // A page with no resources of its own can have null Resources, so that is checked
            // before the lookup.
            if (Resources != null && Resources.TryGetValue(key, out object value))
            {
                return value;
            }
            return Application.Current.Resources[key];
        }

        /// <summary>
        /// Item loader of the Android list: one clarification cell per item.
        /// </summary>
        private sealed class ClarificationListItemTemplate
        {
            internal Clarification root;
            /// <summary>
            /// Set after construction to the template, its layout and the enclosing views;
            /// LoadDataTemplate reads only root.
            /// </summary>
            internal object[] parentValues;

            /// <summary>
            /// The DataTemplate calls this for each cell the list creates, so each call must return
            /// a new view.
            /// </summary>
            internal object LoadDataTemplate() => root.CreateClarificationCell();
        }

        /// <summary>
        /// Item loader of the iOS flex layout: one clarification card per item.
        /// </summary>
        private sealed class ClarificationFlexItemTemplate
        {
            internal Clarification root;
            internal object[] parentValues;

            /// <summary>
            /// BindableLayout calls this once per item in ClarificationListToShow and adds the
            /// returned view to the flex layout.
            /// </summary>
            internal object LoadDataTemplate() => root.LoadClarificationTemplate();
        }
    }
}
