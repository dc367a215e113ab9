/*
 * Shows one CylinderCurrent record as list-row text outside the cylinder summary hierarchy,
 * computing every string from the record on each get. Quantities and balances become strings, and
 * supplier and part are joined for display. CompareTo falls back to the supplier-part text when
 * the base ordering ties.
 */
using System;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.Extensions;
using IxreVio.MobileCore.ViewModels;
using IxreVio.Tims.Models;
using GalaSoft.MvvmLight.Command;

namespace IxreVio.Tims.ViewModels
{
    public class CylinderCurrentViewModel : BaseViewModel, ICylinderCurrentViewModel
    {
        public CylinderCurrentViewModel(CylinderCurrent cylinderCurrent)
        {
            CylinderCurrent = cylinderCurrent;
        }

        public string BeginningBalance => CylinderCurrent.BeginningBalance.ToString();

        /// <summary>
        /// Quantities use ToStringUsingDecimalPlaces; balance counts use plain ToString.
        /// </summary>
        public string Contested => CylinderCurrent.ContestedQuantity.ToStringUsingDecimalPlaces();

        public string CustomerOwned => CylinderCurrent.CustomerOwnedQuantity.ToStringUsingDecimalPlaces();

        public CylinderCurrent CylinderCurrent { get; set; }

        public string EndingBalance => CylinderCurrent.EndingBalance.ToString();

        public string FormattedSupplierPart => $"{Supplier} {Part}";

        /// <summary>
        /// Upper-cased form of the supplier-part text; CompareTo uses the mixed-case form instead.
        /// </summary>
        public string FormattedSupplierPartUpper => FormattedSupplierPart.ToUpper();

        public string ItemDescription => CylinderCurrent.ItemDescription.NullTrim();

        public string Leases => CylinderCurrent.Leases.ToString();

        public RelayCommand<object> ListItemTappedCommand { get; set; }

        /// <summary>
        /// The method and the currency-formatted rate around a slash; a rate of 2 under en-US gives
        /// "&lt;method&gt;/$2.00".
        /// </summary>
        public string MethodRate => $"{RentalMethod}" + "/" + $"{RentalRate}";

        public string NetBalance => CylinderCurrent.NetBalance.ToString().NullTrim();

        public string Part => CylinderCurrent.Part.NullTrim();

        public string RentalMethod => CylinderCurrent.FormattedRentalMethod();

        public string RentalRate => $"{CylinderCurrent.RentalRate:C}";

        public string Returns => CylinderCurrent.Returns.ToString();

        public string Ships => CylinderCurrent.Ships.ToString();

        public string Supplier => CylinderCurrent.Supplier.NullTrim();

        public override int CompareTo(object obj)
        {
            var result = base.CompareTo(obj);

            if (result == 0)
            {
                // When the base ties, obj must be a CylinderCurrentViewModel or the cast throws
                // InvalidCastException.
                var cylinderViewModel = (CylinderCurrentViewModel) obj;

                // Culture-aware ordering of the "supplier part" text, so "ABC 100" comes before
                // "ABD 100".
                result = string.Compare(FormattedSupplierPart, cylinderViewModel.FormattedSupplierPart,
                    StringComparison.CurrentCulture);
            }

            return result;
        }
    }
}
