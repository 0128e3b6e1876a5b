/*
 * Shows Android toast messages as the platform implementation of the alert interface, registered
 * with the Xamarin.Forms dependency service by the assembly attribute below.
 */
using Android.App;
using Android.Widget;
using BitRateCalculator.Droid;
using BitRateCalculator.Helpers.Alerts;

[assembly: Xamarin.Forms.Dependency(typeof(AndroidAlerts))]
namespace BitRateCalculator.Droid
{
    public class AndroidAlerts : IAlertMessage
    {
        public void LongAlert(string message)
        {
            // Cuts the text to at most 100 characters; Math.Min keeps Substring in range, so a
            // 40-character message is shown whole.
            string toastMessage = message.Substring(0, System.Math.Min(100, message.Length));
            Toast.MakeText(Application.Context, toastMessage, ToastLength.Long).Show();
        }

        public void ShortAlert(string message)
        {
            Toast.MakeText(Application.Context, message, ToastLength.Short).Show();
        }
    }
}
