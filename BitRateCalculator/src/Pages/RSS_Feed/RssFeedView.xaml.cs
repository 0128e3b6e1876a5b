using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BitRateCalculator.Pages.RSS_Feed
{
    [XamlCompilation (XamlCompilationOptions.Compile)]
	public partial class RssFeedView : ContentPage
    {
        public RssFeedView ()
		{
			InitializeComponent ();
		}

        private void OnGOTOSiteClicked(object sender, EventArgs e)
        {
            // Uses the tapped cell's item, whichever row is selected; Uri throws on null or
            // relative links.
            Device.OpenUri(new Uri(((RssItem)((BindableObject)sender).BindingContext).Link));
        }
    }
}
