/*
 * Lays out a page in code as a header view on top and a container view that fills the rest of the
 * height. Four bindable properties pass their values to these inner views through change
 * callbacks, so pages set the header, body, padding and background through the properties rather
 * than through the grid. The container's background follows the "PageBackgroundColor" resource.
 */
using Xamarin.Forms;

namespace JuryApp.Views.Base
{
    /// <summary>
    /// Page with a header area on top and a container area below it; the container gets the page's
    /// content padding and background colour.
    /// </summary>
    public class JuryBasePage : BaseView
    {
        /// <summary>
        /// Each callback casts the bindable back to the page and copies the new value into an inner
        /// view. The callbacks run only when a value changes, so default values never reach the
        /// inner views this way.
        /// </summary>
        public static readonly BindableProperty HeaderContentProperty =
            BindableProperty.Create(nameof(HeaderContent), typeof(View), typeof(JuryBasePage), null,
                propertyChanged: (bindable, oldValue, newValue) => ((JuryBasePage)bindable)._headerView.Content = (View)newValue);

        public static readonly BindableProperty ContainerContentProperty =
            BindableProperty.Create(nameof(ContainerContent), typeof(View), typeof(JuryBasePage), null,
                propertyChanged: (bindable, oldValue, newValue) => ((JuryBasePage)bindable)._containerView.Content = (View)newValue);

        public static readonly BindableProperty ContentPaddingProperty =
            BindableProperty.Create(nameof(ContentPadding), typeof(Thickness), typeof(JuryBasePage), new Thickness(16, 0),
                propertyChanged: (bindable, oldValue, newValue) => ((JuryBasePage)bindable)._containerView.Padding = (Thickness)newValue);

        public static readonly BindableProperty ContentBackgroundColorProperty =
            BindableProperty.Create(nameof(ContentBackgroundColor), typeof(Color), typeof(JuryBasePage), Color.Default,
                propertyChanged: (bindable, oldValue, newValue) => ((JuryBasePage)bindable)._containerView.BackgroundColor = (Color)newValue);

        readonly ContentView _headerView;
        readonly ContentView _containerView;

        public JuryBasePage()
        {
            _headerView = new ContentView();
            // The default padding is copied here because the change callback does not fire for the
            // default of 16 on the left and right and 0 on the top and bottom.
            _containerView = new ContentView { Padding = ContentPadding };

            var grid = new Grid { RowSpacing = 0, ColumnSpacing = 0 };
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            // The auto row takes the header's height and the star row gives the container all the
            // remaining height; zero spacing keeps the two rows flush.
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            Grid.SetRow(_containerView, 1);
            // _headerView stays in row 0, which is the default row.
            grid.Children.Add(_headerView);
            grid.Children.Add(_containerView);
            Content = grid;

            // Ties the background to the app resource, so it also follows later changes to that
            // resource.
            SetDynamicResource(ContentBackgroundColorProperty, "PageBackgroundColor");
        }

        public View HeaderContent
        {
            get => (View)GetValue(HeaderContentProperty);
            set => SetValue(HeaderContentProperty, value);
        }

        public View ContainerContent
        {
            get => (View)GetValue(ContainerContentProperty);
            set => SetValue(ContainerContentProperty, value);
        }

        public Thickness ContentPadding
        {
            get => (Thickness)GetValue(ContentPaddingProperty);
            set => SetValue(ContentPaddingProperty, value);
        }

        public Color ContentBackgroundColor
        {
            get => (Color)GetValue(ContentBackgroundColorProperty);
            set => SetValue(ContentBackgroundColorProperty, value);
        }
    }
}
