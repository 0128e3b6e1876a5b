/*
 * Builds a FlexCAN options page in code with three switch-gated input groups (a sample-point
 * range, a time-quanta range and a synchronisation jump width), a busy indicator and a Calculate
 * button. Page bindings resolve against the Page4_FlexCAN view model from the application's
 * "Locator" resource, so the entries write their text back to it and each switch's flag enables
 * its matching entries. Clicking Calculate sets IsLoadingResults on a view model from SimpleIoc
 * and runs CalculateBitRateValues. The results page is pushed only when that call returns true.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System;
using BitRateCalculator.Extensions;
using BitRateCalculator.Helpers;
using BitRateCalculator.Helpers.Behaviors;
using BitRateCalculator.Pages.CAN;
using BitRateCalculator.Pages.MISC;
using GalaSoft.MvvmLight.Ioc;

namespace BitRateCalculator.Pages.FlexCAN {
	
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class Page4_FlexCAN_Page : ContentPage {

		/// <summary>
		/// Shared by the option switches and the busy indicator so they keep one colour.
		/// </summary>
		private static readonly Color AccentColor = Color.FromHex("#C81E3C");

		/// <summary>
		/// These fields are set at the end of InitializeComponent, once every control exists.
		/// </summary>
		private Label chbSamplePointLabel;
		private Switch chbSamplePoint;
		private Label chbTimeQuantaLabel;
		private Switch chbTimeQuanta;
		private Label chbSjwLabel;
		private Switch chbSjw;
		private ActivityIndicator Spinner;

		public Page4_FlexCAN_Page() {
			InitializeComponent();
		}

		private async void onCalculateButtonClicked(object sender, EventArgs e) {
			// Errors become an alert here; an async void handler has no caller to catch them.
			try {
				// This comes from the IoC container, not from the page's BindingContext.
				var viewModel = SimpleIoc.Default.GetInstance<Page4_FlexCAN_ViewModel>();
				// The spinner's IsRunning and IsVisible are bound to this flag, so setting it
				// shows the indicator.
				viewModel.IsLoadingResults = true;
				// A false result leaves the page in place.
				if (viewModel.CalculateBitRateValues()) {
					await Navigation.PushAsync(new Page5_CAN_Config_Page());
					// Cleared only after the results page is pushed, so the spinner shows through
					// navigation.
					viewModel.IsLoadingResults = false;
				}
			}
			catch (Exception ex) {
				Globals.LongAlert("Calculation error: " + ex.Message);
			}
		}

		/// <summary>
		/// Builds the page in code. Every binding without an explicit source resolves against the
		/// Page4_FlexCAN view model taken from the locator.
		/// </summary>
		private void InitializeComponent() {
			object locator = Application.Current.Resources["Locator"];

			SetBinding(BindingContextProperty, new Binding("Page4_FlexCAN", source: locator));
			NavigationPage.SetTitleView(this, new NavigationView());

			var mainGrid = new Grid {
				BackgroundColor = Color.WhiteSmoke,
				Margin = UIConstants.ContentSpacing
			};
			mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			mainGrid.RowDefinitions.Add(new RowDefinition { Height = UIConstants.InterOptionSpacing });
			mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			mainGrid.RowDefinitions.Add(new RowDefinition { Height = UIConstants.InterOptionSpacing });
			mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			mainGrid.RowDefinitions.Add(new RowDefinition { Height = UIConstants.InterOptionSpacing });
			mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			mainGrid.RowDefinitions.Add(new RowDefinition());

			// Sample point
			var samplePointLayout = new StackLayout();

			var samplePointHeader = new Grid();
			samplePointHeader.ColumnDefinitions.Add(new ColumnDefinition());
			samplePointHeader.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
			var samplePointLabel = CreateTitleLabel("Nominal_Sample_Point_Title");
			samplePointHeader.Children.Add(samplePointLabel, 0, 0);
			var samplePointSwitch = CreateOptionSwitch("IsSamplePointChecked");
			samplePointHeader.Children.Add(samplePointSwitch, 1, 0);
			samplePointLayout.Children.Add(samplePointHeader);

			var samplePointRange = new Grid();
			samplePointRange.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
			samplePointRange.ColumnDefinitions.Add(new ColumnDefinition());
			samplePointRange.ColumnDefinitions.Add(new ColumnDefinition());
			samplePointRange.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
			samplePointRange.ColumnDefinitions.Add(new ColumnDefinition());
			samplePointRange.ColumnDefinitions.Add(new ColumnDefinition());
			samplePointRange.Children.Add(CreateValueLabel(Translate("From_Label_Text")), 0, 0);

			var samplePointFrom = new Entry {
				MaxLength = 3,
				VerticalOptions = LayoutOptions.StartAndExpand,
				WidthRequest = 80,
				FontSize = 18,
				HorizontalTextAlignment = TextAlignment.Center,
				Keyboard = Keyboard.Numeric
			};
			samplePointFrom.SetBinding(IsEnabledProperty, new Binding("IsSamplePointChecked"));
			samplePointFrom.SetBinding(Entry.TextProperty, new Binding("TxtSamplePointFrom", BindingMode.TwoWay));
			samplePointFrom.Behaviors.Add(new NumericValidationBehavior());
			samplePointRange.Children.Add(samplePointFrom, 1, 0);

			samplePointRange.Children.Add(CreateValueLabel("%"), 2, 0);
			samplePointRange.Children.Add(CreateValueLabel(Translate("To_Label_Text")), 3, 0);

			var samplePointTo = new Entry {
				VerticalOptions = LayoutOptions.StartAndExpand,
				WidthRequest = 80,
				FontSize = 18,
				MaxLength = 3,
				HorizontalTextAlignment = TextAlignment.Center,
				Keyboard = Keyboard.Numeric
			};
			samplePointTo.SetBinding(IsEnabledProperty, new Binding("IsSamplePointChecked"));
			samplePointTo.SetBinding(Entry.TextProperty, new Binding("TxtSamplePointTo", BindingMode.TwoWay));
			samplePointTo.Behaviors.Add(new NumericValidationBehavior());
			samplePointRange.Children.Add(samplePointTo, 4, 0);

			samplePointRange.Children.Add(CreateValueLabel("%"), 5, 0);
			samplePointLayout.Children.Add(samplePointRange);
			samplePointLayout.Children.Add(CreateInfoLabel("Nominal_Sample_Point_Description"));
			mainGrid.Children.Add(samplePointLayout, 0, 0);

			// Time quanta
			var timeQuantaLayout = new StackLayout();

			var timeQuantaHeader = new Grid();
			timeQuantaHeader.ColumnDefinitions.Add(new ColumnDefinition());
			timeQuantaHeader.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
			var timeQuantaLabel = CreateTitleLabel("Nominal_Bit_Duration_Title");
			timeQuantaHeader.Children.Add(timeQuantaLabel, 0, 0);
			var timeQuantaSwitch = CreateOptionSwitch("IsTimeQuantaChecked");
			timeQuantaHeader.Children.Add(timeQuantaSwitch, 1, 0);
			timeQuantaLayout.Children.Add(timeQuantaHeader);

			var timeQuantaRange = new Grid();
			timeQuantaRange.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
			timeQuantaRange.ColumnDefinitions.Add(new ColumnDefinition());
			timeQuantaRange.ColumnDefinitions.Add(new ColumnDefinition());
			timeQuantaRange.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
			timeQuantaRange.ColumnDefinitions.Add(new ColumnDefinition());
			timeQuantaRange.ColumnDefinitions.Add(new ColumnDefinition());
			timeQuantaRange.Children.Add(CreateValueLabel(Translate("From_Label_Text")), 0, 0);

			var timeQuantaFrom = new Entry {
				VerticalOptions = LayoutOptions.Center,
				MaxLength = 3,
				HorizontalTextAlignment = TextAlignment.Center,
				Keyboard = Keyboard.Numeric
			};
			timeQuantaFrom.SetBinding(IsEnabledProperty, new Binding("IsTimeQuantaChecked"));
			timeQuantaFrom.SetBinding(Entry.TextProperty, new Binding("TxtTimeQuantaFrom", BindingMode.TwoWay));
			timeQuantaFrom.Behaviors.Add(CreateRangeValidation(locator, "Page4_FlexCAN", "MinimumTimeQuanta", "MaximumTimeQuanta"));
			timeQuantaRange.Children.Add(timeQuantaFrom, 1, 0);

			timeQuantaRange.Children.Add(CreateValueLabel("tqs"), 2, 0);
			timeQuantaRange.Children.Add(CreateValueLabel(Translate("To_Label_Text")), 3, 0);

			var timeQuantaTo = new Entry {
				VerticalOptions = LayoutOptions.Center,
				HorizontalTextAlignment = TextAlignment.Center,
				MaxLength = 3,
				Keyboard = Keyboard.Numeric
			};
			timeQuantaTo.SetBinding(IsEnabledProperty, new Binding("IsTimeQuantaChecked"));
			timeQuantaTo.SetBinding(Entry.TextProperty, new Binding("TxtTimeQuantaTo", BindingMode.TwoWay));
			timeQuantaTo.Behaviors.Add(CreateRangeValidation(locator, "Page4_FlexCAN", "MinimumTimeQuanta", "MaximumTimeQuanta"));
			timeQuantaRange.Children.Add(timeQuantaTo, 4, 0);

			timeQuantaRange.Children.Add(CreateValueLabel("tqs"), 5, 0);
			timeQuantaLayout.Children.Add(timeQuantaRange);
			timeQuantaLayout.Children.Add(CreateInfoLabel("Nominal_Bit_Duration_Description"));
			mainGrid.Children.Add(timeQuantaLayout, 0, 2);

			// Synchronisation jump width
			var sjwLayout = new StackLayout();

			var sjwHeader = new Grid();
			sjwHeader.ColumnDefinitions.Add(new ColumnDefinition());
			sjwHeader.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
			var sjwLabel = CreateTitleLabel("SyncronisationJumpWidth_Title");
			sjwHeader.Children.Add(sjwLabel, 0, 0);
			var sjwSwitch = CreateOptionSwitch("IsSyncronisationJumpWidthChecked");
			sjwHeader.Children.Add(sjwSwitch, 1, 0);
			sjwLayout.Children.Add(sjwHeader);

			var sjwValue = new Grid();
			sjwValue.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
			sjwValue.ColumnDefinitions.Add(new ColumnDefinition());
			sjwValue.Children.Add(CreateValueLabel(Translate("Value_Text")), 0, 0);

			var sjwEntry = new Entry {
				MaxLength = 3,
				HorizontalOptions = LayoutOptions.Center,
				VerticalOptions = LayoutOptions.StartAndExpand,
				WidthRequest = 80,
				FontSize = 18,
				Keyboard = Keyboard.Numeric
			};
			sjwEntry.SetBinding(IsEnabledProperty, new Binding("IsSyncronisationJumpWidthChecked"));
			sjwEntry.SetBinding(Entry.TextProperty, new Binding("TxtSyncronisationJumpWidth", BindingMode.TwoWay));
			sjwEntry.Behaviors.Add(CreateRangeValidation(locator, "Page4_FlexCAN", "MinimumSyncronisationJumpWidth", "MaximumSyncronisationJumpWidth"));
			sjwValue.Children.Add(sjwEntry, 1, 0);

			sjwLayout.Children.Add(sjwValue);
			sjwLayout.Children.Add(CreateInfoLabel("SyncronisationJumpWidth_Description"));
			mainGrid.Children.Add(sjwLayout, 0, 4);

			// Busy indicator
			var spinner = new ActivityIndicator {
				BackgroundColor = Color.Transparent,
				Color = AccentColor,
				HorizontalOptions = LayoutOptions.CenterAndExpand,
				VerticalOptions = LayoutOptions.CenterAndExpand
			};
			spinner.SetBinding(ActivityIndicator.IsRunningProperty, new Binding("IsLoadingResults", BindingMode.TwoWay));
			spinner.SetBinding(IsVisibleProperty, new Binding("IsLoadingResults", BindingMode.TwoWay));
			mainGrid.Children.Add(spinner, 0, 6);

			var scrollView = new ScrollView {
				VerticalOptions = LayoutOptions.FillAndExpand,
				Content = mainGrid
			};

			var calculateButton = new Button {
				Style = (Style)Application.Current.Resources["StyleCommandButton"],
				Text = Translate("Button_Calculate")
			};
			calculateButton.Clicked += onCalculateButtonClicked;

			var commandGrid = new Grid {
				Style = (Style)Application.Current.Resources["StyleGridCommand"]
			};
			commandGrid.Children.Add(calculateButton);

			var rootLayout = new StackLayout {
				BackgroundColor = Color.WhiteSmoke
			};
			rootLayout.Children.Add(scrollView);
			rootLayout.Children.Add(commandGrid);

			chbSamplePointLabel = samplePointLabel;
			chbSamplePoint = samplePointSwitch;
			chbTimeQuantaLabel = timeQuantaLabel;
			chbTimeQuanta = timeQuantaSwitch;
			chbSjwLabel = sjwLabel;
			chbSjw = sjwSwitch;
			Spinner = spinner;

			Content = rootLayout;
		}

		/// <summary>
		/// Resolves the text once, when the control is built, so a later language change does not
		/// update controls already created.
		/// </summary>
		private static string Translate(string key) {
			return (string)new TranslateExtension { Text = key }.ProvideValue(null);
		}

		private static Label CreateTitleLabel(string key) {
			return new Label {
				VerticalOptions = LayoutOptions.Center,
				HorizontalOptions = LayoutOptions.Start,
				FontSize = 20,
				FontAttributes = FontAttributes.Bold,
				TextColor = Color.Black,
				Text = Translate(key)
			};
		}

		private static Switch CreateOptionSwitch(string path) {
			var optionSwitch = new Switch {
				OnColor = AccentColor,
				VerticalOptions = LayoutOptions.Center,
				HorizontalOptions = LayoutOptions.End
			};
			// IsToggled binds two-way by default, so flipping the switch updates the flag that
			// enables this option's entries.
			optionSwitch.SetBinding(Switch.IsToggledProperty, new Binding(path));
			return optionSwitch;
		}

		private static Label CreateValueLabel(string text) {
			return new Label {
				Text = text,
				FontSize = 18,
				TextColor = Color.Black,
				VerticalOptions = LayoutOptions.CenterAndExpand
			};
		}

		private static Label CreateInfoLabel(string key) {
			return new Label {
				Style = (Style)Application.Current.Resources["StyleInfoLabel"],
				Text = Translate(key),
				VerticalOptions = LayoutOptions.StartAndExpand
			};
		}

		/// <summary>
		/// Behaviors do not inherit the entry's BindingContext, so the view model is bound
		/// explicitly from the locator; the min and max paths are then resolved against that view
		/// model.
		/// </summary>
		private static NumericValidationBehavior CreateRangeValidation(object locator, string viewModelPath, string minPath, string maxPath) {
			var validation = new NumericValidationBehavior();
			// Without this binding, the min and max paths below would have no view model to
			// resolve against.
			validation.SetBinding(BindableObject.BindingContextProperty, new Binding(viewModelPath, source: locator));
			validation.SetBinding(NumericValidationBehavior.MinValueProperty, new Binding(minPath));
			validation.SetBinding(NumericValidationBehavior.MaxValueProperty, new Binding(maxPath));
			return validation;
		}

	}

}
