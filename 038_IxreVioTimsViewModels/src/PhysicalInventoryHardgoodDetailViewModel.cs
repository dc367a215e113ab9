/*
 * Turns one detail line of a physical inventory count, together with its header, into a list row
 * with display quantities and a processing state. The header supplies the correct-previous setting
 * and the post date, and the detail supplies quantities, source and bin location. The row keeps
 * the detail so that Filter can match supplier, part and description through the standard clause,
 * or the bin location text. IsSelectedDetail is the only property stored through Set.
 */
namespace IxreVio.Tims.ViewModels
{
    using IxreVio.MobileCore.Models;
    using IxreVio.MobileCore.Models.Extensions;
    using IxreVio.MobileCore.ViewModels;
    using IxreVio.Tims.Models;
    using System;
    using System.Linq;

    public class PhysicalInventoryHardgoodDetailViewModel : BaseViewModel
    {
        private bool mIsSelectedDetail;
        private string[] mFilterFields;

        /// <summary>
        /// Leaves every property at its default, including PhysicalInventoryHardgoodDetail, which
        /// Filter reads.
        /// </summary>
        public PhysicalInventoryHardgoodDetailViewModel()
        {
        }

        public PhysicalInventoryHardgoodDetailViewModel(PhysicalInventoryHardgoodDetail physicalInventoryHardgoodDetail, PhysicalInventoryHardgood physicalInventoryHardgood)
        {
            PhysicalInventoryDetailId = physicalInventoryHardgoodDetail.PhysicalInventoryDetailId;
            // Trims the bin location on the passed detail itself, so the caller's object changes
            // as well as this row.
            physicalInventoryHardgoodDetail.BinLocation = physicalInventoryHardgoodDetail.BinLocation.NullTrim();
            SupplierPart = DataFormatter.FormatSupplierPart(physicalInventoryHardgoodDetail.Supplier, physicalInventoryHardgoodDetail.Part);
            Description = physicalInventoryHardgoodDetail.Description;
            var binLocation = DataFormatter.FormatLocation(physicalInventoryHardgoodDetail.BinLocation);

            // A blank formatted location is shown as "(BLANK)", and Filter then matches against
            // that text.
            if (string.IsNullOrWhiteSpace(binLocation))
            {
                BinLocation = "(BLANK)";
            }
            else
            {
                BinLocation = binLocation.Trim() ?? "";
            }

            decimal defaultForQty = default(decimal);

            // Chooses the quantity for ActualQuantity. A deleted count gives zero; under
            // correct-previous it is the counted quantity, or on hand minus committed when there
            // is no count; otherwise it is the counted quantity or zero. For example, with
            // correct-previous, no count, 10 on hand and 3 committed, ActualQuantity is 7.
            if (physicalInventoryHardgoodDetail.Source == (int)PhysicalInventoryTransactionSourceType.Delete)
            {
                defaultForQty = default(decimal);
            }
            else if (physicalInventoryHardgood.CorrectPrevious == 1M) // 1 = True
            {
                defaultForQty = physicalInventoryHardgoodDetail.CountedQuantity ?? physicalInventoryHardgoodDetail.QuantityOnHand - physicalInventoryHardgoodDetail.CommittedQuantity;
            }
            else
            {
                defaultForQty = physicalInventoryHardgoodDetail.CountedQuantity.GetValueOrDefault();
            }

            ActualQuantity = defaultForQty.ToStringUsingDecimalPlaces(physicalInventoryHardgoodDetail.DecimalsInQuantity);
            // Unlike ActualQuantity, this never falls back to on hand; a missing count shows as
            // zero.
            CountedQuantity = physicalInventoryHardgoodDetail.CountedQuantity.GetValueOrDefault().ToStringUsingDecimalPlaces(physicalInventoryHardgoodDetail.DecimalsInQuantity);
            HasBeenCounted = true;

            // A deleted source wins over every other state. A posted header gives CountPosted only
            // when the line has a count, and a line with no count clears HasBeenCounted and gets
            // None.
            if (physicalInventoryHardgoodDetail.Source == (int)PhysicalInventoryTransactionSourceType.Delete)
            {
                ProcessingStateType = PhysicalInventoryHardgoodDetailProcessingStateType.CountDeleted;
            }
            else
            {
                if (physicalInventoryHardgood.PostDate.HasValue && physicalInventoryHardgoodDetail.CountedQuantity.HasValue)
                {
                    ProcessingStateType = PhysicalInventoryHardgoodDetailProcessingStateType.CountPosted;
                }
                else if (physicalInventoryHardgoodDetail.CountedQuantity.HasValue)
                {
                    ProcessingStateType = PhysicalInventoryHardgoodDetailProcessingStateType.CountEntered;
                }
                else
                {
                    HasBeenCounted = false;
                    ProcessingStateType = PhysicalInventoryHardgoodDetailProcessingStateType.None;
                }
            }

            PresentationIndex = physicalInventoryHardgoodDetail.PresentationIndex.ToStringUsingDecimalPlaces(0);
            PhysicalInventoryHardgoodDetail = physicalInventoryHardgoodDetail;
            // Built after BinLocation may have become "(BLANK)".
            mFilterFields = new[] { BinLocation };
        }

        #region Public Properties

        public string ActualQuantity { get; set; }
        public string BinLocation { get; }
        public string CountedQuantity { get; set; }
        public string Description { get; }
        public bool HasBeenCounted { get; set; }
        public bool IsSelectedDetail { get { return mIsSelectedDetail; } set { Set(ref mIsSelectedDetail, value); } }
        public Guid PhysicalInventoryDetailId { get; set; }
        public PhysicalInventoryHardgoodDetail PhysicalInventoryHardgoodDetail { get; }
        public string PresentationIndex { get; }
        public PhysicalInventoryHardgoodDetailProcessingStateType ProcessingStateType { get; set; }
        public TimsRelayCommand<object> SelectForRecountCommand { get; set; }
        public string SupplierPart { get; }
        #endregion

        #region Public Methods
        /// <summary>
        /// When the base returns zero, obj must be a PhysicalInventoryHardgoodDetailViewModel or
        /// the cast throws.
        /// </summary>
        public override int CompareTo(object obj)
        {
            int comparedValue = base.CompareTo(obj);
            if (comparedValue == 0)
            {
                PhysicalInventoryHardgoodDetailViewModel model = (PhysicalInventoryHardgoodDetailViewModel)obj;
                comparedValue = string.Compare(SupplierPart, model.SupplierPart, StringComparison.CurrentCulture);
            }

            return comparedValue;
        }

        public bool Filter(string filterText)
        {
            // True when the standard clause matches the detail's supplier, part or description, or
            // when the bin location contains filterText, ignoring case.
            return CoreListViewFilterer.StandardItemFilterClause(PhysicalInventoryHardgoodDetail.Supplier, PhysicalInventoryHardgoodDetail.Part, PhysicalInventoryHardgoodDetail.Description, filterText)
                || mFilterFields.Any(field => field.Contains(filterText, StringComparison.CurrentCultureIgnoreCase));
        }
        #endregion
    }
}
