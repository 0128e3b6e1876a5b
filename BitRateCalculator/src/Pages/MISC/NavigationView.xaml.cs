/*
 * Navigation bar view whose info button pushes the info page onto the navigation stack.
 * InfoVisible both shows or hides that button and decides whether its click handler acts.
 */
using BitRateCalculator.Pages.RSS_Feed;
using GalaSoft.MvvmLight;
using System;
using System.Net.Http;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Plugin.Settings.Abstractions;
using Plugin.Settings;
using BitRateCalculator.Helpers;
using BitRateCalculator.Services.Dependency;

using static System.Console;


namespace BitRateCalculator.Pages.MISC
{
  [XamlCompilation(XamlCompilationOptions.Compile)]			// Controls whether or not the type's XAML is pre-compiled (saving startup time so it doesn't need to be parsed)
  public partial class NavigationView : ContentView 
	{
    private bool infoButtonVisible = true;

    public NavigationView()
    {
      InitializeComponent();
    }


    /// <summary>
    /// Does nothing while InfoVisible is false.
    /// </summary>
    void Show_Info_Page(object sender, EventArgs e)
    {
      if (infoButtonVisible)
      {
        // Don't push the info page twive
        var pages = Navigation.NavigationStack;
        // Only the top page is checked, so repeated taps while the info page is showing push
        // nothing new.
        if (pages[pages.Count - 1].GetType() != typeof(PEAK_Info_View))  Navigation.PushAsync(new PEAK_Info_View());
      }
    }
    
 
    public bool InfoVisible
    {
      get { return infoButtonVisible; }
      set 
      { 
        infoButtonVisible = value;
        // Hiding the button directly keeps the visible state in step with the click guard above.
        InfoButton.IsVisible = infoButtonVisible;
      }
    }

    /// <summary>
    /// Attached bindable property named InfoVisible, defaulting to false, with two-way binding.
    /// </summary>
    public static readonly BindableProperty InfoVisibleProp =
    BindableProperty.CreateAttached("InfoVisible", typeof(bool), typeof(NavigationView), false, BindingMode.TwoWay);


  }
}
