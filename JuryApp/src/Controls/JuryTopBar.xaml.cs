/*
 * A reusable top bar with a title, a first-column button, a third-column button and a search
 * button that opens an inline search entry. Pages set it up through bindable properties. The Show*
 * flags pick which icon each column shows, and property-changed callbacks push titles and image
 * names into the XAML elements. A tap on a column runs one of the bound commands, chosen from
 * those flags in a fixed order. The search flow shows the search view, focuses the entry, and
 * reports typed text and finished searches through OnSearchTextChangedCommand and OnSearchCommand.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JuryApp.Controls
{
   [XamlCompilation(XamlCompilationOptions.Compile)]
   public partial class JuryTopBar : Frame
   {
      #region propierties

      /// <summary>
      /// Every property is registered TwoWay. Title and both image names have callbacks that copy
      /// the new value into LabelTitle, ImageFirstColumn and ImageThirdColumn. Bindings and XAML
      /// set values through SetValue and never run the CLR setters below, so the callbacks are what
      /// update the view for them.
      /// </summary>
      public static readonly BindableProperty TitleProperty = BindableProperty.Create("Title", typeof(string), typeof(JuryTopBar), default(string), BindingMode.TwoWay, null, TitilePropertyChanged);
      public static readonly BindableProperty FirstColumnImageProperty = BindableProperty.Create("FirstColumnImage", typeof(string), typeof(JuryTopBar), default(string), BindingMode.TwoWay, null, FirstColumnImagePropertyChanged);
      public static readonly BindableProperty ThirdColumnImageProperty = BindableProperty.Create("ThirdColumnImage", typeof(string), typeof(JuryTopBar), default(string), BindingMode.TwoWay, null, ThirdColumnImagePropertyChanged);
      /// <summary>
      /// Command properties have no callbacks. Each is read only when its button is tapped, so a
      /// command bound or replaced later takes effect on the next tap. A null command makes its tap
      /// do nothing, except the menu tap, which falls back to a message.
      /// </summary>
      public static readonly BindableProperty MenuButtonCommandProperty = BindableProperty.Create("MenuButtonCommand", typeof(ICommand), typeof(JuryTopBar), default(ICommand), BindingMode.TwoWay);
      public static readonly BindableProperty LoginButtonCommandProperty = BindableProperty.Create("LoginButtonCommand", typeof(ICommand), typeof(JuryTopBar), default(ICommand), BindingMode.TwoWay);
      public static readonly BindableProperty BackButtonCommandProperty = BindableProperty.Create("BackButtonCommand", typeof(ICommand), typeof(JuryTopBar), default(ICommand), BindingMode.TwoWay);
      /// <summary>
      /// The property is registered as "SearchButtonClickedCommand", the name XAML and bindings use.
      /// </summary>
      public static readonly BindableProperty SearchButtonClickedCommandProperty = BindableProperty.Create("SearchButtonClickedCommand", typeof(ICommand), typeof(JuryTopBar), default(ICommand), BindingMode.TwoWay);
      public static readonly BindableProperty OnSearchCommandProperty = BindableProperty.Create("OnSearchCommand", typeof(ICommand), typeof(JuryTopBar), default(ICommand), BindingMode.TwoWay);
      public static readonly BindableProperty OnSearchTextChangedCommandProperty = BindableProperty.Create ("OnSearchTextChangedCommand", typeof(ICommand), typeof(JuryTopBar), default(ICommand), BindingMode.TwoWay);
      public static readonly BindableProperty FilterButtonCommandProperty = BindableProperty.Create("FilterButtonCommand", typeof(ICommand), typeof(JuryTopBar), default(ICommand), BindingMode.TwoWay);
      public static readonly BindableProperty DeleteButtonCommandProperty = BindableProperty.Create("DeleteButtonCommand", typeof(ICommand), typeof(JuryTopBar), default(ICommand), BindingMode.TwoWay);
      public static readonly BindableProperty EditButtonCommandProperty = BindableProperty.Create("EditButtonCommand", typeof(ICommand), typeof(JuryTopBar), default(ICommand), BindingMode.TwoWay);
      /// <summary>
      /// Passed as the argument to EditButtonCommand. The other button commands get null, and the
      /// two search commands get the entry text.
      /// </summary>
      public static readonly BindableProperty EditButtonCommandParameterProperty = BindableProperty.Create("EditButtonCommandParameter", typeof(object), typeof(JuryTopBar), default(object), BindingMode.TwoWay);
      /// <summary>
      /// The Show* flags default to false. ShowBack, ShowMenu and ShowLogin share the first column,
      /// and ShowFilter, ShowDelete and ShowEdit share the third. Turning one on writes its icon
      /// name into that column's image, so when several are on the image shows the last one set,
      /// while taps follow the fixed order in the tap handlers.
      /// </summary>
      public static readonly BindableProperty ShowBackIconProperty = BindableProperty.Create("ShowBackIcon", typeof(bool), typeof(JuryTopBar), false, BindingMode.TwoWay, null, propertyChanged: ShowBackIconVisiblePropertyChanged);
      public static readonly BindableProperty ShowMenuIconProperty = BindableProperty.Create("ShowMenuIcon", typeof(bool), typeof(JuryTopBar), false, BindingMode.TwoWay, null, propertyChanged: ShowMenuIconVisiblePropertyChanged);
      public static readonly BindableProperty ShowLoginIconProperty = BindableProperty.Create("ShowLoginIcon", typeof(bool), typeof(JuryTopBar), false, BindingMode.TwoWay, null, propertyChanged: ShowLoginIconVisiblePropertyChanged);
      public static readonly BindableProperty ShowFilterIconProperty = BindableProperty.Create("ShowFilterIcon", typeof(bool), typeof(JuryTopBar), false, BindingMode.TwoWay, null, propertyChanged: ShowFilterIconPropertyChanged);
      public static readonly BindableProperty ShowDeleteIconProperty = BindableProperty.Create("ShowDeleteIcon", typeof(bool), typeof(JuryTopBar), false, BindingMode.TwoWay, null, propertyChanged: ShowDeleteIconPropertyChanged);
      public static readonly BindableProperty ShowEditIconProperty = BindableProperty.Create("ShowEditIcon", typeof(bool), typeof(JuryTopBar), false, BindingMode.TwoWay, null, propertyChanged: ShowEditIconPropertyChanged);
      /// <summary>
      /// Unlike the other flags, this one sets the visibility of ImageSearch for both true and
      /// false instead of choosing an image name.
      /// </summary>
      public static readonly BindableProperty ShowSearchIconProperty = BindableProperty.Create("ShowSearchIcon", typeof(bool), typeof(JuryTopBar), false, BindingMode.TwoWay, null, propertyChanged: ShowSearchIconPropertyChanged);

      public string Title
      {
         get => (string)GetValue(TitleProperty);
         // Called from code, this setter updates the label twice: once directly, and once through
         // TitilePropertyChanged when the value changed. Both writes use the same value.
         set
         {
            SetValue(TitleProperty, value);
            LabelTitle.Text = value;
         }
      }

      public string FirstColumnImage
      {
         get => (string)GetValue(FirstColumnImageProperty);
         set
         {
            SetValue(FirstColumnImageProperty, value);
            ImageFirstColumn.Source = value;
         }
      }

      public string ThirdColumnImage
      {
         get => (string)GetValue(ThirdColumnImageProperty);
         set
         {
            SetValue(ThirdColumnImageProperty, value);
            ImageThirdColumn.Source = value;
         }
      }

      public ICommand MenuButtonCommand
      {
         get => (ICommand)GetValue(MenuButtonCommandProperty);
         set => SetValue(MenuButtonCommandProperty, value);
      }

      public ICommand LoginButtonCommand
      {
         get => (ICommand)GetValue(LoginButtonCommandProperty);
         set => SetValue(LoginButtonCommandProperty, value);
      }

      public ICommand BackButtonCommand
      {
         get => (ICommand)GetValue(BackButtonCommandProperty);
         set => SetValue(BackButtonCommandProperty, value);
      }

      public ICommand SearchButtonClickedCommand
      {
         get => (ICommand)GetValue(SearchButtonClickedCommandProperty);
         set => SetValue(SearchButtonClickedCommandProperty, value);
      }

      public ICommand OnSearchCommand
      {
         get => (ICommand)GetValue(OnSearchCommandProperty);
         set => SetValue(OnSearchCommandProperty, value);
      }

      public ICommand OnSearchTextChangedCommand
      {
         get => (ICommand)GetValue(OnSearchTextChangedCommandProperty);
         set => SetValue(OnSearchTextChangedCommandProperty, value);
      }

      public ICommand FilterButtonCommand
      {
         get => (ICommand)GetValue(FilterButtonCommandProperty);
         set => SetValue(FilterButtonCommandProperty, value);
      }

      public ICommand DeleteButtonCommand
      {
         get => (ICommand)GetValue(DeleteButtonCommandProperty);
         set => SetValue(DeleteButtonCommandProperty, value);
      }

      public ICommand EditButtonCommand
      {
         get => (ICommand)GetValue(EditButtonCommandProperty);
         set => SetValue(EditButtonCommandProperty, value);
      }

      public object EditButtonCommandParameter
      {
         get => GetValue(EditButtonCommandParameterProperty);
         set => SetValue(EditButtonCommandParameterProperty, value);
      }

      public bool ShowBackIcon
      {
         get => (bool)GetValue(ShowBackIconProperty);
         set
         {
            SetValue(ShowBackIconProperty, value);

            // Only true changes the image. Setting false leaves the back icon in place and only
            // stops a first-column tap from running the back command.
            if (value)
            {
               FirstColumnImage = "icn_back";
            }
         }
      }

      public bool ShowMenuIcon
      {
         get => (bool)GetValue(ShowMenuIconProperty);
         set
         {
            SetValue(ShowMenuIconProperty, value);

            if (value)
            {
               FirstColumnImage = "icn_menu";
            }

         }
      }

      public bool ShowLoginIcon
      {
         get => (bool)GetValue(ShowLoginIconProperty);
         set
         {
            SetValue(ShowLoginIconProperty, value);

            if (value)
            {
               FirstColumnImage = "icn_login";
            }
         }
      }

      public bool ShowFilterIcon
      {
         get => (bool)GetValue(ShowFilterIconProperty);
         set
         {
            SetValue(ShowFilterIconProperty, value);

            if (value)
            {
               ThirdColumnImage = "icn_filter";
            }
         }
      }

      public bool ShowDeleteIcon
      {
         get => (bool)GetValue(ShowDeleteIconProperty);
         set
         {
            SetValue(ShowDeleteIconProperty, value);

            if (value)
            {
               ThirdColumnImage = "icn_clear";
            }
         }
      }

      public bool ShowEditIcon
      {
         get => (bool)GetValue(ShowEditIconProperty);
         set
         {
            SetValue(ShowEditIconProperty, value);

            if (value)
            {
               ThirdColumnImage = "icn_edit";
            }
         }
      }

      public bool ShowSearchIcon
      {
         get => (bool)GetValue(ShowSearchIconProperty);
         set
         {
            SetValue(ShowSearchIconProperty, value);

            ImageSearch.IsVisible = value;
         }
      }

      #endregion

      #region constructor

      public JuryTopBar()
      {
         try
         {
            // Must run before the assignments below, because the setters touch LabelTitle and
            // ImageSearch, which InitializeComponent creates from the XAML.
            InitializeComponent();

            #region InitializeProperties

            // These go through the CLR setters, so the label is emptied and ImageSearch hidden
            // directly, even when the bindable values already equal these defaults.
            Title = string.Empty;
            ShowBackIcon = false;
            ShowEditIcon = false;
            ShowFilterIcon = false;
            ShowDeleteIcon = false;
            ShowSearchIcon = false;
            ShowMenuIcon = false;
            ShowLoginIcon = false;

            #endregion
         }
         catch (Exception)
         {
         }
      }

      #endregion

      #region events&Events

      /// <summary>
      /// Checks Menu, then Back, then Login, and runs only the first one that is on. Example:
      /// setting ShowBackIcon to true and then ShowMenuIcon to true shows icn_menu, and a tap runs
      /// the menu action. In the other order the image is icn_back, but the tap still runs the menu
      /// action. With none on, the tap is ignored.
      /// </summary>
      void FirstColumnButton_Tapped(object sender, EventArgs e)
      {
         if (ShowMenuIcon)
         {
            MenuButtonTapped();
            return;
         }

         if (ShowBackIcon)
         {
            BackButtonTapped();
            return;
         }

         if (ShowLoginIcon)
         {
            LoginButtonTapped();
            return;
         }
      }

      /// <summary>
      /// Routes the third column the same way, in the order Edit, Filter, Delete. Example: setting
      /// ShowFilterIcon to true and then false leaves icn_filter visible, but a tap finds no flag
      /// on and does nothing.
      /// </summary>
      void ThirdColumnButton_Tapped(object sender, EventArgs e)
      {
         if (ShowEditIcon)
         {
            EditButtonTapped();
            return;
         }

         if (ShowFilterIcon)
         {
            FilterButtonTapped();
            return;
         }

         if (ShowDeleteIcon)
         {
            DeleteButtonTapped();
            return;
         }
      }

      void SearchButton_Tapped(object sender, EventArgs e)
      {
         // Show Search UI
         SearchButtonClickedCommand?.Execute(null);

         // SearchButtonClickedCommand has already run with a null argument by the time the view
         // becomes visible.
         SearchView.IsVisible = true;

         // Focus is requested from a background task after a 400 ms wait, so this handler returns
         // at once. The Focus call itself is sent back to the main thread, where UI elements must
         // be touched.
         Task.Run(async () =>
         {
            await Task.Delay(400);
            Device.BeginInvokeOnMainThread(() =>
            {
               EntrySearch.Focus();
            });
         });
      }

      /// <summary>
      /// Raised when the user confirms the entry, for example with the keyboard's return key. It
      /// passes the current text to OnSearchCommand.
      /// </summary>
      void SearchEntry_Completed(object sender, EventArgs e)
      {
         OnStartSearchAction();
      }

      void CloseSearchButton_Tapped(object sender, EventArgs e)
      {
         // Close Search UI
         EntrySearch.Unfocus();
         // Clearing text that was not empty also raises EntrySearch_TextChanged, so
         // OnSearchTextChangedCommand sees the empty string before the view is hidden.
         EntrySearch.Text = string.Empty;

         SearchView.IsVisible = false;

         // OnSearchCommand then runs with the empty text, so closing the search acts as a search
         // for nothing.
         OnStartSearchAction();
      }

      private void BackButtonTapped()
      {
         BackButtonCommand?.Execute(null);
      }

      private void FilterButtonTapped()
      {
         // Filter and delete taps are ignored while the search view is open; edit taps are not.
         if (SearchView.IsVisible)
            return;

         FilterButtonCommand?.Execute(null);
      }

      private void DeleteButtonTapped()
      {
         if (SearchView.IsVisible)
            return;
         // A null DeleteButtonCommand gives null here, which is not true, so the method returns. A
         // bound command also runs only when CanExecute(null) allows it.
         if (DeleteButtonCommand?.CanExecute(null) != true)
            return;

         DeleteButtonCommand?.Execute(null);
      }

      private void EditButtonTapped()
      {
         EditButtonCommand?.Execute(EditButtonCommandParameter);
      }

      private void MenuButtonTapped()
      {
         // A bound menu command takes precedence. Otherwise a MenuDrawerClick message is sent with
         // EventArgs.Empty as sender, so only subscribers registered for that message name with
         // sender type EventArgs receive it.
         if (MenuButtonCommand != null)
         {
            MenuButtonCommand?.Execute(null);
            return;
         }

         MessagingCenter.Send(EventArgs.Empty, "MenuDrawerClick");
      }

      private void LoginButtonTapped()
      {
         LoginButtonCommand?.Execute(null);
      }

      static void ShowFilterIconPropertyChanged(BindableObject bindable, object oldValue, object newValue)
      {
         var topBar = (JuryTopBar)bindable;
         if ((bool)newValue == true)
         {
            topBar.ThirdColumnImage = "icn_filter";
         }
      }

      static void ShowDeleteIconPropertyChanged(BindableObject bindable, object oldValue, object newValue)
      {
         var topBar = (JuryTopBar)bindable;
         if ((bool)newValue == true)
         {
            topBar.ThirdColumnImage = "icn_clear";
         }
      }

      /// <summary>
      /// This is the only flag callback that clears its column: false sets ThirdColumnImage to
      /// null, removing the image even if filter or delete had set it. The ShowEditIcon CLR setter
      /// does not clear the image itself, but this callback still runs through SetValue whenever
      /// the value changes.
      /// </summary>
      static void ShowEditIconPropertyChanged(BindableObject bindable, object oldValue, object newValue)
      {
         var topBar = (JuryTopBar)bindable;
         if ((bool)newValue == true)
         {
            topBar.ThirdColumnImage = "icn_edit";
         }
         else
         {
            topBar.ThirdColumnImage = null;
         }
      }

      static void ShowSearchIconPropertyChanged(BindableObject bindable, object oldValue, object newValue)
      {
          // Mirrors the CLR setter, so ImageSearch also follows bound values.
          var topBar = (JuryTopBar)bindable;
          topBar.ImageSearch.IsVisible = (bool)newValue;

      }
      static void ShowBackIconVisiblePropertyChanged(BindableObject bindable, object oldValue, object newValue)
      {
         var topBar = (JuryTopBar)bindable;
         if ((bool)newValue == true)
         {
            topBar.FirstColumnImage = "icn_back";
         }

      }

      /// <summary>
      /// Casts straight to string, so a null title gives the label null text.
      /// </summary>
      static void TitilePropertyChanged(BindableObject bindable, object oldValue, object newValue)
      {
         var topBar = (JuryTopBar)bindable;
         topBar.LabelTitle.Text = (string)newValue;
      }

      static void FirstColumnImagePropertyChanged(BindableObject bindable, object oldValue, object newValue)
      {
         var topBar = (JuryTopBar)bindable;
         topBar.ImageFirstColumn.Source = (string)newValue;
      }

      static void ThirdColumnImagePropertyChanged(BindableObject bindable, object oldValue, object newValue)
      {
         var topBar = (JuryTopBar)bindable;
         topBar.ImageThirdColumn.Source = (string)newValue;
      }

      static void ShowMenuIconVisiblePropertyChanged(BindableObject bindable, object oldValue, object newValue)
      {
         var topBar = (JuryTopBar)bindable;
         if ((bool)newValue == true)
         {
            topBar.FirstColumnImage = "icn_menu";
         }
      }

      static void ShowLoginIconVisiblePropertyChanged(BindableObject bindable, object oldValue, object newValue)
      {
         var topBar = (JuryTopBar)bindable;
         if ((bool)newValue == true)
         {
            topBar.FirstColumnImage = "icn_login";
         }
      }

      /// <summary>
      /// Shared by the Completed and close handlers. The argument is the entry's current text,
      /// which may be empty.
      /// </summary>
      void OnStartSearchAction()
      {
         OnSearchCommand?.Execute(EntrySearch.Text);
      }

      private void EntrySearch_TextChanged(object sender, TextChangedEventArgs e)
      {
         // Runs on every text change, including changes made from code such as the clear on close.
         OnSearchTextChangedCommand?.Execute(EntrySearch.Text);
      }

      /// <summary>
      /// Public so a hosting page can dismiss the keyboard without closing the search view or
      /// changing its text.
      /// </summary>
      public void UnfocusSearchEntry()
      {
         EntrySearch.Unfocus();
      }

      #endregion
   }
}
