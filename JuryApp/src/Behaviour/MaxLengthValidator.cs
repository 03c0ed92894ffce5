/*
 * Trims an Entry's or Editor's text to MaxLength on every TextChanged. The two empty subclasses
 * give XAML a non-generic type for each control.
 */
using Xamarin.Forms;

namespace JuryApp.Behaviour
{
    /// <summary>
    /// Cuts the input's text back to MaxLength characters whenever it grows past it.
    /// </summary>
    public class MaxLengthValidator<T> : Behavior<T> where T : InputView
    {
        public int MaxLength { get; set; }

        protected override void OnAttachedTo(T bindable)
        {
            base.OnAttachedTo(bindable);
            bindable.TextChanged += OnTextChanged;
        }

        protected override void OnDetachingFrom(T bindable)
        {
            bindable.TextChanged -= OnTextChanged;
            base.OnDetachingFrom(bindable);
        }

        void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            // Writing the shortened text raises TextChanged again, which then passes at exactly
            // MaxLength. A MaxLength of 0, the default, empties any input, and a negative value
            // makes Substring throw.
            if (e.NewTextValue != null && e.NewTextValue.Length > MaxLength)
            {
                ((T)sender).Text = e.NewTextValue.Substring(0, MaxLength);
            }
        }
    }

    public class EntryMaxLengthValidator : MaxLengthValidator<Entry>
    {
    }

    public class EditorMaxLengthValidator : MaxLengthValidator<Editor>
    {
    }
}
