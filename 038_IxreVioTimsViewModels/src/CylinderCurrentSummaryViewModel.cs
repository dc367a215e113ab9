/*
 * Adapts one CylinderCurrent record to the string properties of BaseCylinderSummaryViewModel,
 * formatting quantities, balances and rental terms from the wrapped record on every get. The
 * constructor stores the record both as CylinderCurrent and as BackingObject, and rows of this
 * type report IsItem as true.
 */
using IxreVio.MobileCore.Models.Extensions;
using IxreVio.Tims.Models;
using Xamarin.Forms;

namespace IxreVio.Tims.ViewModels
{
    public class CylinderCurrentSummaryViewModel : BaseCylinderSummaryViewModel
    {
        #region Constructors

        public CylinderCurrentSummaryViewModel(CylinderCurrent cylinderCurrent)
        {
            CylinderCurrent = cylinderCurrent;
            // The record is also kept in BackingObject, next to the typed property.
            BackingObject = CylinderCurrent;
        }

        #endregion

        #region Base Class Property Overrides

        public override string BeginningBalance => CylinderCurrent.BeginningBalance.ToString();

        /// <summary>
        /// Contested and customer-owned quantities use ToStringUsingDecimalPlaces, while the
        /// balance counts use plain ToString.
        /// </summary>
        public override string Contested => CylinderCurrent.ContestedQuantity.ToStringUsingDecimalPlaces();

        public override string CustomerOwned => CylinderCurrent.CustomerOwnedQuantity.ToStringUsingDecimalPlaces();

        public override string EndingBalance => CylinderCurrent.EndingBalance.ToString();

        public override string FormattedSupplierPart => $"{Supplier} {Part}";

        public override bool IsItem => true;

        public override string ItemDescription => CylinderCurrent.ItemDescription.NullTrim();

        public override string Leases => CylinderCurrent.Leases.ToString();

        /// <summary>
        /// Joins the method and the currency-formatted rate with a slash; a rate of 1.5 under an
        /// en-US culture gives "&lt;method&gt;/$1.50".
        /// </summary>
        public override string MethodRate => $"{RentalMethod}" + "/" + $"{RentalRate}";

        public override string NetBalance => CylinderCurrent.NetBalance.ToString();

        public override string Part => CylinderCurrent.Part.NullTrim();

        public override string RentalGroup => CylinderCurrent.RentalGroup.NullTrim();

        public override string RentalGroupDescription => CylinderCurrent.RentalGroupDescription.NullTrim();

        public override string RentalMethod => CylinderCurrent.FormattedRentalMethod();

        public override string RentalRate => $"{CylinderCurrent.RentalRate:C}";

        public override string Returns => CylinderCurrent.Returns.ToString();

        public override string Ships => CylinderCurrent.Ships.ToString();

        public override string Supplier => CylinderCurrent.Supplier.NullTrim();

        #endregion

        #region Public Properties

        /// <summary>
        /// Public setter: replacing the record changes every derived value, but BackingObject keeps
        /// the record given to the constructor.
        /// </summary>
        public CylinderCurrent CylinderCurrent { get; set; }

        #endregion
    }
}
