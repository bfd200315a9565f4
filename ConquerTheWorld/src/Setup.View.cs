/*
 * Builds a two-row loading screen: an image above, with a hidden name label and loading labels
 * below.
 */
using Xamarin.Forms;

namespace ConquerTheWorld
{
	public partial class Setup : ContentPage
	{
		Image imgLoading;
		StackLayout slLoadingName;
		Label lblLoadingName;
		Label lblLoading;
		Label lblLoadingDot;

		private void InitializeComponent()
		{
			BackgroundColor = Color.FromHex("#607D8B");

			var grid = new Grid();
			grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
			grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });

			var slImage = new StackLayout
			{
				VerticalOptions = LayoutOptions.EndAndExpand,
				HorizontalOptions = LayoutOptions.CenterAndExpand,
				Padding = new Thickness(0)
			};
			Grid.SetRow(slImage, 0);
			Grid.SetColumn(slImage, 0);

			imgLoading = new Image
			{
				Source = ImageSource.FromFile("emojivhappy.png"),
				Aspect = Aspect.AspectFit,
				HeightRequest = 90
			};
			slImage.Children.Add(imgLoading);
			grid.Children.Add(slImage);

			var slText = new StackLayout
			{
				Orientation = StackOrientation.Vertical,
				VerticalOptions = LayoutOptions.StartAndExpand,
				HorizontalOptions = LayoutOptions.CenterAndExpand,
				Padding = new Thickness(0)
			};
			Grid.SetRow(slText, 1);
			Grid.SetColumn(slText, 0);

			slLoadingName = new StackLayout
			{
				Orientation = StackOrientation.Vertical,
				Padding = new Thickness(0),
				IsVisible = false
			};
			lblLoadingName = new Label
			{
				FontSize = 25,
				HorizontalTextAlignment = TextAlignment.Start,
				VerticalTextAlignment = TextAlignment.End,
				TextColor = Color.FromHex("#ECEFF1")
			};
			slLoadingName.Children.Add(lblLoadingName);
			slText.Children.Add(slLoadingName);

			var slLoading = new StackLayout
			{
				Orientation = StackOrientation.Horizontal,
				Padding = new Thickness(0)
			};
			lblLoading = new Label
			{
				FontSize = 20,
				HorizontalTextAlignment = TextAlignment.Center,
				VerticalTextAlignment = TextAlignment.Start,
				TextColor = Color.FromHex("#ECEFF1")
			};
			slLoading.Children.Add(lblLoading);
			lblLoadingDot = new Label
			{
				FontSize = 20,
				HorizontalTextAlignment = TextAlignment.Center,
				TextColor = Color.FromHex("#ECEFF1")
			};
			slLoading.Children.Add(lblLoadingDot);
			slText.Children.Add(slLoading);

			grid.Children.Add(slText);

			Content = grid;
		}
	}
}
