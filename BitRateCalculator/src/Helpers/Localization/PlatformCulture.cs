namespace BitRateCalculator.Helpers.Localization
{
    /// <summary>
    /// A platform culture name such as "gsw-CH", split to find its language.
    /// </summary>
    public class PlatformCulture
    {
        public PlatformCulture(string platformCultureString)
        {
            LanguageCode = platformCultureString.Split('-')[0];
        }

        public string LanguageCode { get; }
    }
}
