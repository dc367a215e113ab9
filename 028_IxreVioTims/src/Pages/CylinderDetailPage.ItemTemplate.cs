/*
 * Builds one list cell in code: a ViewCell whose root grid stacks a group header, the cylinder row
 * and a separator. Every binding is a property name of CylinderDetailViewModel, resolved against
 * the cell's binding context. The header row shows only for the first item of a group, and the
 * ship or return line has its visibility driven through a converter. The converter comes from the
 * application's resources, so it must be registered before LoadDataTemplate runs.
 */
using Xamarin.Forms;
using IxreVio.Tims.ViewModels;
using IxreVio.MobileCore.UserInterface.Common;
using IxreVio.MobileCore.UserInterface.Pages;
using IxreVio.MobileCore.UserInterface.Views;

namespace IxreVio.Tims.Pages
{
	public partial class CylinderDetailPage : BaseContentPage
	{
		private sealed partial class CylinderItemTemplate
		{
			internal object[] ParentValues;
			internal object Root;

			internal object LoadDataTemplate()
			{
				// The resource indexer fails if no entry has this key, so the converter must exist
				// in the application's resources.
				var stringToVisibilityConverter = (IValueConverter)Application.Current.Resources["StringToVisibilityConverter"];

				var groupHeaderLabel = new Label
				{
					Style = AppStyles.Size15TextStyle,
					TextColor = AppColors.BlueTims
				};
				groupHeaderLabel.SetBinding(Label.TextProperty, nameof(CylinderDetailViewModel.GroupHeader));
				Grid.SetRow(groupHeaderLabel, 0);

				var groupHeaderGrid = new Grid
				{
					RowDefinitions =
					{
						new RowDefinition { Height = GridLength.Auto },
						new RowDefinition { Height = new GridLength(2) }
					}
				};
				Grid.SetRow(groupHeaderGrid, 0);
				// Hides the whole header grid, both the label and its 2-unit spacer row, for every
				// item that is not first in its group, so only one header shows per group.
				groupHeaderGrid.SetBinding(VisualElement.IsVisibleProperty, nameof(CylinderDetailViewModel.IsFirstInGrouping));
				groupHeaderGrid.Children.Add(groupHeaderLabel);

				var accentBar = new BoxView
				{
					BackgroundColor = AppColors.GrayVeryLight
				};
				// Placed in column 0 of contentGrid, which is fixed at 2 units, so the bar draws
				// as a thin strip down the row's left edge.
				Grid.SetRow(accentBar, 0);
				Grid.SetColumn(accentBar, 0);

				var cellTitleLabel = new Label
				{
					Style = AppStyles.Size16BoldTextStyle
				};
				cellTitleLabel.SetBinding(Label.TextProperty, nameof(CylinderDetailViewModel.CellTitle));
				// The title takes the star column and the date the auto column, so a long title
				// gets the leftover width while the date keeps its natural size.
				Grid.SetColumn(cellTitleLabel, 0);

				var invoiceDateLabel = new Label
				{
					Style = AppStyles.Size15TextStyle,
					Margin = new Thickness(5, 0, 2, 0)
				};
				invoiceDateLabel.SetBinding(Label.TextProperty, nameof(CylinderDetailViewModel.InvoiceDate));
				Grid.SetColumn(invoiceDateLabel, 1);

				var titleGrid = new Grid
				{
					ColumnSpacing = 0,
					ColumnDefinitions =
					{
						new ColumnDefinition { Width = GridLength.Star },
						new ColumnDefinition { Width = GridLength.Auto }
					}
				};
				Grid.SetRow(titleGrid, 1);
				titleGrid.Children.Add(cellTitleLabel);
				titleGrid.Children.Add(invoiceDateLabel);

				var shipReturnTitleLabel = new Label
				{
					Style = AppStyles.Size15TextStyle
				};
				shipReturnTitleLabel.SetBinding(Label.TextProperty, nameof(CylinderDetailViewModel.ShipReturnTitle));
				Grid.SetColumn(shipReturnTitleLabel, 0);
				// Both ship or return labels bind visibility to the same property through the same
				// converter, so the caption and its value show or hide together.
				shipReturnTitleLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding(nameof(CylinderDetailViewModel.ShipReturnExtendedInformation), converter: stringToVisibilityConverter));

				var shipReturnInformationLabel = new Label
				{
					Style = AppStyles.Size15TextStyle
				};
				shipReturnInformationLabel.SetBinding(Label.TextProperty, nameof(CylinderDetailViewModel.ShipReturnExtendedInformation));
				Grid.SetColumn(shipReturnInformationLabel, 1);
				shipReturnInformationLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding(nameof(CylinderDetailViewModel.ShipReturnExtendedInformation), converter: stringToVisibilityConverter));

				var shipReturnGrid = new Grid
				{
					ColumnSpacing = 2,
					ColumnDefinitions =
					{
						new ColumnDefinition { Width = GridLength.Auto },
						new ColumnDefinition { Width = GridLength.Star }
					}
				};
				// Row 2 of itemGrid, under the title grid in row 1; rows 0 and 3 are 2-unit
				// padding rows.
				Grid.SetRow(shipReturnGrid, 2);
				shipReturnGrid.Children.Add(shipReturnTitleLabel);
				shipReturnGrid.Children.Add(shipReturnInformationLabel);

				var itemGrid = new ListViewGrid();
				// Sits in column 1 of contentGrid, the star column beside the accent bar.
				Grid.SetRow(itemGrid, 0);
				Grid.SetColumn(itemGrid, 1);
				itemGrid.SetValue(ListViewGrid.CanBeSelectedProperty, false);
				itemGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(2) });
				itemGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
				itemGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
				itemGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(2) });
				itemGrid.Children.Add(titleGrid);
				itemGrid.Children.Add(shipReturnGrid);

				var contentGrid = new Grid
				{
					RowSpacing = 1,
					ColumnSpacing = 1,
					ColumnDefinitions =
					{
						new ColumnDefinition { Width = new GridLength(2) },
						new ColumnDefinition { Width = GridLength.Star }
					}
				};
				// The middle row of rootGrid, between the group header in row 0 and the separator
				// in row 2.
				Grid.SetRow(contentGrid, 1);
				contentGrid.Children.Add(accentBar);
				contentGrid.Children.Add(itemGrid);

				var separator = new CUListViewSeparator();
				Grid.SetColumn(separator, 0);
				// Row 2 of rootGrid has a fixed height of 5 units.
				Grid.SetRow(separator, 2);

				var rootGrid = new Grid
				{
					RowSpacing = 0,
					RowDefinitions =
					{
						new RowDefinition { Height = GridLength.Auto },
						new RowDefinition { Height = GridLength.Auto },
						new RowDefinition { Height = new GridLength(5) }
					}
				};
				rootGrid.Children.Add(groupHeaderGrid);
				rootGrid.Children.Add(contentGrid);
				rootGrid.Children.Add(separator);

				var viewCell = new ViewCell
				{
					View = rootGrid
				};
				// The cell goes back typed as object, so the caller decides how to use it.
				return viewCell;
			}
		}
	}
}
