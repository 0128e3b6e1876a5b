using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BitRateCalculator.Extensions
{
    /// <summary>
    /// Gives the string of the key Text from Properties.Resources in the app's culture.
    /// </summary>
    [ContentProperty("Text")]
    public class TranslateExtension : IMarkupExtension
    {
        public string Text { get; set; }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            return Properties.Resources.ResourceManager.GetString(Text, Properties.Resources.Culture) ?? Text;
        }
    }
}
