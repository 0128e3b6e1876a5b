namespace BitRateCalculator.Services.Dependency
{
    /// <summary>
    /// The versions the info page shows, implemented by the platform head.
    /// </summary>
    public interface IAppVersionNumber
    {
        string GetVersionNumber();

        string GetBitrateStdVersion();
    }
}
