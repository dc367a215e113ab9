/*
 * Builds the edit rows for a gas order line that is not ACM-tracked. It does this through two
 * overrides of the base view. AddViewsBeforeQuantities may add volume and customer-owned rows and
 * register per-cf pricing, then appends a price-per-cf row after the base rows.
 * AddAdditionalShipReturnSection adds a ship or return row for the requested direction. Each
 * ship/return row holds either an editable quantity entry or a read-only label, depending on
 * CanEditShipReturns, and that control is stored in one of the two dictionaries under its
 * direction.
 */
using System.Collections.Generic;
using Xamarin.Forms;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.UserInterface.Common;
using IxreVio.MobileCore.UserInterface.Helpers;
using IxreVio.MobileCore.UserInterface.Views;
using IxreVio.Tims.Models;
using IxreVio.Tims.ViewModels;

namespace IxreVio.Tims.Views
{
	public class OrderLineEditViewCylinder : OrderLineEditViewBase
	{
		/// <summary>
		/// Controls created per direction; a later call for the same direction replaces the stored
		/// control.
		/// </summary>
		private readonly Dictionary<ShipOrReturn, Entry> mOrderLineShipReturnEntries;
		private readonly Dictionary<ShipOrReturn, Label> mOrderLineShipReturnLabels;

		public OrderLineEditViewCylinder(IOrderLineViewModel viewModel)
			: base(viewModel)
		{
			mOrderLineShipReturnLabels = new Dictionary<ShipOrReturn, Label>();
			mOrderLineShipReturnEntries = new Dictionary<ShipOrReturn, Entry>();
		}

		private Grid _CreateCustomerOwnedView()
		{
			var stackLayout = new OrderLineEditGrid { BindingContext = ViewModel };

			var label = new Label
			{
				Text = "CUSTOMER OWNED",
				VerticalOptions = LayoutOptions.Center,
				TextColor = AppColors.Gray,
				IsEnabled = !ViewModel.IsInquiryOnly()
			};
			stackLayout.AddChild(label, 0, 0, 1, 1);

			var entry = new YesNoSwitch { VerticalOptions = LayoutOptions.Center };
			entry.SetBinding(Switch.IsToggledProperty, nameof(ViewModel.IsCustomerOwned));
			stackLayout.AddChild(entry, 0, 2, 1, 1);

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

			// Lines whose ship/return counts can't be edited show the current Returns or Ships
			// value in a label instead of an entry.
			if (ViewModel.CanEditShipReturns)
			{
				mOrderLineShipReturnEntries[shipOrReturn] = CreateQuantityEntry(shipOrReturn,
					CoreConstants.ShipReturnBindings[shipOrReturn]);
				stackLayout.AddChild(mOrderLineShipReturnEntries[shipOrReturn], 0, 2, 1, 1);
			}
			else
			{
				mOrderLineShipReturnLabels[shipOrReturn] = CreateQuantityLabel(
					shipOrReturn == ShipOrReturn.Return ? ViewModel.Returns : ViewModel.Ships,
					CoreConstants.ShipReturnBindings[shipOrReturn]);
				stackLayout.AddChild(mOrderLineShipReturnLabels[shipOrReturn], 0, 2, 1, 1);
			}

			return stackLayout;
		}

		private Grid _CreateVolumeView()
		{
			var stackLayout = new OrderLineEditGrid {BindingContext = ViewModel};

			var volumeLabel = new Label
			{
				Text = "VOLUME",
				VerticalOptions = LayoutOptions.Center,
				TextColor = AppColors.Gray,
				IsEnabled = !ViewModel.IsInquiryOnly()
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

			// Coercion runs when the field loses focus, rather than as each character is typed
			// through the two-way binding.
			volumeEntry.Unfocused += (sender, args) =>
			{
				if (!args.IsFocused)
					ViewModel.CoerceVolume();
			};

			stackLayout.AddChild(volumeEntry, 0, 2, 1, 1);

			return stackLayout;
		}

		protected override void AddAdditionalShipReturnSection(ShipOrReturn shipOrReturn)
		{
			// A non-quote line gets a row only for directions set in CylinderShipReturn; with only
			// Ship set, for example, the Return call adds nothing. ACM-tracked lines get every
			// requested row, quote or not.
			if ((!ViewModel.OrderLine.IsQuote && ViewModel.CylinderShipReturn.HasFlag(shipOrReturn))
				|| ViewModel.IsCylinderAcmTracked)
				Children.Add(_CreateShipReturnEntrySection(shipOrReturn));
		}

		protected override void AddViewsBeforeQuantities()
		{
			View pricePerCfStackLayout = null;

			// ACM-tracked lines skip the volume and customer-owned rows entirely; other lines need
			// one of the three print, display or variable-volume conditions.
			if (!ViewModel.IsCylinderAcmTracked)
			{
				if (ViewModel.OrderLine.Item.DoPrintShipsAndReturns || StaticConfiguration.Order.DoDisplayCustomerOwnedCylinder || ViewModel.OrderLine.IsVariableVolumeGas)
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

					if (StaticConfiguration.Order.DoDisplayCustomerOwnedCylinder && !ViewModel.OrderLine.IsQuote)
						Children.Add(_CreateCustomerOwnedView());
				}
			}

			// The PerCf option is registered before the base step runs, but the price-per-cf row
			// is appended after it, so the row follows whatever the base adds.
			if (pricePerCfStackLayout != null)
				ViewModel.AddPricingOption(OrderLinePriceSourceType.PerCf);

			base.AddViewsBeforeQuantities();

			if (pricePerCfStackLayout != null)
				Children.Add(pricePerCfStackLayout);
		}
	}
}
