using System.Globalization;

namespace BitRateCalculator.Helpers.Localization
{
    /// <summary>
    /// The phone's culture, implemented by the platform head.
    /// </summary>
    public interface ILocalize
    {
        CultureInfo GetCurrentCultureInfo();

        void SetLocale(CultureInfo ci);
    }
}
