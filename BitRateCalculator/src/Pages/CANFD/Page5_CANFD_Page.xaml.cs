/*
 * Shows the CAN FD calculation results as a header with the match count, a sort picker and a
 * direction toggle, then a list of result cards, then restart, send and save buttons.
 * InitializeComponent builds the whole view tree in code and binds it to the Page5_CANFD entry of
 * the Locator resource, which owns the list, the sorting and the commands. The code-behind only
 * scrolls back to the first match after a sort change, swaps the direction icon, resets the input
 * pages on restart and closes popups on back. Globals.LoadData is set true when the page is
 * constructed and false whenever it disappears. Each card comes from CreateResultCell, and its
 * detail rows come from LoadDataTemplate, built once per item.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using BitRateCalculator.Helpers;
using GalaSoft.MvvmLight.Ioc;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using BitRateCalculator.Services.BitRateCalculation;
using BitRateCalculator.Pages.MISC;
using Plugin.Settings;
using Plugin.Settings.Abstractions;
using BitRateCalculator.Extensions;
using Plugin.Messaging;
using Plugin.Messaging.Abstractions;
using BitRateCalculator.Pages.CANFD;
using BitRateCalculator.Resources;
using BitRateCalculator.Helpers.Behaviors;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml.Diagnostics;
namespace BitRateCalculator.Pages.CANFD
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Page5_CANFD_Page : ContentPage
    {
        public Page5_CANFD_Page()
        {
            // Set before the BindingContext is taken from the locator, so a page opened after a
            // calculation lists that calculation's matches.
            Globals.LoadData = true;
            InitializeComponent();
            // Only one direction image is visible at a time, starting with up. The click handler
            // flips both together to keep it that way.
            SortingDirectionImageUp.IsVisible = true;
            SortingDirectionImageDown.IsVisible = false;
            // Must follow InitializeComponent, which creates SortingPicker; called earlier it
            // would hit a null field.
            CustomInit();
        }
        private void CustomInit()
        {
            // The entries' positions are the picker indexes, and the chosen entry's text reaches
            // CriteriaToSortBy through the SelectedItem binding, so the view model sees these
            // exact strings.
            SortingPicker.Items.Add("Frequency");
            SortingPicker.Items.Add("Sample point");
            SortingPicker.Items.Add("Data sample point");
            SortingPicker.Items.Add("Bit duration");
            SortingPicker.Items.Add("None");
            // The first entry, "Frequency", is the initial sort key.
            SortingPicker.SelectedIndex = 0;
        }

        private async void Restart_Button_Clicked(object sender, EventArgs e)
        {
            // All four input view models go back to defaults before RestartPages, so the rebuilt
            // pages show default values.
            SimpleIoc.Default.GetInstance<Page3_CANFD_ViewModel>().SetToDefaults();

            SimpleIoc.Default.GetInstance<Page4_CANFD_ViewModel>().SetToDefaults();

            SimpleIoc.Default.GetInstance<Page4_CANFD_ViewModel_2>().SetToDefaults();

            SimpleIoc.Default.GetInstance<Page4_CANFD_ViewModel_3>().SetToDefaults();

            // Awaited only after all four resets, so no rebuilt page reads a view model that still
            // holds old input.
            await App.Instance.MainPageInstance.RestartPages();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Pairs with the constructor. Pushing another page over this one also clears the flag,
            // and in this file only constructing a new page sets it back.
            Globals.LoadData = false;
        }

        protected override bool OnBackButtonPressed()
        {
            // The popups are closed first and the press is consumed, so the page stays put.
            // PopAllAsync is not awaited because this override must return synchronously.
            if (PopupNavigation.Instance.PopupStack.Count > 0)
            {
                PopupNavigation.Instance.PopAllAsync();
                return true;
            }
            else
                return base.OnBackButtonPressed();
        }

        private void OnChangedSortingDirectionButtonClicked(object sender, EventArgs e)
        {
            SortingDirectionImageUp.IsVisible = !SortingDirectionImageUp.IsVisible;
            SortingDirectionImageDown.IsVisible = !SortingDirectionImageDown.IsVisible;

            // The bound SortingDirectionToggledCommand runs on the same click; this handler only
            // handles the icon and the scroll.
            ObservableCollection<CANFDMatch> matches = this.Matches.ItemsSource as ObservableCollection<CANFDMatch>;

            // After a re-sort, jump without animation to the first match.
            this.Matches.ScrollTo(matches.FirstOrDefault(), ScrollToPosition.Start, false);
        }

        private void OnPickerIndexChanged(object sender, EventArgs e)
        {

            ObservableCollection<CANFDMatch> matches = this.Matches.ItemsSource as ObservableCollection<CANFDMatch>;

            // The same jump to the first match as the direction button, so a new sort key starts
            // the list at its top.
            this.Matches.ScrollTo(matches.FirstOrDefault(), ScrollToPosition.Start, false);

        }

        /// <summary>
        /// All five are assigned once in InitializeComponent, and the handlers above dereference
        /// them, so nothing may use them before that call.
        /// </summary>
        private CustomPicker SortingPicker;
        private Image SortingDirectionImageUp;
        private Image SortingDirectionImageDown;
        private NoAnimationListView Matches;
        private ActivityIndicator Spinner;

        /// <summary>
        /// Builds the page in code; the BindingContext comes from the "Locator" resource, so every
        /// binding path below resolves against its Page5_CANFD entry.
        /// </summary>
        void InitializeComponent()
        {
            SetBinding(global::Xamarin.Forms.BindableObject.BindingContextProperty, new global::Xamarin.Forms.Binding("Page5_CANFD", source: Application.Current.Resources["Locator"]));

            SetValue(NavigationPage.TitleViewProperty, new Pages.MISC.NavigationView());

            var grdAll = new global::Xamarin.Forms.Grid();
            var Row0 = new RowDefinition();
            var Row1 = new RowDefinition();
            var Row2 = new RowDefinition();
            var grdTitle = new global::Xamarin.Forms.Grid();
            var Column00 = new ColumnDefinition();
            var Column01 = new ColumnDefinition();
            var Column02 = new ColumnDefinition();
            var Column03 = new ColumnDefinition();
            this.SortingPicker = new CustomPicker();
            var label = new global::Xamarin.Forms.Label();
            var numberOfMatchesLabel = new global::Xamarin.Forms.Label();
            this.SortingDirectionImageUp = new global::Xamarin.Forms.Image();
            this.SortingDirectionImageDown = new global::Xamarin.Forms.Image();
            var sortingDirectionButton = new global::Xamarin.Forms.Button();
            var grdResults = new global::Xamarin.Forms.Grid();
            this.Matches = new NoAnimationListView();
            var AddItemsToCollection = new global::BitRateCalculator.Helpers.Behaviors.EventToCommandBehavior();
            var CollapseCellCommandBehavior = new global::BitRateCalculator.Helpers.Behaviors.EventToCommandBehavior();
            var scrollToCommandBehavior = new global::BitRateCalculator.Helpers.Behaviors.GridScrollToBehavior_CANFD();
            this.Spinner = new global::Xamarin.Forms.ActivityIndicator();
            var grdButtons = new global::Xamarin.Forms.Grid();
            var ColumnButton0 = new ColumnDefinition();
            var ColumnButton1 = new ColumnDefinition();
            var ColumnButton2 = new ColumnDefinition();
            var restartButton = new global::Xamarin.Forms.Button();
            var sendButton = new global::Xamarin.Forms.Button();
            var saveButton = new global::Xamarin.Forms.Button();
            grdAll.SetValue(global::Xamarin.Forms.VisualElement.BackgroundColorProperty, global::Xamarin.Forms.Color.WhiteSmoke);
            Row0.SetValue(global::Xamarin.Forms.RowDefinition.HeightProperty, new global::Xamarin.Forms.GridLengthTypeConverter().ConvertFromInvariantString("Auto"));
            grdAll.RowDefinitions.Add(Row0);
            Row1.SetValue(global::Xamarin.Forms.RowDefinition.HeightProperty, new global::Xamarin.Forms.GridLengthTypeConverter().ConvertFromInvariantString("*"));
            grdAll.RowDefinitions.Add(Row1);
            Row2.SetValue(global::Xamarin.Forms.RowDefinition.HeightProperty, new global::Xamarin.Forms.GridLengthTypeConverter().ConvertFromInvariantString("Auto"));
            grdAll.RowDefinitions.Add(Row2);
            grdTitle.SetValue(global::Xamarin.Forms.Grid.RowProperty, 0);
            grdTitle.SetValue(global::Xamarin.Forms.VisualElement.BackgroundColorProperty, global::Xamarin.Forms.Color.WhiteSmoke);
            Column00.SetValue(global::Xamarin.Forms.ColumnDefinition.WidthProperty, new global::Xamarin.Forms.GridLengthTypeConverter().ConvertFromInvariantString("Auto"));
            grdTitle.ColumnDefinitions.Add(Column00);
            Column01.SetValue(global::Xamarin.Forms.ColumnDefinition.WidthProperty, new global::Xamarin.Forms.GridLengthTypeConverter().ConvertFromInvariantString("*"));
            grdTitle.ColumnDefinitions.Add(Column01);
            Column02.SetValue(global::Xamarin.Forms.ColumnDefinition.WidthProperty, new global::Xamarin.Forms.GridLengthTypeConverter().ConvertFromInvariantString("Auto"));
            grdTitle.ColumnDefinitions.Add(Column02);
            Column03.SetValue(global::Xamarin.Forms.ColumnDefinition.WidthProperty, new global::Xamarin.Forms.GridLengthTypeConverter().ConvertFromInvariantString("40"));
            grdTitle.ColumnDefinitions.Add(Column03);
            label.SetValue(global::Xamarin.Forms.Grid.ColumnProperty, 1);
            label.SetValue(global::Xamarin.Forms.View.MarginProperty, new global::Xamarin.Forms.Thickness(0, 0, 0, 0));
            label.Text = (string)new global::BitRateCalculator.Extensions.TranslateExtension(){ Text = "Matches_Title"}.ProvideValue(null);
            label.SetValue(global::Xamarin.Forms.Label.TextColorProperty, global::Xamarin.Forms.Color.Black);
            label.SetValue(global::Xamarin.Forms.View.HorizontalOptionsProperty, global::Xamarin.Forms.LayoutOptions.StartAndExpand);
            label.SetValue(global::Xamarin.Forms.View.VerticalOptionsProperty, global::Xamarin.Forms.LayoutOptions.CenterAndExpand);
            label.SetValue(global::Xamarin.Forms.Label.FontSizeProperty, new global::Xamarin.Forms.FontSizeConverter().ConvertFromInvariantString("12"));
            grdTitle.Children.Add(label);
            numberOfMatchesLabel.SetValue(global::Xamarin.Forms.Grid.ColumnProperty, 0);
            numberOfMatchesLabel.SetValue(global::Xamarin.Forms.View.MarginProperty, new global::Xamarin.Forms.Thickness(20, 0, 0, 0));
            numberOfMatchesLabel.SetBinding(global::Xamarin.Forms.Label.TextProperty, new global::Xamarin.Forms.Binding("NumberOfMatches"));
            numberOfMatchesLabel.SetValue(global::Xamarin.Forms.Label.TextColorProperty, global::Xamarin.Forms.Color.Black);
            numberOfMatchesLabel.SetValue(global::Xamarin.Forms.View.HorizontalOptionsProperty, global::Xamarin.Forms.LayoutOptions.CenterAndExpand);
            numberOfMatchesLabel.SetValue(global::Xamarin.Forms.View.VerticalOptionsProperty, global::Xamarin.Forms.LayoutOptions.CenterAndExpand);
            numberOfMatchesLabel.SetValue(global::Xamarin.Forms.Label.FontSizeProperty, new global::Xamarin.Forms.FontSizeConverter().ConvertFromInvariantString("20"));
            numberOfMatchesLabel.SetValue(global::Xamarin.Forms.Label.FontAttributesProperty, new global::Xamarin.Forms.FontAttributesConverter().ConvertFromInvariantString("Bold"));
            grdTitle.Children.Add(numberOfMatchesLabel);
            SortingPicker.SelectedIndexChanged += OnPickerIndexChanged;
            SortingPicker.SetValue(global::Xamarin.Forms.Grid.ColumnProperty, 2);
            SortingPicker.SetValue(global::Xamarin.Forms.Picker.FontSizeProperty, global::Xamarin.Forms.Device.GetNamedSize(global::Xamarin.Forms.NamedSize.Small, typeof(global::Xamarin.Forms.Picker)));
            SortingPicker.SetValue(global::Xamarin.Forms.View.HorizontalOptionsProperty, global::Xamarin.Forms.LayoutOptions.StartAndExpand);
            SortingPicker.SetValue(global::Xamarin.Forms.View.VerticalOptionsProperty, global::Xamarin.Forms.LayoutOptions.Center);
            SortingPicker.SetBinding(global::Xamarin.Forms.Picker.SelectedItemProperty, new global::Xamarin.Forms.Binding("CriteriaToSortBy"));
            grdTitle.Children.Add(this.SortingPicker);
            SortingDirectionImageUp.SetValue(global::Xamarin.Forms.Grid.ColumnProperty, 3);
            SortingDirectionImageUp.SetValue(global::Xamarin.Forms.View.MarginProperty, new global::Xamarin.Forms.Thickness(0, 0, 13, 0));
            SortingDirectionImageUp.SetValue(global::Xamarin.Forms.View.HorizontalOptionsProperty, global::Xamarin.Forms.LayoutOptions.StartAndExpand);
            SortingDirectionImageUp.SetValue(global::Xamarin.Forms.View.VerticalOptionsProperty, global::Xamarin.Forms.LayoutOptions.Center);
            SortingDirectionImageUp.SetValue(global::Xamarin.Forms.VisualElement.ScaleProperty, 1.0);
            SortingDirectionImageUp.SetBinding(global::Xamarin.Forms.Image.SourceProperty, new global::Xamarin.Forms.Binding("SoringDirectionImageUp", global::Xamarin.Forms.BindingMode.TwoWay));
            grdTitle.Children.Add(this.SortingDirectionImageUp);
            SortingDirectionImageDown.SetValue(global::Xamarin.Forms.Grid.ColumnProperty, 3);
            SortingDirectionImageDown.SetValue(global::Xamarin.Forms.View.MarginProperty, new global::Xamarin.Forms.Thickness(0, 0, 13, 0));
            SortingDirectionImageDown.SetValue(global::Xamarin.Forms.View.HorizontalOptionsProperty, global::Xamarin.Forms.LayoutOptions.StartAndExpand);
            SortingDirectionImageDown.SetValue(global::Xamarin.Forms.View.VerticalOptionsProperty, global::Xamarin.Forms.LayoutOptions.Center);
            SortingDirectionImageDown.SetValue(global::Xamarin.Forms.VisualElement.ScaleProperty, 1.0);
            SortingDirectionImageDown.SetBinding(global::Xamarin.Forms.Image.SourceProperty, new global::Xamarin.Forms.Binding("SoringDirectionImageDown", global::Xamarin.Forms.BindingMode.TwoWay));
            grdTitle.Children.Add(this.SortingDirectionImageDown);
            sortingDirectionButton.SetValue(global::Xamarin.Forms.VisualElement.BackgroundColorProperty, global::Xamarin.Forms.Color.Transparent);
            sortingDirectionButton.SetValue(global::Xamarin.Forms.Grid.ColumnProperty, 3);
            sortingDirectionButton.SetValue(global::Xamarin.Forms.VisualElement.OpacityProperty, 0.2);
            sortingDirectionButton.SetValue(global::Xamarin.Forms.View.MarginProperty, new global::Xamarin.Forms.Thickness(0, 0, 13, 0));
            sortingDirectionButton.SetValue(global::Xamarin.Forms.View.HorizontalOptionsProperty, global::Xamarin.Forms.LayoutOptions.FillAndExpand);
            sortingDirectionButton.SetValue(global::Xamarin.Forms.View.VerticalOptionsProperty, global::Xamarin.Forms.LayoutOptions.FillAndExpand);
            sortingDirectionButton.SetBinding(global::Xamarin.Forms.Button.CommandProperty, new global::Xamarin.Forms.Binding("SortingDirectionToggledCommand"));
            sortingDirectionButton.Clicked += OnChangedSortingDirectionButtonClicked;
            grdTitle.Children.Add(sortingDirectionButton);
            grdAll.Children.Add(grdTitle);
            grdResults.SetValue(global::Xamarin.Forms.Grid.RowProperty, 1);
            grdResults.SetValue(global::Xamarin.Forms.VisualElement.BackgroundColorProperty, global::Xamarin.Forms.Color.WhiteSmoke);
            Matches.SetBinding(global::Xamarin.Forms.ItemsView<global::Xamarin.Forms.Cell>.ItemsSourceProperty, new global::Xamarin.Forms.Binding("ObservableMatches"));
            Matches.SetBinding(global::Xamarin.Forms.ListView.SelectedItemProperty, new global::Xamarin.Forms.Binding("SelectedMatch", global::Xamarin.Forms.BindingMode.TwoWay));
            Matches.SetValue(global::Xamarin.Forms.ListView.HasUnevenRowsProperty, true);
            var matchesCell = new MatchesCell();
            var Matches_DataTemplate = new global::Xamarin.Forms.DataTemplate(matchesCell.LoadDataTemplate);
            matchesCell.parentValues = new object[] {
                Matches_DataTemplate,
                Matches,
                grdResults,
                grdAll,
                this,
            };
            matchesCell.root = this;
            Matches.SetValue(global::Xamarin.Forms.ItemsView<global::Xamarin.Forms.Cell>.ItemTemplateProperty, Matches_DataTemplate);
            AddItemsToCollection.SetValue(global::BitRateCalculator.Helpers.Behaviors.EventToCommandBehavior.EventNameProperty, "ItemAppearing");
            AddItemsToCollection.SetBinding(global::BitRateCalculator.Helpers.Behaviors.EventToCommandBehavior.CommandProperty, new global::Xamarin.Forms.Binding("AddItemsToACollectionCommand"));
            Matches.Behaviors.Add(AddItemsToCollection);
            CollapseCellCommandBehavior.SetValue(global::BitRateCalculator.Helpers.Behaviors.EventToCommandBehavior.EventNameProperty, "ItemTapped");
            CollapseCellCommandBehavior.SetBinding(global::BitRateCalculator.Helpers.Behaviors.EventToCommandBehavior.CommandProperty, new global::Xamarin.Forms.Binding("CollapseCellCommand"));
            Matches.Behaviors.Add(CollapseCellCommandBehavior);
            Matches.Behaviors.Add(scrollToCommandBehavior);
            grdResults.Children.Add(Matches);
            Spinner.SetValue(global::Xamarin.Forms.ActivityIndicator.ColorProperty, new global::Xamarin.Forms.Color(0.7843137383460999, 0.11764705926179886, 0.23529411852359772, 1));
            Spinner.SetBinding(global::Xamarin.Forms.ActivityIndicator.IsRunningProperty, new global::Xamarin.Forms.Binding("IsLoadingResults", global::Xamarin.Forms.BindingMode.TwoWay));
            Spinner.SetBinding(global::Xamarin.Forms.VisualElement.IsVisibleProperty, new global::Xamarin.Forms.Binding("IsLoadingResults", global::Xamarin.Forms.BindingMode.TwoWay));
            Spinner.SetValue(global::Xamarin.Forms.View.HorizontalOptionsProperty, global::Xamarin.Forms.LayoutOptions.CenterAndExpand);
            Spinner.SetValue(global::Xamarin.Forms.View.VerticalOptionsProperty, global::Xamarin.Forms.LayoutOptions.CenterAndExpand);
            grdResults.Children.Add(this.Spinner);
            grdAll.Children.Add(grdResults);
            grdButtons.SetValue(global::Xamarin.Forms.Grid.RowProperty, 2);
            grdButtons.Style = (global::Xamarin.Forms.Style)Application.Current.Resources["StyleGridCommand"];
            ColumnButton0.SetValue(global::Xamarin.Forms.ColumnDefinition.WidthProperty, new global::Xamarin.Forms.GridLengthTypeConverter().ConvertFromInvariantString("1*"));
            grdButtons.ColumnDefinitions.Add(ColumnButton0);
            ColumnButton1.SetValue(global::Xamarin.Forms.ColumnDefinition.WidthProperty, new global::Xamarin.Forms.GridLengthTypeConverter().ConvertFromInvariantString("1*"));
            grdButtons.ColumnDefinitions.Add(ColumnButton1);
            ColumnButton2.SetValue(global::Xamarin.Forms.ColumnDefinition.WidthProperty, new global::Xamarin.Forms.GridLengthTypeConverter().ConvertFromInvariantString("1*"));
            grdButtons.ColumnDefinitions.Add(ColumnButton2);
            restartButton.Style = (global::Xamarin.Forms.Style)Application.Current.Resources["StyleCommandButton"];
            restartButton.SetValue(global::Xamarin.Forms.Grid.ColumnProperty, 0);
            restartButton.Clicked += Restart_Button_Clicked;
            restartButton.Text = (string)new global::BitRateCalculator.Extensions.TranslateExtension(){ Text = "Button_Restart"}.ProvideValue(null);
            grdButtons.Children.Add(restartButton);
            sendButton.Style = (global::Xamarin.Forms.Style)Application.Current.Resources["StyleCommandButton"];
            sendButton.SetValue(global::Xamarin.Forms.Grid.ColumnProperty, 1);
            sendButton.SetBinding(global::Xamarin.Forms.Button.CommandProperty, new global::Xamarin.Forms.Binding("SendMailCommand"));
            sendButton.Text = (string)new global::BitRateCalculator.Extensions.TranslateExtension(){ Text = "Button_Send_Result"}.ProvideValue(null);
            grdButtons.Children.Add(sendButton);
            saveButton.Style = (global::Xamarin.Forms.Style)Application.Current.Resources["StyleCommandButton"];
            saveButton.SetValue(global::Xamarin.Forms.Grid.ColumnProperty, 2);
            saveButton.SetBinding(global::Xamarin.Forms.Button.CommandProperty, new global::Xamarin.Forms.Binding("SaveFileCommand"));
            saveButton.Text = (string)new global::BitRateCalculator.Extensions.TranslateExtension(){ Text = "Button_Save_Result"}.ProvideValue(null);
            grdButtons.Children.Add(saveButton);
            grdAll.Children.Add(grdButtons);
            Content = grdAll;
        }

        /// <summary>
        /// The results' item template in the form the page's builder uses: LoadDataTemplate
        /// gives one result cell as CreateResultCell builds it.
        /// </summary>
        private sealed class MatchesCell
        {
            /// <summary>
            /// Filled by InitializeComponent with the template, the list, two grids and the page;
            /// LoadDataTemplate returns a card without reading them.
            /// </summary>
            public object[] parentValues;
            public Page5_CANFD_Page root;

            /// <summary>
            /// The DataTemplate calls this for each cell the list realizes, and each call returns a
            /// new card.
            /// </summary>
            public object LoadDataTemplate()
            {
                return CreateResultCell();
            }
        }

		/// <summary>
		/// Builds one result card: a six-row summary grid over an optional detail list, framed.
		/// Static, so every call returns a fresh cell with no shared views.
		/// </summary>
		private static NonFlashingViewCell CreateResultCell()
		{
			// The same red as the page's spinner, whose components 0.784, 0.118 and 0.235 times
			// 255 give 200, 30 and 60.
			var idBox = new BoxView
			{
				BackgroundColor = Color.FromRgb(200, 30, 60)
			};

			var idLabel = new Label
			{
				TextColor = Color.White,
				FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
				FontAttributes = FontAttributes.Bold,
				HorizontalOptions = LayoutOptions.Center,
				VerticalOptions = LayoutOptions.Center
			};
			// Binds to the match's Id, so each card's badge shows that match's own number.
			idLabel.SetBinding(Label.TextProperty, "Id");

			var idGrid = new Grid();
			Grid.SetColumn(idGrid, 0);
			Grid.SetRow(idGrid, 0);
			// The badge spans all six summary rows so its colour fills the card's left edge, in
			// the fixed 40-unit column.
			Grid.SetRowSpan(idGrid, 6);
			idGrid.Children.Add(idBox);
			// Added after the box, so the white number draws on top of the red fill.
			idGrid.Children.Add(idLabel);

			// The six rows keep the default star height and share the 150 units of the card's
			// first row, 25 each. Captions size to their text in the Auto column, and values take
			// what is left.
			var resultGrid = new Grid
			{
				RowDefinitions =
				{
					new RowDefinition(),
					new RowDefinition(),
					new RowDefinition(),
					new RowDefinition(),
					new RowDefinition(),
					new RowDefinition()
				},
				ColumnDefinitions =
				{
					new ColumnDefinition { Width = 40 },
					new ColumnDefinition { Width = GridLength.Auto },
					new ColumnDefinition { Width = GridLength.Star }
				}
			};
			Grid.SetRow(resultGrid, 0);
			// The badge is added first so the caption and value labels added by AddResultRow draw
			// after it.
			resultGrid.Children.Add(idGrid);

			AddResultRow(resultGrid, 0, "Frequency_Label_Text", "FrequencyString");
			AddResultRow(resultGrid, 1, "Nominal_Sample_Point_Label", "NominalSamplePoint");
			AddResultRow(resultGrid, 2, "Nominal_Bit_Rate_Label_Text", "NominalBitrate");
			AddResultRow(resultGrid, 3, "Data_Sample_Point_Label", "DataSamplePoint");
			AddResultRow(resultGrid, 4, "Data_Bit_Rate_Label_Text", "DataBitrate");
			// Row indexes must stay 0–5 to match the six row definitions above; a higher index
			// would fall outside the declared rows.
			AddResultRow(resultGrid, 5, "Bit_Duration_Label", "NominalClocksPerBitString");

			var detailsLayout = new StackLayout
			{
				BackgroundColor = Color.WhiteSmoke,
				Padding = new Thickness(0, 10, 0, 10)
			};
			Grid.SetRow(detailsLayout, 1);
			// OneWay: the card only reflects AreDetailsVisible and never writes it back.
			detailsLayout.SetBinding(VisualElement.IsVisibleProperty, new Binding("AreDetailsVisible", BindingMode.OneWay));
			// Each entry of the match's Details becomes one view from CreateDetailView, and
			// BindableLayout gives that view the entry as its binding context.
			detailsLayout.SetBinding(BindableLayout.ItemsSourceProperty, "Details");
			// On platforms other than Android and iOS no height is requested, so the list sizes to
			// its items.
			if (Device.RuntimePlatform == Device.Android)
			{
				detailsLayout.HeightRequest = 370;
			}
			else if (Device.RuntimePlatform == Device.iOS)
			{
				detailsLayout.HeightRequest = 410;
			}
			// Each detail row gets a template built through CreateDetailView, not one template
			// shared by the whole card.
			BindableLayout.SetItemTemplate(detailsLayout, new DataTemplate(CreateDetailView));

			// The summary keeps a fixed 150 units. The Auto row lets the details take their
			// requested height when shown, and it shrinks to nothing while AreDetailsVisible keeps
			// them hidden.
			var cellGrid = new Grid
			{
				RowDefinitions =
				{
					new RowDefinition { Height = 150 },
					new RowDefinition { Height = GridLength.Auto }
				}
			};
			cellGrid.Children.Add(resultGrid);
			cellGrid.Children.Add(detailsLayout);

			var frame = new Frame
			{
				BorderColor = Color.DarkGray,
				Content = cellGrid
			};

			// The framed grid becomes the cell's view, and the list gives the cell its match as
			// binding context.
			return new NonFlashingViewCell
			{
				View = frame
			};
		}

		/// <summary>
		/// Puts a caption in column 1 and a value in column 2 of the given row, leaving column 0 to
		/// the badge.
		/// </summary>
		private static void AddResultRow(Grid grid, int row, string captionKey, string valuePath)
		{
			// The caption is translated once when the card is built and is not bound; only the
			// value label follows the match.
			var caption = new Label
			{
				Text = (string)new TranslateExtension { Text = captionKey }.ProvideValue(null),
				HorizontalTextAlignment = TextAlignment.Start,
				FontSize = 15,
				FontAttributes = FontAttributes.Bold
			};
			Grid.SetRow(caption, row);
			Grid.SetColumn(caption, 1);
			grid.Children.Add(caption);

			var value = new Label
			{
				FontSize = 14,
				HorizontalTextAlignment = TextAlignment.End
			};
			// The path resolves against the cell's match, e.g. "DataBitrate" shows that match's
			// data bit rate.
			value.SetBinding(Label.TextProperty, valuePath);
			Grid.SetRow(value, row);
			Grid.SetColumn(value, 2);
			grid.Children.Add(value);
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

		/// <summary>
		/// Builds a new template on every call. CreateDetailView calls it once per detail row, so
		/// each row runs the factory exactly once.
		/// </summary>
		private static DataTemplate LoadDataTemplate ()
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

		/// <summary>
		/// One row of an opened result cell's details, as LoadDataTemplate builds it.
		/// </summary>
		private static object CreateDetailView ()
		{
			// CreateContent runs the template's factory a single time and returns its StackLayout,
			// whose labels bind to DetailsTitle, LabelText and LabelValue of the detail entry.
			return LoadDataTemplate ().CreateContent ();
		}
		#endregion
    }
}
