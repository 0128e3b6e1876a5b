using System;

using Xamarin.Forms;

namespace BitRateCalculator.Converters
{
    /// <summary>
    /// ListView converter that highlights selected cell
    /// https://forums.xamarin.com/discussion/27855/listview-itemselected-how-to-highlight-a-selected-item
    /// </summary>
    public class ListViewSelectionIndicationConverter : IMultiValueConverter
    {
        public Object Convert(Object[] values, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            // A null array yields null instead of false.
            if (values == null)
                return null;
            // True only when values[1] is a string that matches values[0].ToString() exactly,
            // compared ordinally and case-sensitively; a cleared or unset selection gives false.
            return values[1] is String selected && values[0] != null && selected.Equals(values[0].ToString());
        }

        public Object [] ConvertBack(Object value, Type [] targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            return new Object[] { 0 };
        }
    }

    /// <summary>
    /// https://stackoverflow.com/questions/24235500/how-to-turn-bool-into-color-in-x-amarin-forms-with-xaml
    /// </summary>
    public class BoolToColorConverter : IValueConverter
    {
        public Object Convert(Object value, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
                return null;
            // The value must be a bool: true (a read feed) gives light gray, false white.
            return (bool)value ? Color.LightGray : Color.White;
        }

        public Object ConvertBack(Object value, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            return new Object();
        }
    }
}
