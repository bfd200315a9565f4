/*
 * Builds a one-row list cell of six small light-coloured labels, each bound by property name to
 * the cell's binding context and set in its own grid column, the first left-aligned and the rest
 * centred.
 */
using Xamarin.Forms;

namespace ConquerTheWorld.Views
{
  public partial class CountryMapPage : ContentPage
  {
    private static readonly Color StatusTextColor = Color.FromHex("#ECEFF1");

    private static object LoadStatusCell()
    {
      var grid = new Grid { Padding = new Thickness(5, 5, 5, 5) };
      // Only one 20-unit row is defined, and every label is placed in row 0.
      grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(20) });

      grid.Children.Add(CreateStatusLabel("CFreeArea", 0, TextAlignment.Start));
      grid.Children.Add(CreateStatusLabel("CVHappy", 1, TextAlignment.Center));
      grid.Children.Add(CreateStatusLabel("CHappy", 2, TextAlignment.Center));
      grid.Children.Add(CreateStatusLabel("CUnStable", 3, TextAlignment.Center));
      grid.Children.Add(CreateStatusLabel("CSad", 4, TextAlignment.Center));
      grid.Children.Add(CreateStatusLabel("CVSad", 5, TextAlignment.Center));

      return new ViewCell { View = grid };
    }

    private static Label CreateStatusLabel(string path, int column, TextAlignment alignment)
    {
      var label = new Label();
      // The path resolves against the cell's BindingContext, so the bound item needs properties
      // with these exact names.
      label.SetBinding(Label.TextProperty, path);
      Grid.SetColumn(label, column);
      Grid.SetRow(label, 0);
      label.HorizontalTextAlignment = alignment;
      label.FontSize = 12;
      label.TextColor = StatusTextColor;
      return label;
    }
  }
}
