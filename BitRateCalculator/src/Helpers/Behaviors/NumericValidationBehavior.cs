using System.Globalization;
using Xamarin.Forms;

namespace BitRateCalculator.Helpers.Behaviors
{
    /// <summary>
    /// Keeps an entry's text a number (whole unless AllowDecimal) within MinValue and MaxValue by
    /// putting back the last valid text, with an alert. An empty text is left for the page's
    /// validation.
    /// </summary>
    public class NumericValidationBehavior : Behavior<Entry>
    {
        public static readonly BindableProperty MinValueProperty =
            BindableProperty.Create(nameof(MinValue), typeof(double), typeof(NumericValidationBehavior), double.MinValue);

        public static readonly BindableProperty MaxValueProperty =
            BindableProperty.Create(nameof(MaxValue), typeof(double), typeof(NumericValidationBehavior), double.MaxValue);

        public static readonly BindableProperty AllowDecimalProperty =
            BindableProperty.Create(nameof(AllowDecimal), typeof(bool), typeof(NumericValidationBehavior), false);

        public double MinValue
        {
            get { return (double)GetValue(MinValueProperty); }
            set { SetValue(MinValueProperty, value); }
        }

        public double MaxValue
        {
            get { return (double)GetValue(MaxValueProperty); }
            set { SetValue(MaxValueProperty, value); }
        }

        public bool AllowDecimal
        {
            get { return (bool)GetValue(AllowDecimalProperty); }
            set { SetValue(AllowDecimalProperty, value); }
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
            if (string.IsNullOrEmpty(e.NewTextValue) || IsValid(e.NewTextValue))
            {
                return;
            }
            ((Entry)sender).Text = e.OldTextValue;
            Globals.ShortAlert("Alert! " + e.NewTextValue + " is not allowed here.");
        }

        private bool IsValid(string text)
        {
            NumberStyles style = AllowDecimal ? NumberStyles.AllowDecimalPoint : NumberStyles.None;
            if (!double.TryParse(text, style, CultureInfo.CurrentCulture, out double value) || value > MaxValue)
            {
                return false;
            }
            // A number below the minimum stays while more digits can still bring it into range,
            // as 1 on the way to 16.
            double low = value, high = value;
            while (value > 0 && high < MinValue && low <= MaxValue)
            {
                low *= 10;
                high = high * 10 + 9;
            }
            return value >= MinValue || (value > 0 && low <= MaxValue);
        }
    }
}
