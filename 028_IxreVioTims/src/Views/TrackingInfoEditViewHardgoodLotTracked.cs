/*
 * A lot-tracked tracking row that adds a whole-number quantity entry in the third column of the
 * first row. The entry is two-way bound to the view model's Quantity, and its background is
 * colored from ValidityState through a converter. When focus leaves the entry with text in it and
 * a primary identifier already set, the view model's Verify is called.
 */
using System;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.Models.Extensions;
using IxreVio.MobileCore.UserInterface.Common;
using IxreVio.MobileCore.UserInterface.Helpers;
using IxreVio.MobileCore.UserInterface.Views;
using IxreVio.Tims.Converters;
using IxreVio.Tims.ViewModels;
using Xamarin.Forms;

namespace IxreVio.Tims.Views
{
    public class TrackingInfoEditViewHardgoodLotTracked : TrackingInfoEditView
    {
        public TrackingInfoEditViewHardgoodLotTracked(ITrackingInfoViewModel viewModel) : base(viewModel)
        {
        }

        #region Overrides

        protected override void CreateQuantityEntry()
        {
            // The placeholder is red when the row is required and light gray otherwise. Input is
            // numeric, rejects negatives and allows zero decimal places.
            QuantityEntry = new CUEntry
            {
                VerticalOptions = LayoutOptions.End,
                WidthRequest = 120,
                PlaceholderColor =
                    ViewModel.IsRequired() ? AppColors.Red : AppColors.GrayLight,
                Placeholder = "Qty",
                CUEntryBehaviorType = CUEntryBehaviorType.Numeric,
                DisallowNegatives = true,
                DecimalPlaces = 0
            };

            QuantityEntry.SetBinding(Entry.TextProperty, nameof(ViewModel.Quantity), BindingMode.TwoWay);
            // One-way, because the entry only displays the validity state and never writes it.
            QuantityEntry.SetBinding(BackgroundColorProperty, nameof(ViewModel.ValidityState), BindingMode.OneWay, new TrackingInfoQtyValidityToColorConverter());

            // Verification is tied to losing focus rather than to each keystroke.
            QuantityEntry.Unfocused += QtyEntryComplete;

            this.AddChild(QuantityEntry, rowIndex: 0, columnIndex: 2);
        }
        //(Unfocused)
        protected static void QtyEntryComplete(object sender, EventArgs args)
        {
            if (!(sender is CUEntry entry)) return;
            
            // Blank text returns early, so clearing the field does not trigger verification.
            if (string.IsNullOrEmpty(entry.Text.NullTrim())) return;

            // A quantity typed before any primary identifier is entered is not verified here.
            if (entry.BindingContext is ITrackingInfoViewModel trackingInfoViewModel && !string.IsNullOrEmpty(trackingInfoViewModel.PrimaryIdentifier))
            {
                trackingInfoViewModel.Verify();
            }
        }

        #endregion
    }
}
