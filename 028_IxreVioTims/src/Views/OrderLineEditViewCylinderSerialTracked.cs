/*
 * Builds the edit rows for an ACM-tracked gas order line. Whether the line may be customer owned
 * is fixed once in the constructor. That flag decides whether the customer-owned row appears and
 * whether ship/return quantities can be edited. Editable entries and read-only labels share one
 * cell, and IsCustomerOwned shows exactly one of them. Semi-transparent overlays are layered over
 * the customer-owned row when the converted tracking count is true, and over the volume row when
 * volume entry is disallowed. Every tracking update is followed by a view-model validation.
 */
using System.Collections.Generic;
using Xamarin.Forms;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.UserInterface.Common;
using IxreVio.MobileCore.UserInterface.Converters;
using IxreVio.MobileCore.UserInterface.Helpers;
using IxreVio.MobileCore.UserInterface.Views;
using IxreVio.Tims.Models;
using IxreVio.Tims.ViewModels;

namespace IxreVio.Tims.Views
{
	public class OrderLineEditViewCylinderSerialTracked : OrderLineEditViewBase
	{
		/// <summary>
		/// Computed once from the order line and the customer-owned display setting; later changes
		/// to either aren't picked up by this view.
		/// </summary>
		private readonly bool mAllowCustomerOwned;
		private readonly Dictionary<ShipOrReturn, Entry> mOrderLineShipReturnEntries;
		private readonly Dictionary<ShipOrReturn, Label> mOrderLineShipReturnLabels;

		public OrderLineEditViewCylinderSerialTracked(IOrderLineViewModel viewModel)
			: base(viewModel)
		{
			mOrderLineShipReturnLabels = new Dictionary<ShipOrReturn, Label>();
			mOrderLineShipReturnEntries = new Dictionary<ShipOrReturn, Entry>();

			mAllowCustomerOwned = OrderExtensions.CanAcmLineBeCustomerOwned(ViewModel.OrderLine, StaticConfiguration.Order.DoDisplayCustomerOwnedCylinder);
		}

		public override bool HasTrackingInformationOverride => true;

		private Grid _CreateCustomerOwnedView()
		{
			var stackLayout = new OrderLineEditGrid { BindingContext = ViewModel };

			var label = new Label
			{
				Text = "CUSTOMER OWNED",
				VerticalOptions = LayoutOptions.Center,
				TextColor = AppColors.Gray
			};
			stackLayout.AddChild(label, 0, 0, 1, 1);

			var entry = new YesNoSwitch { VerticalOptions = LayoutOptions.Center };
			entry.SetBinding(Switch.IsToggledProperty, nameof(ViewModel.IsCustomerOwned));
			stackLayout.AddChild(entry, 0, 2, 1, 1);

			var coverView = new BoxView
			{
				BackgroundColor = AppColors.WhiteLowTransparency,
				Opacity = 0.5
			};

			// Shown whenever IntToBooleanConverter turns TrackingInformationCount into true; added
			// last, so it is layered over the label and switch.
			coverView.SetBinding(BoxView.IsVisibleProperty, nameof(ViewModel.TrackingInformationCount),
				converter: new IntToBooleanConverter());

			stackLayout.AddChild(coverView, 0, 0, 1, 3);

			return stackLayout;
		}

		private Grid _CreateShipReturnEntrySection(ShipOrReturn shipOrReturn)
		{
			var stackLayout = new OrderLineEditGrid();

			Label label = new Label
			{
				Text = CoreConstants.ShipReturnSectionHeaders[shipOrReturn],
				VerticalOptions = LayoutOptions.Center,
				TextColor = AppColors.Gray
			};

			stackLayout.AddChild(label, 0, 0, 1, 1);

			// The label is always created and added; the entry exists only when customer ownership
			// is allowed.
			mOrderLineShipReturnLabels[shipOrReturn] = CreateQuantityLabel(
				shipOrReturn == ShipOrReturn.Return ? ViewModel.Returns : ViewModel.Ships,
					CoreConstants.ShipReturnBindings[shipOrReturn]);

			if (mAllowCustomerOwned)
			{
				mOrderLineShipReturnEntries[shipOrReturn] = CreateQuantityEntry(shipOrReturn,
					CoreConstants.ShipReturnBindings[shipOrReturn]);

				// Entry and label share the same cell: IsCustomerOwned true shows the entry, and
				// false shows the label through the inverted converter. Without customer ownership
				// the label has no visibility binding and stays shown.
				mOrderLineShipReturnEntries[shipOrReturn].SetBinding(VisualElement.IsVisibleProperty,
					nameof(ViewModel.IsCustomerOwned));
				stackLayout.AddChild(mOrderLineShipReturnEntries[shipOrReturn], 0, 2, 1, 1);

				mOrderLineShipReturnLabels[shipOrReturn].SetBinding(VisualElement.IsVisibleProperty,
					nameof(ViewModel.IsCustomerOwned), converter: new InvertedBooleanConverter());
			}

			stackLayout.AddChild(mOrderLineShipReturnLabels[shipOrReturn], 0, 2, 1, 1);

			return stackLayout;
		}

		private Grid _CreateVolumeView()
		{
			var stackLayout = new OrderLineEditGrid { BindingContext = ViewModel };

			var volumeLabel = new Label
			{
				Text = "VOLUME",
				VerticalOptions = LayoutOptions.Center,
				TextColor = AppColors.Gray
			};
			stackLayout.AddChild(volumeLabel, 0, 0, 1, 1);

			var volumeEntry = new CUEntry
			{
				VerticalOptions = LayoutOptions.Center,
				WidthRequest = 120,
				BindingContext = ViewModel,
				CUEntryBehaviorType = CUEntryBehaviorType.Numeric,
				DisallowNegatives = true,
				DecimalPlaces = ViewModel.DecimalsInVolume
			};

			volumeEntry.SetBinding(Entry.TextProperty, new Binding(nameof(ViewModel.Volume),
				mode: BindingMode.TwoWay, converter: null, converterParameter: null, stringFormat: null));

			volumeEntry.Unfocused += (sender, args) =>
			{
				if (!args.IsFocused)
					ViewModel.CoerceVolume();
			};

			stackLayout.AddChild(volumeEntry, 0, 2, 1, 1);

			var coverView = new BoxView
			{
				BackgroundColor = AppColors.WhiteLowTransparency,
				Opacity = 0.5
			};

			// The overlay appears when AllowVolumeEntry is false, through the inverted converter.
			coverView.SetBinding(BoxView.IsVisibleProperty, nameof(ViewModel.AllowVolumeEntry),
				converter: new InvertedBooleanConverter());

			stackLayout.AddChild(coverView, 0, 0, 1, 3);

			return stackLayout;
		}

		protected override void AddAdditionalShipReturnSection(ShipOrReturn shipOrReturn)
		{
			// Unlike the plain cylinder view, there is no CylinderShipReturn flag check: every
			// requested direction gets a row on a non-quote line.
			if (!ViewModel.OrderLine.IsQuote)
				Children.Add(_CreateShipReturnEntrySection(shipOrReturn));
		}

		protected override void AddViewsBeforeQuantities()
		{
			View pricePerCfStackLayout = null;

			// The volume row depends only on IsVolumeRequired; the customer-owned row also needs a
			// non-quote line. Pricing keeps the plain cylinder order: PerCf is registered before
			// the base rows, and the price row is appended after them.
			if (mAllowCustomerOwned || ViewModel.IsVolumeRequired)
			{
				if (ViewModel.IsVolumeRequired)
				{
					Children.Add(_CreateVolumeView());
					if (ViewModel.AllowPriceOverride)
					{
						pricePerCfStackLayout = CreatePricePerCfView();
						ViewModel.UpdateOverridePrice();
					}
				}
				if (!ViewModel.OrderLine.IsQuote  && mAllowCustomerOwned)
					Children.Add(_CreateCustomerOwnedView());
			}

			if (pricePerCfStackLayout != null)
				ViewModel.AddPricingOption(OrderLinePriceSourceType.PerCf);

			base.AddViewsBeforeQuantities();

			if (pricePerCfStackLayout != null)
				Children.Add(pricePerCfStackLayout);
		}

		protected override void OnTrackingInformationUpdated(ITrackingInfoViewModel viewModel,
			TrackingInfoUpdateType updateEventType)
		{
			// Validation runs after the base handler so it sees whatever that handler changed.
			base.OnTrackingInformationUpdated(viewModel, updateEventType);

			ViewModel.Validate();
		}
	}
}
