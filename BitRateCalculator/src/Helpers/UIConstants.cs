using Xamarin.Forms;

namespace BitRateCalculator.Helpers
{
    /// <summary>
    /// Spacing shared by the pages' layouts.
    /// </summary>
    public static class UIConstants
    {
        /// <summary>
        /// Margin around a page's content.
        /// </summary>
        public static readonly Thickness ContentSpacing = new Thickness(15, 10);

        /// <summary>
        /// Height of the row between two options.
        /// </summary>
        public static readonly GridLength InterOptionSpacing = new GridLength(20);
    }
}
