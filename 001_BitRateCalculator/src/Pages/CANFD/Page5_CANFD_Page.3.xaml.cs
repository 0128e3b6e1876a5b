using BitRateCalculator.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BitRateCalculator.Pages.CANFD
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class Page5_CANFD_Page : ContentPage
	{
		public Page5_CANFD_Page()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Builds one result card: a six-row summary grid over an optional detail list, framed.
		/// Static, so every call returns a fresh cell with no shared views.
		/// </summary>
		private static NonFlashingViewCell CreateResultCell()
		{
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
			idLabel.SetBinding(Label.TextProperty, "Id");

			var idGrid = new Grid();
			Grid.SetColumn(idGrid, 0);
			Grid.SetRow(idGrid, 0);
			// The badge spans all six summary rows so its colour fills the card's left edge, in
			// the fixed 40-unit column.
			Grid.SetRowSpan(idGrid, 6);
			idGrid.Children.Add(idBox);
			idGrid.Children.Add(idLabel);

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
			BindableLayout.SetItemTemplate(detailsLayout, new DataTemplate(CreateDetailView));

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

			return new NonFlashingViewCell
			{
				View = frame
			};
		}

		private static void AddResultRow(Grid grid, int row, string captionKey, string valuePath)
		{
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
			value.SetBinding(Label.TextProperty, valuePath);
			Grid.SetRow(value, row);
			Grid.SetColumn(value, 2);
			grid.Children.Add(value);
		}
	}
}
