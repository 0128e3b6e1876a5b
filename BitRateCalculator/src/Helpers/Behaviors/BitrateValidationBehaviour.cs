using System.Globalization;
using Xamarin.Forms;

namespace BitRateCalculator.Helpers.Behaviors
{
    /// <summary>
    /// Keeps a bit rate entry's text a number, whole when the unit beside it (BitrateModifier) is
    /// bit/s, by putting back the last valid text. An empty text is left for the page's validation.
    /// </summary>
    public class BitrateValidationBehaviour : Behavior<Entry>
    {
        public static readonly BindableProperty BitrateModifierProperty =
            BindableProperty.Create(nameof(BitrateModifier), typeof(string), typeof(BitrateValidationBehaviour), "bit/s");

        public string BitrateModifier
        {
            get { return (string)GetValue(BitrateModifierProperty); }
            set { SetValue(BitrateModifierProperty, value); }
        }

        protected override void OnAttachedTo(Entry entry)
        {
            entry.TextChanged += OnTextChanged;
            base.OnAttachedTo(entry);
        }

        protected override void OnDetachingFrom(Entry entry)
        {
            entry.TextChanged -= OnTextChanged;
            base.OnDetachingFrom(entry);
        }

        private void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            NumberStyles style = BitrateModifier == "bit/s" ? NumberStyles.None : NumberStyles.AllowDecimalPoint;
            if (!string.IsNullOrEmpty(e.NewTextValue) && !double.TryParse(e.NewTextValue, style, CultureInfo.CurrentCulture, out _))
            {
                ((Entry)sender).Text = e.OldTextValue;
            }
        }
    }
}
