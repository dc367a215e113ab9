/*
 * A tracking-info edit row for serial-tracked cylinder lines, built on the TrackingInfoEditView
 * layout with two of its building steps replaced. The delivery flag goes to the base constructor
 * and is also kept here, and it decides whether a warning icon can be shown. When the view model
 * reports the row as required, a red notice goes in the first cell. That notice is visible only
 * while the validity state is one of the two required states.
 */
using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.SvgImageService;
using IxreVio.MobileCore.UserInterface.Common;
using IxreVio.MobileCore.UserInterface.Helpers;
using IxreVio.MobileCore.UserInterface.Views;
using IxreVio.Tims.ViewModels;
using Xamarin.Forms;

namespace IxreVio.Tims.Views
{
    public class TrackingInfoEditViewCylinderSerialTracked : TrackingInfoEditView
    {
        #region Fields

        /// <summary>
        /// Set once in the constructor and read later when the delete-button-or-warning slot is
        /// built.
        /// </summary>
        private bool mIsSerialBeingDelivered;

        #endregion

        public TrackingInfoEditViewCylinderSerialTracked(ITrackingInfoViewModel viewModel, bool isSerialBeingDelivered) : base(viewModel, isSerialBeingDelivered)
        {
            mIsSerialBeingDelivered = isSerialBeingDelivered;
        }

        #region Overrides

        protected override View CreateDeleteButtonOrWarningImage()
        {
            // Both conditions must hold. For example, a row in warning state on a line not being
            // delivered gets neither an icon nor a delete button from this method.
            if (!ViewModel.InWarningState || !mIsSerialBeingDelivered) return null;

            var image = new SvgImageAdvanced
            {
                SvgFileName = "Warning.svg",
                HeightRequest = AppStyles.DeviceIconSize20,
                WidthRequest = AppStyles.DeviceIconSize20,
                VerticalOptions = LayoutOptions.Center,
            };

            return image;
        }

        protected override void CreatePrimaryIdentifierEntry()
        {
            // This override never creates an identifier entry, so when the row is not required the
            // first cell stays empty.
            if (ViewModel.IsRequired())
            {
                var missingTagsLabel = new Label
                {
                    Text = "Missing required tag IDs",
                    VerticalOptions = LayoutOptions.End,
                    TextColor = AppColors.Red,
                    Style = AppStyles.Size16TextStyle,
                };

                // The label is created only if the row is required at build time. After that its
                // visibility follows the validity state, true only for Required or
                // RequiredDeliveryPickup.
                missingTagsLabel.SetBinding(IsVisibleProperty, BuildValidityStateBinding(s => s == TrackingInfoValidityState.Required || s == TrackingInfoValidityState.RequiredDeliveryPickup));

                this.AddChild(missingTagsLabel, rowIndex: 0, columnIndex: 0);
            }
        }

        #endregion
    }
}
