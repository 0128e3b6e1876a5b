using System;
using System.Globalization;
using System.Threading;
using BitRateCalculator.Droid;
using BitRateCalculator.Helpers.Localization;
using Java.Util;

[assembly: Xamarin.Forms.Dependency(typeof(Localize))]
namespace BitRateCalculator.Droid
{
    public class Localize : ILocalize
    {
        /// <summary>
        /// Never returns null: an unknown culture falls back first to its language, then to
        /// English.
        /// </summary>
        public CultureInfo GetCurrentCultureInfo()
        {
            string androidLanguage = "en";  // Default language in English (for now)
            Locale androidLocale = Locale.Default;
            // Java renders locales like "en_US", so the underscore becomes a hyphen for .NET to
            // parse "en-US".
            androidLanguage = AndroidToDotnetLanguage(androidLocale.ToString().Replace("_", "-")); // Related to bug https://bugzilla.xamarin.com/show_bug.cgi?id=28635
            CultureInfo cultureInfo = null;

            try
            {
                cultureInfo = new CultureInfo(androidLanguage);
            }
            catch (CultureNotFoundException)
            {
                // Android locale not valid .NET culture (eg. "en-ES" : English in Spain)
                // fallback to first characters, in this case "en"
                try
                {
                    // Second try uses only the language code, e.g. "en-ES" falls back to "en",
                    // while "gsw" maps to "de-CH".
                    var fallback = ToDotnetFallbackLanguage(new PlatformCulture(androidLanguage));
                    cultureInfo = new CultureInfo(fallback);
                }
                catch (CultureNotFoundException)
                {
                    // Android language not valid .NET culture, falling back to English
                    cultureInfo = new CultureInfo("en");
                }
            }

            return cultureInfo;
        }

        /// <summary>
        /// Sets formatting and resource culture for the calling thread only; other threads keep
        /// theirs.
        /// </summary>
        public void SetLocale(CultureInfo ci)
        {
            Thread.CurrentThread.CurrentCulture = ci;
            Thread.CurrentThread.CurrentUICulture = ci;
        }

        /// <summary>
        /// Map Android Languages to languages used in ressources
        /// </summary>
        /// <returns>The language to dotnet language.</returns>
        /// <param name="androidLanguage">Android language.</param>
        string AndroidToDotnetLanguage(string androidLanguage)
        {
            var netLanguage = androidLanguage;
            //certain languages need to be converted to CultureInfo equivalent
            switch (androidLanguage)
            {
                case "ms-BN":   //"Malaysian (Brunei)" not supported .NET culture
                case "ms-MY":   //"Malaysian (Malaysia)" not supported .NET culture
                case "ms-SG":   //"Malaysian (Singapore)" not supported .NET culture
                    netLanguage = "ms"; // closest supported
                    break;
                // Java still reports Indonesian with the old "in" code.
                case "in-ID":  // "Indonesian (Indonesia)" has different code in  .NET 
                    netLanguage = "id-ID"; // correct code for .NET
                    break;
                case "gsw-CH":  // "Schwiizertüütsch (Swiss German)" not supported .NET culture
                    netLanguage = "de-CH"; // closest supported
                    break;
            }
            return netLanguage;
        }

        /// <summary>
        /// If Android can't find a matching culture in .NET, try it's second language identifier. For example, if "pt-BR" is not found, then use "pt"
        /// </summary>
        /// <returns>The dotnet fallback language.</returns>
        /// <param name="platCulture">Plat culture.</param>
        string ToDotnetFallbackLanguage(PlatformCulture platCulture)
        {
            var netLanguage = platCulture.LanguageCode; // use the first part of the identifier (two chars, usually);

            // Only "gsw" needs a full culture; every other code is returned as is.
            switch (platCulture.LanguageCode)
            {
                case "gsw":
                    netLanguage = "de-CH"; // equivalent to German (Switzerland) for this app
                    break;
            }
            return netLanguage;
        }
    }
}
