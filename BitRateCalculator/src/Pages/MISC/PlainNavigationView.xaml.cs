/*
 * Code-behind for a XAML-compiled navigation view: the constructor loads the markup, and the
 * Show_Info_Page event handler has an empty body.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BitRateCalculator.Pages.MISC
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PlainNavigationView : ContentView
    {
        public PlainNavigationView()
        {
            InitializeComponent();
        }

        void Show_Info_Page(object sender, EventArgs e)
        {
        }
    }
}
