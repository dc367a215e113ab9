/*
 * Wraps a PickupReason for list display, exposing its code, a combined description and its tap
 * behaviour. Items built for optional lists toggle on each tap; the others only ever become
 * selected. The two static defaults are placeholders with an empty code, returned by the list page
 * when nothing is chosen.
 */
using System;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.Extensions;
using IxreVio.MobileCore.ViewModels.Contracts;

namespace IxreVio.MobileCore.ViewModels
{
    public class PickupReasonViewModel : BaseViewModel, IPickupReasonViewModel
    {
        private readonly bool mToggleWhenSelected;

        public PickupReasonViewModel(PickupReason pickupReason, bool toggleWhenSelected)
        {
            PickupReason = pickupReason;
            mToggleWhenSelected = toggleWhenSelected;
        }

        /// <summary>
        /// Shared static instances, so every caller receives the same object.
        /// </summary>
        public static PickupReasonViewModel DefaultOptional = new PickupReasonViewModel(new PickupReason { Code = string.Empty, DescriptionPrimary = "Select reason (optional)" }, false);
        public static PickupReasonViewModel DefaultRequired = new PickupReasonViewModel(new PickupReason { Code = string.Empty, DescriptionPrimary = "Select reason (required)" }, true);

        public string Code => PickupReason.Code;

        public string Description
        {
            get
            {
                // Secondary and tertiary text are appended after a space only when their NullTrim
                // form is non-empty, but they are appended as stored rather than trimmed.
                var desc = PickupReason.DescriptionPrimary.NullTrim();

                if (!string.IsNullOrEmpty(PickupReason.DescriptionSecondary.NullTrim()))
                {
                    desc += $" {PickupReason.DescriptionSecondary}";
                }

                if (!string.IsNullOrEmpty(PickupReason.DescriptionTertiary.NullTrim()))
                {
                    desc += $" {PickupReason.DescriptionTertiary}";
                }

                return desc;
            }
        }

        public PickupReason PickupReason { get; }

        public string ToString => $"{Code} - {Description}";

        /// <summary>
        /// Ties in the base ordering are broken by code under the current culture. The cast is
        /// unchecked, so it throws if obj is not a PickupReasonViewModel at that point.
        /// </summary>
        public override int CompareTo(object obj)
        {
            var result = base.CompareTo(obj);

            if (result == 0)
            {
                var pickupReasonViewModel = (PickupReasonViewModel)obj;
                result = string.Compare(Code, pickupReasonViewModel.Code, StringComparison.CurrentCulture);
            }

            return result;
        }

        public override void HandleListItemSelected()
        {
            // Toggling lets an optional list deselect a reason; otherwise a tap always leaves the
            // item selected.
            if (mToggleWhenSelected)
            {
                IsSelected = !IsSelected;
            }
            else
            {
                IsSelected = true;
            }
        }
    }
}
