using BitRateCalculator.Pages.MISC;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Plugin.Settings;
using Plugin.Settings.Abstractions;
using BitRateCalculator.Extensions;
using Plugin.Messaging;
using Plugin.Messaging.Abstractions;
using BitRateCalculator.Pages.CANFD;
using BitRateCalculator.Resources;

namespace BitRateCalculator.Pages.CANFD
{
    public partial class Page5_CANFD_Page : ContentPage
    {        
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
            var sortingDirectionTapGestureRecognizer = new global::Xamarin.Forms.Button();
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
            ((global::Xamarin.Forms.BindableObject)grdAll).SetValue(global::Xamarin.Forms.VisualElement.BackgroundColorProperty, global::Xamarin.Forms.Color.WhiteSmoke);
            ((global::Xamarin.Forms.BindableObject)Row0).SetValue(global::Xamarin.Forms.RowDefinition.HeightProperty, new global::Xamarin.Forms.GridLengthTypeConverter().ConvertFromInvariantString("Auto"));
            grdAll.RowDefinitions.Add(Row0);
            ((global::Xamarin.Forms.BindableObject)Row1).SetValue(global::Xamarin.Forms.RowDefinition.HeightProperty, new global::Xamarin.Forms.GridLengthTypeConverter().ConvertFromInvariantString("*"));
            grdAll.RowDefinitions.Add(Row1);
            ((global::Xamarin.Forms.BindableObject)Row2).SetValue(global::Xamarin.Forms.RowDefinition.HeightProperty, new global::Xamarin.Forms.GridLengthTypeConverter().ConvertFromInvariantString("Auto"));
            grdAll.RowDefinitions.Add(Row2);
            ((global::Xamarin.Forms.BindableObject)grdTitle).SetValue(global::Xamarin.Forms.Grid.RowProperty, 0);
            ((global::Xamarin.Forms.BindableObject)grdTitle).SetValue(global::Xamarin.Forms.VisualElement.BackgroundColorProperty, global::Xamarin.Forms.Color.WhiteSmoke);
            ((global::Xamarin.Forms.BindableObject)Column00).SetValue(global::Xamarin.Forms.ColumnDefinition.WidthProperty, new global::Xamarin.Forms.GridLengthTypeConverter().ConvertFromInvariantString("Auto"));
            grdTitle.ColumnDefinitions.Add(Column00);
            ((global::Xamarin.Forms.BindableObject)Column01).SetValue(global::Xamarin.Forms.ColumnDefinition.WidthProperty, new global::Xamarin.Forms.GridLengthTypeConverter().ConvertFromInvariantString("*"));
            grdTitle.ColumnDefinitions.Add(Column01);
            ((global::Xamarin.Forms.BindableObject)Column02).SetValue(global::Xamarin.Forms.ColumnDefinition.WidthProperty, new global::Xamarin.Forms.GridLengthTypeConverter().ConvertFromInvariantString("Auto"));
            grdTitle.ColumnDefinitions.Add(Column02);
            ((global::Xamarin.Forms.BindableObject)Column03).SetValue(global::Xamarin.Forms.ColumnDefinition.WidthProperty, new global::Xamarin.Forms.GridLengthTypeConverter().ConvertFromInvariantString("40"));
            grdTitle.ColumnDefinitions.Add(Column03);
            ((global::Xamarin.Forms.BindableObject)label).SetValue(global::Xamarin.Forms.Grid.ColumnProperty, 1);
            ((global::Xamarin.Forms.BindableObject)label).SetValue(global::Xamarin.Forms.View.MarginProperty, new global::Xamarin.Forms.Thickness(0, 0, 0, 0));
            label.Text = (string)new global::BitRateCalculator.Extensions.TranslateExtension(){ Text = "Matches_Title"}.ProvideValue(null);
            ((global::Xamarin.Forms.BindableObject)label).SetValue(global::Xamarin.Forms.Label.TextColorProperty, global::Xamarin.Forms.Color.Black);
            ((global::Xamarin.Forms.BindableObject)label).SetValue(global::Xamarin.Forms.View.HorizontalOptionsProperty, global::Xamarin.Forms.LayoutOptions.StartAndExpand);
            ((global::Xamarin.Forms.BindableObject)label).SetValue(global::Xamarin.Forms.View.VerticalOptionsProperty, global::Xamarin.Forms.LayoutOptions.CenterAndExpand);
            ((global::Xamarin.Forms.BindableObject)label).SetValue(global::Xamarin.Forms.Label.FontSizeProperty, new global::Xamarin.Forms.FontSizeConverter().ConvertFromInvariantString("12"));
            grdTitle.Children.Add(label);
            ((global::Xamarin.Forms.BindableObject)numberOfMatchesLabel).SetValue(global::Xamarin.Forms.Grid.ColumnProperty, 0);
            ((global::Xamarin.Forms.BindableObject)numberOfMatchesLabel).SetValue(global::Xamarin.Forms.View.MarginProperty, new global::Xamarin.Forms.Thickness(20, 0, 0, 0));
            ((global::Xamarin.Forms.BindableObject)numberOfMatchesLabel).SetBinding(global::Xamarin.Forms.Label.TextProperty, new global::Xamarin.Forms.Binding("NumberOfMatches"));
            ((global::Xamarin.Forms.BindableObject)numberOfMatchesLabel).SetValue(global::Xamarin.Forms.Label.TextColorProperty, global::Xamarin.Forms.Color.Black);
            ((global::Xamarin.Forms.BindableObject)numberOfMatchesLabel).SetValue(global::Xamarin.Forms.View.HorizontalOptionsProperty, global::Xamarin.Forms.LayoutOptions.CenterAndExpand);
            ((global::Xamarin.Forms.BindableObject)numberOfMatchesLabel).SetValue(global::Xamarin.Forms.View.VerticalOptionsProperty, global::Xamarin.Forms.LayoutOptions.CenterAndExpand);
            ((global::Xamarin.Forms.BindableObject)numberOfMatchesLabel).SetValue(global::Xamarin.Forms.Label.FontSizeProperty, new global::Xamarin.Forms.FontSizeConverter().ConvertFromInvariantString("20"));
            ((global::Xamarin.Forms.BindableObject)numberOfMatchesLabel).SetValue(global::Xamarin.Forms.Label.FontAttributesProperty, new global::Xamarin.Forms.FontAttributesConverter().ConvertFromInvariantString("Bold"));
            grdTitle.Children.Add(numberOfMatchesLabel);
            SortingPicker.SelectedIndexChanged += OnPickerIndexChanged;
            ((global::Xamarin.Forms.BindableObject)SortingPicker).SetValue(global::Xamarin.Forms.Grid.ColumnProperty, 2);
            ((global::Xamarin.Forms.BindableObject)SortingPicker).SetValue(global::Xamarin.Forms.Picker.FontSizeProperty, global::Xamarin.Forms.Device.GetNamedSize(global::Xamarin.Forms.NamedSize.Small, typeof(global::Xamarin.Forms.Picker)));
            ((global::Xamarin.Forms.BindableObject)SortingPicker).SetValue(global::Xamarin.Forms.View.HorizontalOptionsProperty, global::Xamarin.Forms.LayoutOptions.StartAndExpand);
            ((global::Xamarin.Forms.BindableObject)SortingPicker).SetValue(global::Xamarin.Forms.View.VerticalOptionsProperty, global::Xamarin.Forms.LayoutOptions.Center);
            ((global::Xamarin.Forms.BindableObject)SortingPicker).SetBinding(global::Xamarin.Forms.Picker.SelectedItemProperty, new global::Xamarin.Forms.Binding("CriteriaToSortBy"));
            grdTitle.Children.Add(this.SortingPicker);
            ((global::Xamarin.Forms.BindableObject)SortingDirectionImageUp).SetValue(global::Xamarin.Forms.Grid.ColumnProperty, 3);
            ((global::Xamarin.Forms.BindableObject)SortingDirectionImageUp).SetValue(global::Xamarin.Forms.View.MarginProperty, new global::Xamarin.Forms.Thickness(0, 0, 13, 0));
            ((global::Xamarin.Forms.BindableObject)SortingDirectionImageUp).SetValue(global::Xamarin.Forms.View.HorizontalOptionsProperty, global::Xamarin.Forms.LayoutOptions.StartAndExpand);
            ((global::Xamarin.Forms.BindableObject)SortingDirectionImageUp).SetValue(global::Xamarin.Forms.View.VerticalOptionsProperty, global::Xamarin.Forms.LayoutOptions.Center);
            ((global::Xamarin.Forms.BindableObject)SortingDirectionImageUp).SetValue(global::Xamarin.Forms.VisualElement.ScaleProperty, 1.0);
            ((global::Xamarin.Forms.BindableObject)SortingDirectionImageUp).SetBinding(global::Xamarin.Forms.Image.SourceProperty, new global::Xamarin.Forms.Binding("SoringDirectionImageUp", global::Xamarin.Forms.BindingMode.TwoWay));
            grdTitle.Children.Add(this.SortingDirectionImageUp);
            ((global::Xamarin.Forms.BindableObject)SortingDirectionImageDown).SetValue(global::Xamarin.Forms.Grid.ColumnProperty, 3);
            ((global::Xamarin.Forms.BindableObject)SortingDirectionImageDown).SetValue(global::Xamarin.Forms.View.MarginProperty, new global::Xamarin.Forms.Thickness(0, 0, 13, 0));
            ((global::Xamarin.Forms.BindableObject)SortingDirectionImageDown).SetValue(global::Xamarin.Forms.View.HorizontalOptionsProperty, global::Xamarin.Forms.LayoutOptions.StartAndExpand);
            ((global::Xamarin.Forms.BindableObject)SortingDirectionImageDown).SetValue(global::Xamarin.Forms.View.VerticalOptionsProperty, global::Xamarin.Forms.LayoutOptions.Center);
            ((global::Xamarin.Forms.BindableObject)SortingDirectionImageDown).SetValue(global::Xamarin.Forms.VisualElement.ScaleProperty, 1.0);
            ((global::Xamarin.Forms.BindableObject)SortingDirectionImageDown).SetBinding(global::Xamarin.Forms.Image.SourceProperty, new global::Xamarin.Forms.Binding("SoringDirectionImageDown", global::Xamarin.Forms.BindingMode.TwoWay));
            grdTitle.Children.Add(this.SortingDirectionImageDown);
            ((global::Xamarin.Forms.BindableObject)sortingDirectionTapGestureRecognizer).SetValue(global::Xamarin.Forms.VisualElement.BackgroundColorProperty, global::Xamarin.Forms.Color.Transparent);
            ((global::Xamarin.Forms.BindableObject)sortingDirectionTapGestureRecognizer).SetValue(global::Xamarin.Forms.Grid.ColumnProperty, 3);
            ((global::Xamarin.Forms.BindableObject)sortingDirectionTapGestureRecognizer).SetValue(global::Xamarin.Forms.VisualElement.OpacityProperty, 0.2);
            ((global::Xamarin.Forms.BindableObject)sortingDirectionTapGestureRecognizer).SetValue(global::Xamarin.Forms.View.MarginProperty, new global::Xamarin.Forms.Thickness(0, 0, 13, 0));
            ((global::Xamarin.Forms.BindableObject)sortingDirectionTapGestureRecognizer).SetValue(global::Xamarin.Forms.View.HorizontalOptionsProperty, global::Xamarin.Forms.LayoutOptions.FillAndExpand);
            ((global::Xamarin.Forms.BindableObject)sortingDirectionTapGestureRecognizer).SetValue(global::Xamarin.Forms.View.VerticalOptionsProperty, global::Xamarin.Forms.LayoutOptions.FillAndExpand);
            ((global::Xamarin.Forms.BindableObject)sortingDirectionTapGestureRecognizer).SetBinding(global::Xamarin.Forms.Button.CommandProperty, new global::Xamarin.Forms.Binding("SortingDirectionToggledCommand"));
            sortingDirectionTapGestureRecognizer.Clicked += OnChangedSortingDirectionButtonClicked;
            grdTitle.Children.Add(sortingDirectionTapGestureRecognizer);
            grdAll.Children.Add(grdTitle);
            ((global::Xamarin.Forms.BindableObject)grdResults).SetValue(global::Xamarin.Forms.Grid.RowProperty, 1);
            ((global::Xamarin.Forms.BindableObject)grdResults).SetValue(global::Xamarin.Forms.VisualElement.BackgroundColorProperty, global::Xamarin.Forms.Color.WhiteSmoke);
            ((global::Xamarin.Forms.BindableObject)Matches).SetBinding(global::Xamarin.Forms.ItemsView<global::Xamarin.Forms.Cell>.ItemsSourceProperty, new global::Xamarin.Forms.Binding("ObservableMatches"));
            ((global::Xamarin.Forms.BindableObject)Matches).SetBinding(global::Xamarin.Forms.ListView.SelectedItemProperty, new global::Xamarin.Forms.Binding("SelectedMatch", global::Xamarin.Forms.BindingMode.TwoWay));
            ((global::Xamarin.Forms.BindableObject)Matches).SetValue(global::Xamarin.Forms.ListView.HasUnevenRowsProperty, true);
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
            ((global::Xamarin.Forms.BindableObject)Matches).SetValue(global::Xamarin.Forms.ItemsView<global::Xamarin.Forms.Cell>.ItemTemplateProperty, Matches_DataTemplate);
            ((global::Xamarin.Forms.BindableObject)AddItemsToCollection).SetValue(global::BitRateCalculator.Helpers.Behaviors.EventToCommandBehavior.EventNameProperty, "ItemAppearing");
            ((global::Xamarin.Forms.BindableObject)AddItemsToCollection).SetBinding(global::BitRateCalculator.Helpers.Behaviors.EventToCommandBehavior.CommandProperty, new global::Xamarin.Forms.Binding("AddItemsToACollectionCommand"));
            Matches.Behaviors.Add(AddItemsToCollection);
            ((global::Xamarin.Forms.BindableObject)CollapseCellCommandBehavior).SetValue(global::BitRateCalculator.Helpers.Behaviors.EventToCommandBehavior.EventNameProperty, "ItemTapped");
            ((global::Xamarin.Forms.BindableObject)CollapseCellCommandBehavior).SetBinding(global::BitRateCalculator.Helpers.Behaviors.EventToCommandBehavior.CommandProperty, new global::Xamarin.Forms.Binding("CollapseCellCommand"));
            Matches.Behaviors.Add(CollapseCellCommandBehavior);
            Matches.Behaviors.Add(scrollToCommandBehavior);
            grdResults.Children.Add(Matches);
            ((global::Xamarin.Forms.BindableObject)Spinner).SetValue(global::Xamarin.Forms.ActivityIndicator.ColorProperty, new global::Xamarin.Forms.Color(0.7843137383460999, 0.11764705926179886, 0.23529411852359772, 1));
            ((global::Xamarin.Forms.BindableObject)Spinner).SetBinding(global::Xamarin.Forms.ActivityIndicator.IsRunningProperty, new global::Xamarin.Forms.Binding("IsLoadingResults", global::Xamarin.Forms.BindingMode.TwoWay));
            ((global::Xamarin.Forms.BindableObject)Spinner).SetBinding(global::Xamarin.Forms.VisualElement.IsVisibleProperty, new global::Xamarin.Forms.Binding("IsLoadingResults", global::Xamarin.Forms.BindingMode.TwoWay));
            ((global::Xamarin.Forms.BindableObject)Spinner).SetValue(global::Xamarin.Forms.View.HorizontalOptionsProperty, global::Xamarin.Forms.LayoutOptions.CenterAndExpand);
            ((global::Xamarin.Forms.BindableObject)Spinner).SetValue(global::Xamarin.Forms.View.VerticalOptionsProperty, global::Xamarin.Forms.LayoutOptions.CenterAndExpand);
            grdResults.Children.Add(this.Spinner);
            grdAll.Children.Add(grdResults);
            ((global::Xamarin.Forms.BindableObject)grdButtons).SetValue(global::Xamarin.Forms.Grid.RowProperty, 2);
            grdButtons.Style = (global::Xamarin.Forms.Style)Application.Current.Resources["StyleGridCommand"];
            ((global::Xamarin.Forms.BindableObject)ColumnButton0).SetValue(global::Xamarin.Forms.ColumnDefinition.WidthProperty, new global::Xamarin.Forms.GridLengthTypeConverter().ConvertFromInvariantString("1*"));
            grdButtons.ColumnDefinitions.Add(ColumnButton0);
            ((global::Xamarin.Forms.BindableObject)ColumnButton1).SetValue(global::Xamarin.Forms.ColumnDefinition.WidthProperty, new global::Xamarin.Forms.GridLengthTypeConverter().ConvertFromInvariantString("1*"));
            grdButtons.ColumnDefinitions.Add(ColumnButton1);
            ((global::Xamarin.Forms.BindableObject)ColumnButton2).SetValue(global::Xamarin.Forms.ColumnDefinition.WidthProperty, new global::Xamarin.Forms.GridLengthTypeConverter().ConvertFromInvariantString("1*"));
            grdButtons.ColumnDefinitions.Add(ColumnButton2);
            restartButton.Style = (global::Xamarin.Forms.Style)Application.Current.Resources["StyleCommandButton"];
            ((global::Xamarin.Forms.BindableObject)restartButton).SetValue(global::Xamarin.Forms.Grid.ColumnProperty, 0);
            restartButton.Clicked += Restart_Button_Clicked;
            restartButton.Text = (string)new global::BitRateCalculator.Extensions.TranslateExtension(){ Text = "Button_Restart"}.ProvideValue(null);
            grdButtons.Children.Add(restartButton);
            sendButton.Style = (global::Xamarin.Forms.Style)Application.Current.Resources["StyleCommandButton"];
            ((global::Xamarin.Forms.BindableObject)sendButton).SetValue(global::Xamarin.Forms.Grid.ColumnProperty, 1);
            ((global::Xamarin.Forms.BindableObject)sendButton).SetBinding(global::Xamarin.Forms.Button.CommandProperty, new global::Xamarin.Forms.Binding("SendMailCommand"));
            sendButton.Text = (string)new global::BitRateCalculator.Extensions.TranslateExtension(){ Text = "Button_Send_Result"}.ProvideValue(null);
            grdButtons.Children.Add(sendButton);
            saveButton.Style = (global::Xamarin.Forms.Style)Application.Current.Resources["StyleCommandButton"];
            ((global::Xamarin.Forms.BindableObject)saveButton).SetValue(global::Xamarin.Forms.Grid.ColumnProperty, 2);
            ((global::Xamarin.Forms.BindableObject)saveButton).SetBinding(global::Xamarin.Forms.Button.CommandProperty, new global::Xamarin.Forms.Binding("SaveFileCommand"));
            saveButton.Text = (string)new global::BitRateCalculator.Extensions.TranslateExtension(){ Text = "Button_Save_Result"}.ProvideValue(null);
            grdButtons.Children.Add(saveButton);
            grdAll.Children.Add(grdButtons);
            Content = grdAll;
        }
    }
}
