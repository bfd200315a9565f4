/*
 * Builds a Xamarin.Forms cell template for a list of wars. Each cell is a one-row grid of three
 * labels, showing name, date and status from left to right, bound by property name to a WarRow.
 */
using Xamarin.Forms;

namespace ConquerTheWorld.Views
{
    public partial class CountryListPage : ContentPage
    {
        /// <summary>
        /// Row model for the template. Only Name, Date, Status and StatusColor are bound; ID is not
        /// shown.
        /// </summary>
        class WarRow
        {
            public int ID { get; set; }
            public string Name { get; set; }
            public string Date { get; set; }
            public string Status { get; set; }
            public Color StatusColor { get; set; }
        }

        static DataTemplate CreateWarsTemplate()
        {
            // The factory lambda runs once per cell the list creates, so each cell gets its own
            // grid and labels.
            return new DataTemplate(() =>
            {
                // Only the row height is fixed. The labels use columns 0 to 2 without any
                // ColumnDefinitions added here.
                var grid = new Grid { Padding = new Thickness(0, 5, 0, 5) };
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(20) });

                var lightText = Color.FromRgb(236, 239, 241);

                var nameLabel = new Label
                {
                    HorizontalTextAlignment = TextAlignment.Start,
                    FontSize = 12,
                    TextColor = lightText
                };
                // Binding paths are plain strings; renaming a WarRow property without changing them
                // here leaves the label empty without any error.
                nameLabel.SetBinding(Label.TextProperty, "Name");
                Grid.SetColumn(nameLabel, 0);
                Grid.SetRow(nameLabel, 0);
                grid.Children.Add(nameLabel);

                var dateLabel = new Label
                {
                    HorizontalTextAlignment = TextAlignment.Center,
                    FontSize = 12,
                    TextColor = lightText
                };
                dateLabel.SetBinding(Label.TextProperty, "Date");
                Grid.SetColumn(dateLabel, 1);
                Grid.SetRow(dateLabel, 0);
                grid.Children.Add(dateLabel);

                // No fixed TextColor is set here; the StatusColor binding colours each row's
                // status.
                var statusLabel = new Label
                {
                    HorizontalTextAlignment = TextAlignment.End,
                    FontSize = 12
                };
                statusLabel.SetBinding(Label.TextProperty, "Status");
                statusLabel.SetBinding(Label.TextColorProperty, "StatusColor");
                Grid.SetColumn(statusLabel, 2);
                Grid.SetRow(statusLabel, 0);
                grid.Children.Add(statusLabel);

                return new ViewCell { View = grid };
            });
        }
    }
}
