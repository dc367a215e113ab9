/*
 * Adapts one CylinderBalanceSummary to the cylinder summary row properties as a rental-group row,
 * turning every count into a string on each get. The constructor stores the summary both as
 * CylinderBalanceSummary and as BackingObject. Rental method and rate are always empty for these
 * rows.
 */
using IxreVio.MobileCore.Models.Extensions;
using IxreVio.Tims.Models;

namespace IxreVio.Tims.ViewModels
{
    public class CylinderSummaryViewModel : BaseCylinderSummaryViewModel
    {
        #region Constructors

        public CylinderSummaryViewModel(CylinderBalanceSummary cylinderBalanceSummary)
        {
            CylinderBalanceSummary = cylinderBalanceSummary;
            BackingObject = CylinderBalanceSummary;
        }

        #endregion

        #region Base Class Property Overrides

        public override string BeginningBalance => CylinderBalanceSummary.BeginningBalance.ToString();

        /// <summary>
        /// Counts use plain ToString, unlike the item row, which formats contested and
        /// customer-owned quantities with decimal places.
        /// </summary>
        public override string Contested => CylinderBalanceSummary.Contested.ToString();

        public override string CustomerOwned => CylinderBalanceSummary.CustomerOwned.ToString();

        public override string EndingBalance => CylinderBalanceSummary.EndingBalance.ToString();

        public override bool IsRentalGroup => true;

        public override string Leases => CylinderBalanceSummary.Leases.ToString();

        public override string NetBalance => CylinderBalanceSummary.NetBalance.ToString();

        /// <summary>
        /// The group code and description are upper-cased before NullTrim is applied.
        /// </summary>
        public override string RentalGroup => CylinderBalanceSummary.RentalGroup.ToUpper().NullTrim();

        public override string RentalGroupDescription => CylinderBalanceSummary.RentalGroupDescription.ToUpper().NullTrim();

        public override string RentalMethod => string.Empty;

        public override string RentalRate => string.Empty;

        public override string Returns => CylinderBalanceSummary.Returns.ToString();

        public override string Ships => CylinderBalanceSummary.Ships.ToString();

        #endregion

        #region Public Properties

        /// <summary>
        /// Replacing the summary changes every derived value, while BackingObject keeps the one
        /// given to the constructor.
        /// </summary>
        public CylinderBalanceSummary CylinderBalanceSummary { get; set; }

        #endregion
    }
}
