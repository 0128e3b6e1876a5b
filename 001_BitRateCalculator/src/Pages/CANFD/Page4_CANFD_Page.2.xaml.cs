using BitRateCalculator.Extensions;
using BitRateCalculator.Helpers;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BitRateCalculator.Pages.CANFD
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Page4_CANFD_Page : ContentPage
    {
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
                // Binding paths are plain strings, so renaming the item's properties breaks these
                // bindings without a compile error.
                designatorLabel.SetBinding(Label.TextProperty, "Designator", BindingMode.OneWay);
                designatorLabel.Margin = new OnPlatform<Thickness>
                {
                    Platforms =
                    {
                        new On
                        {
                            // Only iOS gets the 20-unit left indent; other platforms keep a zero
                            // margin.
                            Platform = new List<string> { Device.iOS },
                            Value = new Thickness(20, 0, 0, 0)
                        }
                    }
                };

                // Scale shrinks only the drawn image; the layout still reserves its full size.
                var checkedImage = new Image
                {
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    Scale = 0.5
                };
                checkedImage.SetBinding(Image.SourceProperty, "FreqCheckedImage");
                // The path must match the item's property name exactly, including the lowercase
                // "isSelected", or the check mark never appears.
                checkedImage.SetBinding(VisualElement.IsVisibleProperty, "isSelected");

                var rowLayout = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal
                };
                // The label comes first, so the check mark stays at the right end.
                rowLayout.Children.Add(designatorLabel);
                rowLayout.Children.Add(checkedImage);

                return new NonFlashingViewCell
                {
                    View = rowLayout
                };
            });
        }
    }
}
