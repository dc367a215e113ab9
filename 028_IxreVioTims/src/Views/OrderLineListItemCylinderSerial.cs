/*
 * Renders the ship and return tracking tags for a gas cylinder order line beneath the base
 * quantity rows. AddQuantityInformation first builds the base layout. For non-quote lines it then
 * adds a "Ships: n" count row and the ship tag block, followed by a "Returns: n" count row and the
 * return tag block. Each block is a nested two-column grid, with a caption column sized to content
 * and a tag column taking the rest, which AddOrderQuantityTrackingInfo builds and places in the
 * last ContentGrid row. The private helpers append rows to that grid through the shared mGrid and
 * mRowCounter fields, so they may only run after AddOrderQuantityTrackingInfo has created the grid
 * and reset the counter.
 */
using System;
using Xamarin.Forms;
using IxreVio.MobileCore.UserInterface.Common;
using System.Linq;
using IxreVio.Tims.Models;
using IxreVio.Tims.ViewModels;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.UserInterface.Helpers;
using IxreVio.MobileCore.SvgImageService;

namespace IxreVio.Tims.Views
{
    public class OrderLineListItemCylinderSerial : OrderLineListItemBase
    {
        #region Fields

        /// <summary>
        /// Set by each AddOrderQuantityTrackingInfo call and read by _AddShipOrReturnToGrid during
        /// that same call; it can only be true while the Ship block is built, so the later Return
        /// call sets it back to false.
        /// </summary>
        private bool mIsMissingRequiredShipTrackingInfo = false;
        /// <summary>
        /// The nested grid for the block currently being built; a new instance replaces it on every
        /// AddOrderQuantityTrackingInfo call that has something to show.
        /// </summary>
        private Grid mGrid;
        /// <summary>
        /// Index of the last row added to mGrid; the helpers increment it before adding a row, so
        /// it must hold -1 before the first row of a block.
        /// </summary>
        private int mRowCounter;

        #endregion Fields

        #region Public Methods

        public OrderLineListItemCylinderSerial(IOrderLineViewModel viewModel)
            : base(viewModel)
        {
        }

        /// <summary>
        /// Adds at most one ContentGrid row for the given direction. It does so only when that
        /// direction has tags or, for Ship, when required tags are missing; otherwise the layout is
        /// left unchanged.
        /// </summary>
        public void AddOrderQuantityTrackingInfo(ShipOrReturn shipOrReturn)
        {
            // False when the list is null, which also keeps _AddShipOrReturnToGrid from
            // enumerating a null list.
            var trackingInfoForShipOrReturn = ViewModel.TrackingInformationViewModels != null && ViewModel.TrackingInformationViewModels.Any(vm => vm.ShipOrReturn == shipOrReturn);
            // Only the Ship direction can raise the missing-tags warning, and both checks must
            // pass, so missing tracking that is not required shows nothing.
            mIsMissingRequiredShipTrackingInfo = shipOrReturn == ShipOrReturn.Ship && ViewModel.IsMissingTrackingInformation(ShipOrReturn.Ship) && ViewModel.IsTrackingInfoRequired(ShipOrReturn.Ship);

            if (trackingInfoForShipOrReturn || mIsMissingRequiredShipTrackingInfo)
            {
                ContentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

                mGrid = new Grid
                {
                    ColumnDefinitions = new ColumnDefinitionCollection
                    {
                        new ColumnDefinition{ Width = GridLength.Auto, },
                        new ColumnDefinition{ Width = GridLength.Star, }
                    },
                    RowSpacing = 2,
                };

                // Reset for the new grid so its rows are numbered from 0 even though the previous
                // block left the counter at its own last row.
                mRowCounter = -1;

                // When tags exist, _AddShipOrReturnToGrid appends the missing warning itself after
                // the tags; the else branch covers the case with no tags at all, so the warning is
                // never added twice.
                if (trackingInfoForShipOrReturn)
                {
                    _AddShipOrReturnToGrid(shipOrReturn);
                }
                else if (mIsMissingRequiredShipTrackingInfo)
                {
                    _AddMissingShipInformation();
                }

                // The block goes into the row just added, starting at column 1 and spanning all
                // remaining columns, so it lines up under the count label.
                ContentGrid.AddChild(mGrid,
                                  rowIndex: ContentGrid.RowDefinitions.Count - 1,
                                  columnIndex: 1,
                                  columnSpan: ContentGrid.ColumnDefinitions.Count - 1);
            }
        }

        #endregion Public Methods

        #region Public Overridden Methods

        public override void AddQuantityInformation()
        {
            base.AddQuantityInformation();

            // Quote lines get only the base quantity rows and no ship or return information.
            if (!ViewModel.OrderLine.IsQuote)
            {
                // -----------------------------------------------------------------
                // Ship/Return Tracking Info
                // -----------------------------------------------------------------
                ContentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                // The count falls back to 0 when the tracking list is null, so the label still
                // reads "Ships: 0".
                var shipToDisplay = new Label
                {
                    Style = AppStyles.Size14BoldTextStyle,
                    Text = $"Ships: {ViewModel.TrackingInformationViewModels?.Count(vm => vm.ShipOrReturn == ShipOrReturn.Ship) ?? 0}"
                };
                ContentGrid.AddChild(shipToDisplay, rowIndex: ContentGrid.RowDefinitions.Count - 1, columnIndex: 1, columnSpan: ContentGrid.ColumnDefinitions.Count - 1);
                // Called right after the count row so the tag block lands in the row below it; the
                // same order is repeated for returns.
                AddOrderQuantityTrackingInfo(ShipOrReturn.Ship);

                ContentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                var returnToDisplay = new Label
                {
                    Style = AppStyles.Size14BoldTextStyle,
                    Text = $"Returns: {ViewModel.TrackingInformationViewModels?.Count(vm => vm.ShipOrReturn == ShipOrReturn.Return) ?? 0}"
                };
                ContentGrid.AddChild(returnToDisplay, rowIndex: ContentGrid.RowDefinitions.Count - 1, columnIndex: 1, columnSpan: ContentGrid.ColumnDefinitions.Count - 1);
                AddOrderQuantityTrackingInfo(ShipOrReturn.Return);
            }
        }

        #endregion Public Overridden Methods

        #region Private Methods

        /// <summary>
        /// Appends one row of red text; the last argument is mGrid's column count, so the message
        /// spans both columns.
        /// </summary>
        private void _AddMissingShipInformation()
        {
            mRowCounter++;
            mGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            mGrid.AddChild(new Label
            {
                VerticalOptions = LayoutOptions.Start,
                Style = AppStyles.Size14TextStyle,
                Text = $"Missing required tag IDs",
                FontAttributes = FontAttributes.Italic,
                TextColor = AppColors.Red,
                LineBreakMode = LineBreakMode.TailTruncation
            }, mRowCounter, 0, 1, mGrid.ColumnDefinitions.Count);
        }

        /// <summary>
        /// Relies on mGrid existing, mRowCounter being current and TrackingInformationViewModels
        /// being non-null, all set up by AddOrderQuantityTrackingInfo before it calls this.
        /// </summary>
        private void _AddShipOrReturnToGrid(ShipOrReturn shipOrReturn)
        {
            var showTagIdCaption = true;
            // Tags are listed one per row, sorted by PrimaryIdentifier. Example: ship tags "B2"
            // and "A1" give row 0 with "Tag IDs: " and A1 and row 1 with B2 alone; if required
            // ship tags are still missing, row 2 holds the red warning.
            foreach (var viewModelTrackingInfo in ViewModel.TrackingInformationViewModels.Where(vm => vm.ShipOrReturn == shipOrReturn).OrderBy(vm => vm.PrimaryIdentifier))
            {
                mRowCounter++;
                mGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

                // Only the first row carries the caption in column 0; later rows leave that cell
                // empty so the tags form a single column.
                if (showTagIdCaption)
                {
                    mGrid.AddChild(new Label
                    {
                        VerticalOptions = LayoutOptions.Start,
                        Style = AppStyles.Size14TextStyle,
                        Text = ViewModel.TrackingInformationViewModels.Count(vm => vm.ShipOrReturn == shipOrReturn) > 1 ? "Tag IDs: " : "Tag ID: ",
                        FontAttributes = FontAttributes.Italic,
                        Margin = mGrid.RowDefinitions.Count > 1 ? new Thickness(0, 5, 0, 0) : new Thickness(0)
                    }, mRowCounter, 0, 1, 1);
                }

                var serialText = new Label
                {
                    VerticalOptions = LayoutOptions.Start,
                    Style = AppStyles.Size14TextStyle,
                    Text = viewModelTrackingInfo.PrimaryIdentifier,
                    FontAttributes = FontAttributes.Italic,
                    Margin = mGrid.RowDefinitions.Count > 1 && showTagIdCaption ? new Thickness(0, 5, 0, 0) : new Thickness(0)
                };

                // A tag in warning state is highlighted only in PhysicalInventory or
                // StagingCounting mode; in other modes it is shown like any other tag.
                if (viewModelTrackingInfo.InWarningState)
                {
                    if (ViewModel.OrderLine.MobileOrderMode == MobileOrderMode.PhysicalInventory || ViewModel.OrderLine.MobileOrderMode == MobileOrderMode.StagingCounting)
                    {
                        serialText.TextColor = AppColors.Red;

                        // A small inner grid places the red tag text and a warning icon side by
                        // side inside the tag column.
                        var gridPhysicalInventoryWarning = new Grid
                        {
                            RowDefinitions = new RowDefinitionCollection
                            {
                                new RowDefinition { Height = GridLength.Auto }
                            },
                            ColumnDefinitions = new ColumnDefinitionCollection
                            {
                                new ColumnDefinition { Width = GridLength.Auto },
                                new ColumnDefinition { Width = GridLength.Auto }
                            }
                        };

                        gridPhysicalInventoryWarning.AddChild(serialText, 0, 0, 1, 1);

                        gridPhysicalInventoryWarning.AddChild(new SvgImageAdvanced
                        {
                            SvgFileName = "Warning.svg",
                            HeightRequest = AppStyles.DeviceIconSize15,
                            WidthRequest = AppStyles.DeviceIconSize15,
                            VerticalOptions = LayoutOptions.Center
                        }, 0, 1, 1, 1);

                        mGrid.AddChild(gridPhysicalInventoryWarning, mRowCounter, 1, 1, 1);
                    }
                    else
                    {
                        mGrid.AddChild(serialText, mRowCounter, 1, 1, 1);
                    }
                }
                else
                {
                    mGrid.AddChild(serialText, mRowCounter, 1, 1, 1);
                }

                // Cleared after the first pass so no later row repeats the caption.
                showTagIdCaption = false;
            }

            // Adds the warning below any tags already listed, since some tags can exist while
            // required ones are still missing.
            if (shipOrReturn == ShipOrReturn.Ship && mIsMissingRequiredShipTrackingInfo)
            {
                _AddMissingShipInformation();
            }
        }

        #endregion Private Methods
    }
}
