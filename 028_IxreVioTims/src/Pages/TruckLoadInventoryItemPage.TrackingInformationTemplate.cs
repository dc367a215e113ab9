using IxreVio.MobileCore.App;
using IxreVio.MobileCore.IocService.Contracts;
using IxreVio.MobileCore.MessengerService.Contracts;
using IxreVio.MobileCore.UserInterface.Common;
using IxreVio.MobileCore.UserInterface.Pages;
using IxreVio.MobileCore.UserInterface.Views;
using IxreVio.Tims.Settings.Contracts;
using IxreVio.Tims.ViewModels;
using Xamarin.Forms;

namespace IxreVio.Tims.Pages
{
	public partial class TruckLoadInventoryItemPage : BaseContentPage
	{
#if PAGE_COPY // repeats the constructor in TruckLoadInventoryItemPage.Layout.cs
		public TruckLoadInventoryItemPage ()
		{
			InitializeComponent ();
		}
#endif

		/// <summary>
		/// Builds the row template for the finalized tracking entries; each cell binds to an entry
		/// exposing DeleteCommand and PrimaryIdentifier.
		/// </summary>
		private static DataTemplate CreateTrackingInformationTemplate ()
		{
			// The factory runs once per realized cell, so every row gets its own grids and labels
			// rather than sharing views.
			return new DataTemplate (() => {
				var outerGrid = new Grid {
					RowSpacing = 0,
					Padding = new Thickness (0, 10, 0, 0)
				};
				outerGrid.RowDefinitions.Add (new RowDefinition { Height = GridLength.Auto });

				var innerGrid = new Grid {
					RowSpacing = 1,
					ColumnSpacing = 1
				};
				Grid.SetRow (innerGrid, 0);
				innerGrid.ColumnDefinitions.Add (new ColumnDefinition { Width = GridLength.Auto });

				var itemGrid = new ListViewGrid ();
				Grid.SetRow (itemGrid, 0);
				// Turning off selection keeps a tap on the row from selecting it, so the red X is
				// the only action a row offers.
				itemGrid.SetValue (ListViewGrid.CanBeSelectedProperty, false);
				itemGrid.RowDefinitions.Add (new RowDefinition { Height = GridLength.Auto });
				itemGrid.ColumnDefinitions.Add (new ColumnDefinition { Width = GridLength.Auto });
				itemGrid.ColumnDefinitions.Add (new ColumnDefinition { Width = GridLength.Star });

				var deleteLabel = new ClickableLabelSimple {
					Text = "X",
					VerticalOptions = LayoutOptions.Center,
					TextColor = AppColors.Red,
					Margin = new Thickness (5, 0, 5, 0)
				};
				// Row 1 is past the single Auto row defined on itemGrid, so the grid adds an
				// auto-sized row for both labels.
				Grid.SetRow (deleteLabel, 1);
				Grid.SetColumn (deleteLabel, 0);
				deleteLabel.SetBinding (ClickableLabelSimple.CommandProperty, "DeleteCommand");
				itemGrid.Children.Add (deleteLabel);

				var identifierLabel = new Label {
					Margin = new Thickness (0, 0, 5, 0),
					VerticalOptions = LayoutOptions.Center
				};
				identifierLabel.SetBinding (Label.TextProperty, "PrimaryIdentifier");
				Grid.SetColumn (identifierLabel, 1);
				Grid.SetRow (identifierLabel, 1);
				itemGrid.Children.Add (identifierLabel);

				innerGrid.Children.Add (itemGrid);
				outerGrid.Children.Add (innerGrid);

				// The outer grid's 10-unit top padding spaces consecutive rows apart.
				return new ViewCell { View = outerGrid };
			});
		}
	}
}
