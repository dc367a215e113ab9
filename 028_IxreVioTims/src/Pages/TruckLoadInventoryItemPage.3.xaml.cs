/*
 * Builds a truck-load inventory item screen in code, binding each control to paths under
 * ItemViewModel on the page's BindingContext. The constructor runs BuildLayout once, and the page
 * then shows what the bound view model provides. Read-only labels show item data. Two-way entries
 * send typed quantities back to the view model. HasTrackingInformation and LoadedByQuantity switch
 * whole sections on and off, and a floating scan button is drawn over the content.
 */
using IxreVio.MobileCore.UserInterface.Pages;
using IxreVio.MobileCore.UserInterface.Views;
using Xamarin.Forms;

namespace IxreVio.Tims.Pages
{
	public partial class TruckLoadInventoryItemPage : BaseContentPage
	{
		#region Construction
		public TruckLoadInventoryItemPage()
		{
			// No BindingContext is set here, so each binding below stays unresolved until a
			// context exposing ItemViewModel is assigned; the controls then fill in and start
			// updating.
			BuildLayout();
		}
		#endregion

		#region Private Methods
		//------------------------------------------------------------
		//	BuildLayout
		//------------------------------------------------------------
		private void BuildLayout()
		{
			BoxView trackingSeparator = new BoxView { HeightRequest = 1 };
			// The separator and the tracking section share one visibility flag, so the divider
			// only appears when there is tracking content under it.
			trackingSeparator.SetBinding(VisualElement.IsVisibleProperty, "ItemViewModel.HasTrackingInformation");

			StackLayout trackingSection = new StackLayout();
			trackingSection.SetBinding(VisualElement.IsVisibleProperty, "ItemViewModel.HasTrackingInformation");

			Label supplierPartLabel = new Label();
			supplierPartLabel.SetBinding(Label.TextProperty, "ItemViewModel.SupplierPart");

			Label descriptionTitleLabel = new Label();
			descriptionTitleLabel.SetBinding(Label.TextProperty, "ItemViewModel.Description");

			Label mainDescriptionLabel = new Label();
			mainDescriptionLabel.SetBinding(Label.TextProperty, "ItemViewModel.Description");

			Label additionalDescriptionLabel = new Label();
			additionalDescriptionLabel.SetBinding(Label.TextProperty, "ItemViewModel.Description");

			Label quantityStockLabel = new Label();
			quantityStockLabel.SetBinding(Label.TextProperty, "ItemViewModel.QuantityStock");

			Label quantityOnOrderLabel = new Label();
			quantityOnOrderLabel.SetBinding(Label.TextProperty, "ItemViewModel.QuantityOnOrder");

			Entry loadedQuantityEntry = new Entry();
			// TwoWay lets text typed by the user flow back into QuantityLoaded, not just display
			// it.
			loadedQuantityEntry.SetBinding(Entry.TextProperty, "ItemViewModel.QuantityLoaded", BindingMode.TwoWay);

			Label loadedStateLabel = new Label();
			loadedStateLabel.SetBinding(Label.TextProperty, "ItemViewModel.LoadedOverOrShortText");

			Label primaryUnitLabel = new Label();
			primaryUnitLabel.SetBinding(Label.TextProperty, "ItemViewModel.PrimaryUnitOfMeasure");

			Entry primaryUnitQuantityEntry = new Entry();
			// Each unit-of-measure row has its own two-way quantity path, so the primary,
			// secondary and tertiary amounts are kept as separate values on the view model.
			primaryUnitQuantityEntry.SetBinding(Entry.TextProperty, "ItemViewModel.QuantityLoadedUnloadedPrimaryUom", BindingMode.TwoWay);

			Label secondaryUnitSeparatorLabel = new Label();
			secondaryUnitSeparatorLabel.SetBinding(Label.TextProperty, "ItemViewModel.SecondaryUnitOfMeasure");

			Label secondaryUnitLabel = new Label();
			secondaryUnitLabel.SetBinding(Label.TextProperty, "ItemViewModel.SecondaryUnitOfMeasure");

			Entry secondaryUnitQuantityEntry = new Entry();
			secondaryUnitQuantityEntry.SetBinding(Entry.TextProperty, "ItemViewModel.QuantityLoadedUnloadedSecondaryUom", BindingMode.TwoWay);
			// The placeholder uses the unit name, so an empty entry still shows which unit it
			// expects.
			secondaryUnitQuantityEntry.SetBinding(Entry.PlaceholderProperty, "ItemViewModel.SecondaryUnitOfMeasure");

			Label tertiaryUnitSeparatorLabel = new Label();
			tertiaryUnitSeparatorLabel.SetBinding(Label.TextProperty, "ItemViewModel.TertiaryUnitOfMeasure");

			Label tertiaryUnitLabel = new Label();
			tertiaryUnitLabel.SetBinding(Label.TextProperty, "ItemViewModel.TertiaryUnitOfMeasure");

			Entry tertiaryUnitQuantityEntry = new Entry();
			tertiaryUnitQuantityEntry.SetBinding(Entry.TextProperty, "ItemViewModel.QuantityLoadedUnloadedTertiaryUom", BindingMode.TwoWay);
			tertiaryUnitQuantityEntry.SetBinding(Entry.PlaceholderProperty, "ItemViewModel.TertiaryUnitOfMeasure");

			Label trackingInfoTitleLabel = new Label();
			trackingInfoTitleLabel.SetBinding(VisualElement.IsVisibleProperty, "ItemViewModel.HasTrackingInformation");
			trackingInfoTitleLabel.SetBinding(Label.TextProperty, "ItemViewModel.TrackingInfoTitle");

			// The list view is stored in a member rather than a local, so it can be reached after
			// layout; its visibility follows the same flag as its parent section.
			TrackingInfoListView = new CUListView();
			TrackingInfoListView.SetBinding(VisualElement.IsVisibleProperty, "ItemViewModel.HasTrackingInformation");

			Label resultCountLabel = new Label();
			// Unlike the other bindings, this path has no ItemViewModel prefix, so it is read
			// straight from the page's BindingContext.
			resultCountLabel.SetBinding(Label.TextProperty, "ResultCountText");

			LoadUnloadLabel = new StackLayout
			{
				Children =
				{
					new StackLayout
					{
						Orientation = StackOrientation.Horizontal,
						Children = { primaryUnitLabel, primaryUnitQuantityEntry }
					},
					new StackLayout
					{
						Orientation = StackOrientation.Horizontal,
						Children = { secondaryUnitSeparatorLabel, secondaryUnitLabel, secondaryUnitQuantityEntry }
					},
					new StackLayout
					{
						Orientation = StackOrientation.Horizontal,
						Children = { tertiaryUnitSeparatorLabel, tertiaryUnitLabel, tertiaryUnitQuantityEntry }
					}
				}
			};
			// The three unit rows are hidden together when LoadedByQuantity is false.
			LoadUnloadLabel.SetBinding(VisualElement.IsVisibleProperty, "ItemViewModel.LoadedByQuantity");

			trackingSection.Children.Add(trackingInfoTitleLabel);
			trackingSection.Children.Add(TrackingInfoListView);
			trackingSection.Children.Add(resultCountLabel);

			// The order of Children is the top-to-bottom display order of the page.
			StackLayout contentLayout = new StackLayout
			{
				Children =
				{
					supplierPartLabel,
					descriptionTitleLabel,
					mainDescriptionLabel,
					additionalDescriptionLabel,
					quantityStockLabel,
					quantityOnOrderLabel,
					loadedQuantityEntry,
					loadedStateLabel,
					LoadUnloadLabel,
					trackingSeparator,
					trackingSection
				}
			};

			ScanningButton = new FloatingSvgImageView
			{
				HorizontalOptions = LayoutOptions.End,
				VerticalOptions = LayoutOptions.End
			};

			// A Grid with no rows or columns puts both children in the same cell. Because the
			// button aligns to End on both axes, it floats over the bottom-right corner of the
			// content.
			Content = new Grid
			{
				Children = { contentLayout, ScanningButton }
			};
		}
		#endregion
	}
}
