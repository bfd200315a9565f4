/*
 * Builds in code the cell for one country row: a one-row grid of six small labels in a shared text
 * colour, each bound to one property of the row's data item and wrapped in a ViewCell.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Plugin.LocalNotifications;
using Plugin.LocalNotifications.Abstractions;

namespace ConquerTheWorld.Views
{
    public partial class CountryMapPageFull : ContentPage
    {
        private static readonly Color CountryRowTextColor = Color.FromHex("#ECEFF1");

        private static object LoadCountryRowTemplate()
        {
            var grid = new Grid { Padding = new Thickness(5, 5, 5, 5) };
            // All six labels sit in row 0, so each cell is one line of a fixed 20-unit height.
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(20) });

            // Column 0 holds the left-aligned name, and columns 1 to 5 hold the other bound
            // values, centred.
            grid.Children.Add(CreateCountryRowLabel("CName", 0, TextAlignment.Start));
            grid.Children.Add(CreateCountryRowLabel("CVHappy", 1, TextAlignment.Center));
            grid.Children.Add(CreateCountryRowLabel("CHappy", 2, TextAlignment.Center));
            grid.Children.Add(CreateCountryRowLabel("CUnStable", 3, TextAlignment.Center));
            grid.Children.Add(CreateCountryRowLabel("CSad", 4, TextAlignment.Center));
            grid.Children.Add(CreateCountryRowLabel("CVSad", 5, TextAlignment.Center));

            return new ViewCell { View = grid };
        }

        private static Label CreateCountryRowLabel(string bindingPath, int column, TextAlignment alignment)
        {
            var label = new Label
            {
                HorizontalTextAlignment = alignment,
                FontSize = 12,
                TextColor = CountryRowTextColor
            };
            // The path resolves against the cell's BindingContext, so each label shows that
            // property of whatever item the row displays.
            label.SetBinding(Label.TextProperty, new Binding(bindingPath));
            Grid.SetColumn(label, column);
            Grid.SetRow(label, 0);
            return label;
        }

    }
}
