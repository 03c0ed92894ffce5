/*
 * A tappable check control: a two-column grid holds an image on the left and a label on the right.
 * Tapping flips the nullable Checked value, but only while the control is enabled. The bindable
 * Checked, Text and TextStyle properties pass their new values to the image source, the label text
 * and the label style through static change callbacks. Assigning Checked or Text through the CLR
 * properties also raises CheckedChanged or TextChanged, and a tap raises Clicked after the toggle.
 */
using System;
using Xamarin.Forms;

namespace JuryApp.Controls
{
    
    public class JuryAppRadioBox : ContentView
    {
        /// <summary>
        /// Two-way by default, so a toggle from a tap is written back to a bound source. The
        /// default is null until the constructor assigns false.
        /// </summary>
        public static BindableProperty CheckedProperty = BindableProperty.Create(
            propertyName: "Checked",
            returnType: typeof(bool?),
            declaringType: typeof(JuryAppRadioBox),
            defaultValue: default(string),
            defaultBindingMode: BindingMode.TwoWay,
            propertyChanged: CheckedValueChanged);
        

        public static BindableProperty TextProperty = BindableProperty.Create(
            propertyName: "Text",
            returnType: typeof(string),
            declaringType: typeof(JuryAppRadioBox),
            defaultValue: default(string),
            defaultBindingMode: BindingMode.TwoWay,
            propertyChanged: TextValueChanged);
        
        protected Grid ContentGrid;
        protected ContentView ContentContainer;

        public Label TextContainer;
        
        protected Image ImageContainer;

        public static readonly BindableProperty TextStyleProperty =
          BindableProperty.Create(nameof(TextStyle), typeof(Style), typeof(JuryAppRadioBox), propertyChanged: TextStylePropertyChanged);

        public Style TextStyle
        {
            get { return (Style)GetValue(TextStyleProperty); }
            set { SetValue(TextStyleProperty, value); }
        }

        /// <summary>
        /// A value that arrives through a binding calls SetValue directly and skips this setter.
        /// CheckedChanged therefore fires only on assignments through this property, and it fires
        /// on every one of them, even when the same value is assigned again.
        /// </summary>
        public bool? Checked
        {
            get
            {
                return (bool?)GetValue(CheckedProperty);
            }
            set
            {
                SetValue(CheckedProperty, value);
                OnPropertyChanged("Checked");
                RaiseCheckedChanged();

            }
        }
        public Image Image
        {
            get { return ImageContainer; }
            set { ImageContainer = value; }
        }
        public string Text
        {
            get
            {
                return (string)GetValue(TextProperty);
            }
            set
            {
                SetValue(TextProperty, value);
                OnPropertyChanged("Text");
                RaiseTextChanged();

            }
        }
        /// <summary>
        /// Kept in its own field and copied to the base property. A disabled control is drawn at
        /// half opacity, and the tap handler ignores taps while this is false.
        /// </summary>
        public bool IsEnabled
        {
            get
            {
                return _IsEnabled;
            }
            set
            {
                _IsEnabled = value;
                OnPropertyChanged("IsEnabled");
                Opacity = value ? 1 : 0.5;
                base.IsEnabled = value;
            }
        }
        private bool _IsEnabled = true;


        /// <summary>
        /// Picks the image from the new value: true shows btn_check.png, while false and null both
        /// show btn_check_active.png.
        /// </summary>
        private static void CheckedValueChanged(BindableObject bindable, object oldValue, object newValue) {
            if (newValue != null && (bool)newValue)
            {
                ((JuryAppRadioBox)bindable).Image.Source = "btn_check.png";
            }
            else
            {
                ((JuryAppRadioBox)bindable).Image.Source = "btn_check_active.png";
            }
        }

        /// <summary>
        /// Needs the label built in the constructor, since the new text is passed straight to it.
        /// </summary>
        private static void TextValueChanged(BindableObject bindable, object oldValue, object newValue) {
            ((JuryAppRadioBox)bindable).TextContainer.Text = (string)newValue;
        }

        private static void TextStylePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ((JuryAppRadioBox)bindable).TextContainer.Style = (Style)newValue;
        }

        private void RaiseCheckedChanged()
        {
            CheckedChanged?.Invoke(this, EventArgs.Empty);
        }

        public event EventHandler CheckedChanged;

        public event EventHandler Clicked;

        public JuryAppRadioBox() : base()
        {
            var tap = new TapGestureRecognizer();
            tap.Tapped += TapGestureOnTapped;
            this.GestureRecognizers.Add(tap);


            ContentGrid = new Grid()
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            // The Auto column sizes itself to the image, and the star column gives the label the
            // remaining width.
            ContentGrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Auto) });
            ContentGrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });
            ContentGrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1, GridUnitType.Auto) });

            ImageContainer = new Image()
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Start
            };
            ContentGrid.Children.Add(ImageContainer);

            ContentContainer = new ContentView()
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetColumn(ContentContainer, 1);

            TextContainer = new Label()
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                Margin = new Thickness(10, 0, 0, 0),
                LineBreakMode = LineBreakMode.NoWrap
            };

            ContentContainer.Content = TextContainer;
            ContentGrid.Children.Add(ContentContainer);

            Content = ContentGrid;
            // Set before Checked is assigned. Because Checked then changes from null to false, the
            // change callback replaces this source with btn_check_active.png.
            Image.Source = "btn_check.png";
            BackgroundColor = Color.Transparent;
            IsEnabled = true;
            // Must come after ImageContainer exists, because the change callback writes to
            // Image.Source.
            Checked = false;
        }

        private void TapGestureOnTapped(object sender, EventArgs eventArgs)
        {
            if (this.IsEnabled)
            {
                // If the value is null, negating it leaves it null, so taps only toggle once
                // Checked holds true or false. The setter raises CheckedChanged before Clicked is
                // raised below.
                Checked = !Checked;
                
                Clicked?.Invoke(this, new EventArgs());
            }
        }

        public event EventHandler TextChanged;
        private void RaiseTextChanged()
        {
            TextChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
