/*
 * Builds the page's view tree in code as a two-column grid of labels, quantity entries, a tracking
 * list and buttons, all bound to the page's binding context. Bound flags and converters looked up
 * by key decide which views show, and three of the built views are kept in fields.
 */
using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.UserInterface.Common;
using IxreVio.MobileCore.UserInterface.Pages;
using IxreVio.MobileCore.UserInterface.Views;
using IxreVio.Tims.ViewModels;
using Xamarin.Forms;

namespace IxreVio.Tims.Pages
{
	public partial class TruckLoadInventoryItemPage : BaseContentPage
	{
		private StackLayout LoadUnloadLabel;
		private CUListView TrackingInfoListView;
		private FloatingSvgImageView ScanningButton;

		public TruckLoadInventoryItemPage()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Rows 0–8 size to content, row 9 gives the list the remaining height, row 10 is a 10-unit
		/// gap and row 11 holds the buttons, so the scan button spanning rows 10–11 overlaps the
		/// buttons.
		/// </summary>
		private void InitializeComponent()
		{
			Visual = VisualMarker.Material;

			var mainGrid = new Grid { RowSpacing = 0 };
			for (int row = 0; row < 9; row++)
			{
				mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			}
			mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
			mainGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(10) });
			mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			mainGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
			mainGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

			var searchableNavigationBar = new StandardSearchableNavigationBar();
			searchableNavigationBar.SetBinding(VisualElement.IsVisibleProperty, "ItemViewModel.HasTrackingInformation");
			AddToGrid(mainGrid, searchableNavigationBar, 0, 0, 2);

			var navigationBar = new StandardNavigationBar();
			navigationBar.SetBinding(VisualElement.IsVisibleProperty, new Binding("ItemViewModel.HasTrackingInformation", converter: GetConverter("InvertedBooleanConverter")));
			AddToGrid(mainGrid, navigationBar, 0, 0, 2);

			var supplierPartLabel = new Label
			{
				Style = AppStyles.Size18BoldTextStyle,
				Margin = new Thickness(5, 2, 2, 0)
			};
			supplierPartLabel.SetBinding(Label.TextProperty, "ItemViewModel.SupplierPart");
			AddToGrid(mainGrid, supplierPartLabel, 1, 0, 2);

			var descriptionLabel = new Label { Margin = new Thickness(5, 3, 0, 0) };
			descriptionLabel.SetBinding(Label.TextProperty, "ItemViewModel.Description");
			descriptionLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("ItemViewModel.Description", converter: GetConverter("StringToVisibilityConverter")));
			AddToGrid(mainGrid, descriptionLabel, 2, 0, 2);

			var noDescriptionLabel = new Label
			{
				Text = "No description provided",
				FontAttributes = FontAttributes.Italic,
				Margin = new Thickness(5, 3, 2, 0)
			};
			noDescriptionLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("ItemViewModel.Description", converter: GetConverter("InvertedStringToVisibilityConverter")));
			AddToGrid(mainGrid, noDescriptionLabel, 2, 0, 2);

			var stockLayout = new StackLayout
			{
				Orientation = StackOrientation.Horizontal,
				HorizontalOptions = LayoutOptions.Start,
				Margin = new Thickness(5, 10, 0, 0)
			};
			stockLayout.Children.Add(new Label { Text = "Stock:" });
			var stockLabel = new Label();
			stockLabel.SetBinding(Label.TextProperty, "ItemViewModel.QuantityStock");
			stockLayout.Children.Add(stockLabel);
			AddToGrid(mainGrid, stockLayout, 3, 0);

			var onOrderLayout = new StackLayout
			{
				Orientation = StackOrientation.Horizontal,
				HorizontalOptions = LayoutOptions.Start,
				Margin = new Thickness(5, 10, 0, 0)
			};
			onOrderLayout.Children.Add(new Label { Text = "On Orders:" });
			var onOrderLabel = new Label();
			onOrderLabel.SetBinding(Label.TextProperty, "ItemViewModel.QuantityOnOrder");
			onOrderLayout.Children.Add(onOrderLabel);
			AddToGrid(mainGrid, onOrderLayout, 3, 1);

			var loadUnloadLayout = new StackLayout
			{
				Orientation = StackOrientation.Horizontal,
				HorizontalOptions = LayoutOptions.Start,
				Margin = new Thickness(5, 5, 0, 0)
			};
			loadUnloadLayout.Children.Add(new Label { Text = "Loaded:", Style = AppStyles.Size17BoldTextStyle });
			var quantityLoadedLabel = new Label { Style = AppStyles.Size17BoldTextStyle };
			quantityLoadedLabel.SetBinding(Label.TextProperty, "ItemViewModel.QuantityLoaded");
			loadUnloadLayout.Children.Add(quantityLoadedLabel);
			var overOrShortLabel = new Label { Style = AppStyles.Size17BoldTextStyle };
			overOrShortLabel.SetBinding(Label.TextProperty, new Binding("ItemViewModel.LoadedOverOrShortText", BindingMode.TwoWay));
			loadUnloadLayout.Children.Add(overOrShortLabel);
			AddToGrid(mainGrid, loadUnloadLayout, 4, 0, 2);

			var quantityGrid = new Grid
			{
				HorizontalOptions = LayoutOptions.End,
				Margin = new Thickness(5, 25, 5, 0),
				RowSpacing = 0
			};
			quantityGrid.SetBinding(VisualElement.IsVisibleProperty, "ItemViewModel.LoadedByQuantity");
			quantityGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			quantityGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			quantityGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			quantityGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) });
			quantityGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(4) });
			quantityGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
			quantityGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
			quantityGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

			var primaryUomLabel = CreateUnitOfMeasureLabel("ItemViewModel.PrimaryUnitOfMeasure");
			AddToGrid(quantityGrid, primaryUomLabel, 0, 0);

			var primaryQuantityEntry = CreateQuantityEntry("ItemViewModel.QuantityLoadedUnloadedPrimaryUom");
			AddToGrid(quantityGrid, primaryQuantityEntry, 0, 2);

			var secondaryUomLabel = CreateUnitOfMeasureLabel("ItemViewModel.SecondaryUnitOfMeasure");
			secondaryUomLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("ItemViewModel.SecondaryUnitOfMeasure", converter: GetConverter("StringToVisibilityConverter")));
			AddToGrid(quantityGrid, secondaryUomLabel, 1, 0);

			var secondaryQuantityEntry = CreateQuantityEntry("ItemViewModel.QuantityLoadedUnloadedSecondaryUom");
			secondaryQuantityEntry.SetBinding(VisualElement.IsVisibleProperty, new Binding("ItemViewModel.SecondaryUnitOfMeasure", converter: GetConverter("StringToVisibilityConverter")));
			AddToGrid(quantityGrid, secondaryQuantityEntry, 1, 2);

			var tertiaryUomLabel = new Label
			{
				TextColor = AppColors.Gray,
				VerticalOptions = LayoutOptions.Center
			};
			tertiaryUomLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("ItemViewModel.TertiaryUnitOfMeasure", converter: GetConverter("StringToVisibilityConverter")));
			tertiaryUomLabel.SetBinding(Label.TextProperty, "ItemViewModel.TertiaryUnitOfMeasure");
			AddToGrid(quantityGrid, tertiaryUomLabel, 2, 0);

			var tertiaryQuantityEntry = CreateQuantityEntry("ItemViewModel.QuantityLoadedUnloadedTertiaryUom");
			tertiaryQuantityEntry.SetBinding(VisualElement.IsVisibleProperty, new Binding("ItemViewModel.TertiaryUnitOfMeasure", converter: GetConverter("StringToVisibilityConverter")));
			AddToGrid(quantityGrid, tertiaryQuantityEntry, 2, 2);

			AddToGrid(mainGrid, quantityGrid, 5, 0, 2);

			var separator = new BoxView
			{
				Color = AppColors.GrayVeryLight,
				HeightRequest = 5,
				VerticalOptions = LayoutOptions.Center,
				Opacity = 0.5,
				Margin = new Thickness(0, 5, 0, 0)
			};
			separator.SetBinding(VisualElement.IsVisibleProperty, "ItemViewModel.HasTrackingInformation");
			AddToGrid(mainGrid, separator, 6, 0, 2);

			var trackingInfoTitleLabel = new Label
			{
				TextColor = AppColors.BlueTims,
				Style = AppStyles.Size16TextStyle,
				Margin = new Thickness(5, 3, 0, 0)
			};
			trackingInfoTitleLabel.SetBinding(Label.TextProperty, "ItemViewModel.TrackingInfoTitle");
			trackingInfoTitleLabel.SetBinding(VisualElement.IsVisibleProperty, "ItemViewModel.HasTrackingInformation");
			AddToGrid(mainGrid, trackingInfoTitleLabel, 7, 0, 2);

			var resultCountLabel = new Label
			{
				Style = AppStyles.Size15TextStyle,
				Margin = new Thickness(5, 5, 0, 0)
			};
			resultCountLabel.SetBinding(Label.TextProperty, "ResultCountText");
			resultCountLabel.SetBinding(VisualElement.IsVisibleProperty, "ItemViewModel.HasTrackingInformation");
			Grid.SetRow(resultCountLabel, 8);
			mainGrid.Children.Add(resultCountLabel);

			var trackingInfoListView = new CUListView { Margin = new Thickness(5, 0, 2, 5) };
			trackingInfoListView.SetBinding(ListView.ItemsSourceProperty, "FinalizedItemList");
			trackingInfoListView.SetBinding(VisualElement.IsVisibleProperty, "ItemViewModel.HasTrackingInformation");
			trackingInfoListView.ItemTemplate = CreateTrackingInformationTemplate();
			AddToGrid(mainGrid, trackingInfoListView, 9, 0, 2);

			var buttonGroup = new StandardButtonGroup();
			buttonGroup.SetBinding(StandardButtonGroup.CancelButtonCommandProperty, "BackCommand");
			buttonGroup.SetBinding(StandardButtonGroup.SaveButtonCommandProperty, "SaveCommand");
			AddToGrid(mainGrid, buttonGroup, 11, 0, 2);

			var scanningButton = new FloatingSvgImageView
			{
				VerticalOptions = LayoutOptions.Start,
				HorizontalOptions = LayoutOptions.Center
			};
			Grid.SetRowSpan(scanningButton, 2);
			scanningButton.SetValue(ClickableSvgImageView.SvgFileNameProperty, "BarcodeCircle.svg");
			scanningButton.SetBinding(ClickableSvgImageView.CommandProperty, "ScanCommand");
			scanningButton.SetBinding(VisualElement.IsVisibleProperty, "CanScanTrackingInformation");
			AddToGrid(mainGrid, scanningButton, 10, 0, 2);

			LoadUnloadLabel = loadUnloadLayout;
			TrackingInfoListView = trackingInfoListView;
			ScanningButton = scanningButton;

			Content = mainGrid;
		}

		private static void AddToGrid(Grid grid, View view, int row, int column, int columnSpan = 1)
		{
			Grid.SetRow(view, row);
			Grid.SetColumn(view, column);
			Grid.SetColumnSpan(view, columnSpan);
			grid.Children.Add(view);
		}

		private static Label CreateUnitOfMeasureLabel(string unitOfMeasurePath)
		{
			var label = new Label
			{
				TextColor = AppColors.Gray,
				VerticalOptions = LayoutOptions.Center
			};
			label.SetBinding(Label.TextProperty, unitOfMeasurePath);
			return label;
		}

		private static CUEntry CreateQuantityEntry(string quantityPath)
		{
			var entry = new CUEntry
			{
				VerticalOptions = LayoutOptions.Center,
				WidthRequest = 120,
				CUEntryBehaviorType = CUEntryBehaviorType.Numeric
			};
			entry.SetValue(CUEntry.DisallowNegativesProperty, true);
			entry.SetBinding(Entry.TextProperty, quantityPath);
			// Quantity entries place no limit on the number of characters.
			entry.SetValue(CUEntry.MaxCharactersProperty, (int?)null);
			return entry;
		}

		/// <summary>
		/// Page resources are searched first, then application resources. A key missing from both
		/// makes the application indexer throw.
		/// </summary>
		private IValueConverter GetConverter(string key)
		{
			if (Resources != null && Resources.TryGetValue(key, out object value))
			{
				return (IValueConverter)value;
			}

			return (IValueConverter)Application.Current.Resources[key];
		}
	}
}
