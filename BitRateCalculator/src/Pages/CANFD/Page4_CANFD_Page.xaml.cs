/*
 * Builds the fourth CAN FD page entirely in code, with no XAML: a list of available frequencies, a
 * nominal sample point range in percent and a nominal bit duration range in time quanta, followed
 * by a Next button. The page's binding context is the Page4_CANFD view model taken from the
 * application's Locator resource, and every binding below resolves against it. Each range section
 * has a header switch, and the flag that switch is bound to also enables or disables that
 * section's two entries. The three sections sit in rows 0, 2 and 4 of a scrolling grid with spacer
 * rows between them, and the button's command grid stays below the scroll view.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using BitRateCalculator.Helpers;
using BitRateCalculator.Helpers.Behaviors;
using BitRateCalculator.Extensions;
using BitRateCalculator.Pages.MISC;
using System.Diagnostics;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using System.Collections.Generic;

namespace BitRateCalculator.Pages.CANFD
{
    /// <summary>
    /// Page 4 - In this page all data entered on previous one will be available for consulting for the user.
    /// This displays a list of the available frequencies using for it a ListView.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Page4_CANFD_Page : ContentPage
    {
        #region Constructors

        /// <summary>
        /// Constructor. Initialize the App Component
        /// </summary>
        public Page4_CANFD_Page()
        {
            // Calls the layout builder defined below in this class, which sets the binding context
            // first so that the bindings of all child controls find the view model.
            InitializeComponent();
        }

        #endregion

        #region Layout

        /// <summary>
        /// One colour, shared by both header switches through CreateHeaderGrid.
        /// </summary>
        private static readonly Color SwitchOnColor = Color.FromRgb(200, 30, 60);

        /// <summary>
        /// Builds the page layout: the frequency list, the sample point range,
        /// the bit duration range and the command button.
        /// </summary>
        private void InitializeComponent()
        {
            SetBinding(BindingContextProperty, new Binding("Page4_CANFD", source: GetResource("Locator")));
            NavigationPage.SetTitleView(this, new NavigationView());

            var contentGrid = new Grid
            {
                BackgroundColor = Color.WhiteSmoke,
                Margin = UIConstants.ContentSpacing
            };
            contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            contentGrid.RowDefinitions.Add(new RowDefinition { Height = UIConstants.InterOptionSpacing });
            contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            contentGrid.RowDefinitions.Add(new RowDefinition { Height = UIConstants.InterOptionSpacing });
            contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            contentGrid.RowDefinitions.Add(new RowDefinition());

            contentGrid.Children.Add(CreateFrequencySection());

            var samplePointSection = CreateSamplePointSection();
            Grid.SetRow(samplePointSection, 2);
            contentGrid.Children.Add(samplePointSection);

            var bitDurationSection = CreateBitDurationSection();
            Grid.SetRow(bitDurationSection, 4);
            contentGrid.Children.Add(bitDurationSection);

            var scrollView = new ScrollView
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                Content = contentGrid
            };

            var nextButton = new Button
            {
                Style = (Style)GetResource("StyleCommandButton"),
                Text = Translate("Button_Next")
            };
            nextButton.Clicked += OnNextButtonClicked;

            var commandGrid = new Grid
            {
                Style = (Style)GetResource("StyleGridCommand")
            };
            commandGrid.Children.Add(nextButton);

            var pageLayout = new StackLayout
            {
                BackgroundColor = Color.WhiteSmoke
            };
            pageLayout.Children.Add(scrollView);
            pageLayout.Children.Add(commandGrid);

            Content = pageLayout;
        }

        /// <summary>
        /// Has no Grid.SetRow call, so InitializeComponent places this section in row 0 of the
        /// content grid by default.
        /// </summary>
        private StackLayout CreateFrequencySection()
        {
            var titleGrid = new Grid();
            Grid.SetRow(titleGrid, 0);
            titleGrid.Children.Add(CreateTitleLabel("Frequencies_Title"));

            // Fixed at 280 units high and placed inside the page's ScrollView, so the section
            // keeps the same size whatever the number of frequencies.
            var frequencyList = new NoAnimationListView
            {
                HeightRequest = 280,
                ItemTemplate = CreateFrequencyItemTemplate(),
                BackgroundColor = Color.WhiteSmoke,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            // Taps on a row go to ListView_ItemTapped.
            frequencyList.ItemTapped += ListView_ItemTapped;
            // Rows come from the view model's AvailableFrequencies, and the selected row is tied
            // to SelectedFrequencyItem.
            frequencyList.SetBinding(ListView.ItemsSourceProperty, "AvailableFrequencies");
            frequencyList.SetBinding(ListView.SelectedItemProperty, "SelectedFrequencyItem");

            var descriptionLabel = new Label
            {
                Style = (Style)GetResource("StyleInfoLabel"),
                Text = Translate("Frequency_Description"),
                VerticalOptions = LayoutOptions.StartAndExpand
            };

            // Stacks the title, the list and the description from top to bottom.
            var section = new StackLayout();
            section.Children.Add(titleGrid);
            section.Children.Add(frequencyList);
            section.Children.Add(descriptionLabel);
            return section;
        }

        /// <summary>
        /// Each generated row shows the item's Designator on the left and a check image on the
        /// right, and the image is visible only while that item's isSelected is true.
        /// </summary>
        private DataTemplate CreateFrequencyItemTemplate()
        {
            return new DataTemplate(() =>
            {
                var designatorLabel = new Label
                {
                    TextColor = Color.Black,
                    FontSize = 18,
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };
                designatorLabel.SetBinding(Label.TextProperty, "Designator", BindingMode.OneWay);
                // Only iOS is listed, so iOS gets a 20-unit left indent and every other platform
                // falls back to a zero Thickness.
                designatorLabel.Margin = new OnPlatform<Thickness>
                {
                    Platforms =
                    {
                        new On
                        {
                            Platform = new List<string> { Device.iOS },
                            Value = new Thickness(20, 0, 0, 0)
                        }
                    }
                };

                var checkedImage = new Image
                {
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    Scale = 0.5
                };
                checkedImage.SetBinding(Image.SourceProperty, "FreqCheckedImage");
                checkedImage.SetBinding(VisualElement.IsVisibleProperty, "isSelected");

                var rowLayout = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal
                };
                rowLayout.Children.Add(designatorLabel);
                rowLayout.Children.Add(checkedImage);

                // Wraps the row in a NonFlashingViewCell rather than a plain ViewCell.
                return new NonFlashingViewCell
                {
                    View = rowLayout
                };
            });
        }

        /// <summary>
        /// Fills the six range columns as "From", entry, "%", "To", entry, "%", with the two
        /// entries bound to TxtSamplePointFrom and TxtSamplePointTo.
        /// </summary>
        private StackLayout CreateSamplePointSection()
        {
            var rangeGrid = CreateRangeGrid();
            rangeGrid.Children.Add(CreateValueLabel(0, Translate("From_Label_Text")));
            rangeGrid.Children.Add(CreateSamplePointEntry(1, "TxtSamplePointFrom"));
            rangeGrid.Children.Add(CreateValueLabel(2, "%"));
            rangeGrid.Children.Add(CreateValueLabel(3, Translate("To_Label_Text")));
            rangeGrid.Children.Add(CreateSamplePointEntry(4, "TxtSamplePointTo"));
            rangeGrid.Children.Add(CreateValueLabel(5, "%"));

            var descriptionLabel = new Label
            {
                Style = (Style)GetResource("StyleInfoLabel"),
                Text = Translate("Nominal_Sample_Point_Description"),
                HorizontalOptions = LayoutOptions.StartAndExpand
            };

            var section = new StackLayout();
            // The header switch is bound to IsSamplePointChecked, the same flag that
            // CreateSamplePointEntry binds to IsEnabled, so turning the switch off disables both
            // percent entries.
            section.Children.Add(CreateHeaderGrid("Nominal_Sample_Point_Title", "IsSamplePointChecked"));
            section.Children.Add(rangeGrid);
            section.Children.Add(descriptionLabel);
            return section;
        }

        /// <summary>
        /// Mirrors the sample point section in "tqs" units, but its entries are validated against
        /// the view model's MinimumTimeQuanta and MaximumTimeQuanta, and IsTimeQuantaChecked
        /// enables them.
        /// </summary>
        private StackLayout CreateBitDurationSection()
        {
            var rangeGrid = CreateRangeGrid();
            rangeGrid.Children.Add(CreateValueLabel(0, Translate("From_Label_Text")));
            rangeGrid.Children.Add(CreateTimeQuantaEntry(1, "TxtTimeQuantaFrom"));
            rangeGrid.Children.Add(CreateValueLabel(2, "tqs"));
            rangeGrid.Children.Add(CreateValueLabel(3, Translate("To_Label_Text")));
            rangeGrid.Children.Add(CreateTimeQuantaEntry(4, "TxtTimeQuantaTo"));
            rangeGrid.Children.Add(CreateValueLabel(5, "tqs"));

            var descriptionLabel = new Label
            {
                Style = (Style)GetResource("StyleInfoLabel"),
                Text = Translate("Nominal_Bit_Duration_Description"),
                HorizontalOptions = LayoutOptions.StartAndExpand
            };

            var section = new StackLayout();
            section.Children.Add(CreateHeaderGrid("Nominal_Bit_Duration_Title", "IsTimeQuantaChecked"));
            section.Children.Add(rangeGrid);
            section.Children.Add(descriptionLabel);
            return section;
        }

        private static Label CreateTitleLabel(string textKey)
        {
            return new Label
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Start,
                FontSize = 20,
                FontAttributes = FontAttributes.Bold,
                TextColor = Color.Black,
                Text = Translate(textKey)
            };
        }

        /// <summary>
        /// Gives the title a star column and the switch an auto column, so the switch keeps its
        /// natural width at the right edge and the title takes the rest.
        /// </summary>
        private static Grid CreateHeaderGrid(string titleKey, string toggledPath)
        {
            var headerGrid = new Grid();
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition());
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            var titleLabel = CreateTitleLabel(titleKey);
            Grid.SetColumn(titleLabel, 0);
            headerGrid.Children.Add(titleLabel);

            var optionSwitch = new Xamarin.Forms.Switch
            {
                OnColor = SwitchOnColor,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.End
            };
            Grid.SetColumn(optionSwitch, 1);
            // The binding path comes from the caller, so the one helper serves both the sample
            // point section and the bit duration section.
            optionSwitch.SetBinding(Xamarin.Forms.Switch.IsToggledProperty, toggledPath);
            headerGrid.Children.Add(optionSwitch);

            return headerGrid;
        }

        /// <summary>
        /// Columns 0 and 3 are auto-sized for the "From" and "To" labels. The four star columns
        /// split the remaining width equally: on a 340-unit grid with two 40-unit labels, each
        /// entry and each unit label gets (340 - 80) / 4 = 65 units.
        /// </summary>
        private static Grid CreateRangeGrid()
        {
            var rangeGrid = new Grid();
            rangeGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            rangeGrid.ColumnDefinitions.Add(new ColumnDefinition());
            rangeGrid.ColumnDefinitions.Add(new ColumnDefinition());
            rangeGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            rangeGrid.ColumnDefinitions.Add(new ColumnDefinition());
            rangeGrid.ColumnDefinitions.Add(new ColumnDefinition());
            return rangeGrid;
        }

        /// <summary>
        /// Sets the text exactly as passed, so callers translate it first when needed, while "%"
        /// and "tqs" are passed as literals.
        /// </summary>
        private static Label CreateValueLabel(int column, string text)
        {
            var label = new Label
            {
                Text = text,
                FontSize = 18,
                TextColor = Color.Black,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            Grid.SetColumn(label, column);
            return label;
        }

        /// <summary>
        /// Allows up to three characters on a numeric keyboard and is enabled only while
        /// IsSamplePointChecked is true. Its NumericValidationBehavior gets no minimum or maximum
        /// bound, unlike the time quanta entries.
        /// </summary>
        private static Entry CreateSamplePointEntry(int column, string textPath)
        {
            var entry = new Entry
            {
                MaxLength = 3,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.StartAndExpand,
                WidthRequest = 80,
                FontSize = 18,
                Keyboard = Keyboard.Numeric
            };
            Grid.SetColumn(entry, column);
            entry.SetBinding(IsEnabledProperty, "IsSamplePointChecked");
            // The explicit TwoWay binding sends typed text back to the view model property named
            // by textPath.
            entry.SetBinding(Entry.TextProperty, new Binding(textPath, BindingMode.TwoWay));
            entry.Behaviors.Add(new NumericValidationBehavior());
            return entry;
        }

        /// <summary>
        /// Has the same three-character numeric limit as the sample point entry, but no width or
        /// font size request, and it is enabled through IsTimeQuantaChecked.
        /// </summary>
        private static Entry CreateTimeQuantaEntry(int column, string textPath)
        {
            var entry = new Entry
            {
                MaxLength = 3,
                VerticalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                Keyboard = Keyboard.Numeric
            };
            Grid.SetColumn(entry, column);
            entry.SetBinding(IsEnabledProperty, "IsTimeQuantaChecked");
            entry.SetBinding(Entry.TextProperty, textPath);

            var validation = new NumericValidationBehavior();
            // Behaviors do not inherit the entry's binding context in Xamarin.Forms, so the
            // context is set to the same Locator view model here, and the MinValue and MaxValue
            // bindings below can then resolve. Each call creates a new behavior instance, so the
            // two entries never share one.
            validation.SetBinding(BindingContextProperty, new Binding("Page4_CANFD", source: GetResource("Locator")));
            validation.SetBinding(NumericValidationBehavior.MinValueProperty, "MinimumTimeQuanta");
            validation.SetBinding(NumericValidationBehavior.MaxValueProperty, "MaximumTimeQuanta");
            entry.Behaviors.Add(validation);

            return entry;
        }

        /// <summary>
        /// Reads the application-level resource dictionary by key, and the callers cast the result
        /// to Style where they need one.
        /// </summary>
        private static object GetResource(string key)
        {
            return Application.Current.Resources[key];
        }

        private static string Translate(string key)
        {
            // Calls the markup extension directly from code with no service provider and casts the
            // result to string, so each text is fixed once when the page is built, not kept up to
            // date by a binding.
            return (string)new TranslateExtension { Text = key }.ProvideValue(null);
        }

        #endregion
    }
}
