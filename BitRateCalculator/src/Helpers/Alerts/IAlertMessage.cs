namespace BitRateCalculator.Helpers.Alerts
{
    /// <summary>
    /// Short messages shown over the app, implemented by the platform head.
    /// </summary>
    public interface IAlertMessage
    {
        void LongAlert(string message);

        void ShortAlert(string message);
    }
}
