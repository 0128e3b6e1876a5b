using BitRateCalculator.CustomElements;
using BitRateCalculator.CustomElements.LIN;
using BitRateCalculator.Extensions;
using BitRateCalculator.Helpers.Adapters;
using BitRateCalculator.Helpers.Behaviors;
using BitRateCalculator.Helpers.BTR;
using BitRateCalculator.Helpers.Command;
using BitRateCalculator.Helpers.DeviceDetectHelper;
using BitRateCalculator.Helpers.Enum;
using BitRateCalculator.Helpers.Extensions;
using BitRateCalculator.Helpers.ViewModel;
using BitRateCalculator.Pages.MISC;
using Plugin.Settings;
using Plugin.Settings.Abstractions;
using Roamer;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Xaml.Diagnostics;

namespace BitRateCalculator.Pages.CANFD
{
	[XamlCompilation (XamlCompilationOptions.Compile)]
	public partial class Page5_CANFD_Page : ContentPage
	{
		public Page5_CANFD_Page()
		{
			this.InitializeComponent ();
			// Bindings declared in the XAML resolve against this view model.
			this.BindingContext = new AdvancedViewModel ();
		}

		#region ___________ Methods ___________

		/// <summary>
		/// Returns the same view so a binding can be set inside a collection initializer, since
		/// SetBinding returns nothing.
		/// </summary>
		private static T WithBinding<T> (T view, BindableProperty property, string path) where T : BindableObject
		{
			view.SetBinding (property, path);
			return view;
		}

		private DataTemplate LoadDataTemplate ()
		{
			// The factory runs once per item, so each row gets its own views bound to that item's
			// properties. On Android the negative margins remove 20 units of space below the title
			// and 2 above and below each row. iOS gets no such overlap.
			return new DataTemplate (() => new StackLayout () {
				Orientation = StackOrientation.Vertical,
				Children = {
					WithBinding (new StackLayout () {
						Children = {
							WithBinding (new Label () {
								FontSize = 15,
								FontAttributes = FontAttributes.Bold
							}, Label.TextProperty, "DetailsTitle")
						},
						Margin = new OnPlatform<Thickness> () {
							iOS = new Thickness (10, 10, 10, 0),
							Android = new Thickness (10, 10, 10, -20)
						}
					}, VisualElement.IsVisibleProperty, "IsDetailsTitleVisible"),
					new StackLayout () {
						Orientation = StackOrientation.Horizontal,
						Children = {
							WithBinding (new Label () {
								FontSize = 14,
								HorizontalOptions = LayoutOptions.StartAndExpand,
								Margin = new Thickness (20, 0, 0, 0)
							}, Label.TextProperty, "LabelText"),
							WithBinding (new Label () {
								FontSize = 14,
								HorizontalOptions = LayoutOptions.EndAndExpand,
								Margin = new Thickness (0, 0, 20, 0)
							}, Label.TextProperty, "LabelValue")
						},
						Margin = new OnPlatform<Thickness> () {
							iOS = new Thickness (0, 0, 0, 0),
							Android = new Thickness (0, -2, 0, -2)
						}
					}
				}
			});
		}
		#endregion
	}
}
