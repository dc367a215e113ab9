/*
 * Base for cylinder summary rows that supplies neutral defaults. Text members return empty
 * strings, flag members return false except CanCylinderBeSelected, which returns true, and setters
 * discard their values. Subclasses override only the members they show.
 */
using IxreVio.MobileCore.ViewModels;
using System;
using GalaSoft.MvvmLight.Command;

namespace IxreVio.Tims.ViewModels
{
    public abstract class BaseCylinderSummaryViewModel : BaseViewModel, ICylinderSummaryViewModel
    {
        public object BackingObject { get; protected set; }

        public virtual string BeginningBalance { get => string.Empty; set { } }

        /// <summary>
        /// Rows are selectable unless a subclass overrides this; assigning false here has no
        /// effect.
        /// </summary>
        public virtual bool CanCylinderBeSelected { get => true; set { } }

        public virtual string Contested => string.Empty;

        public virtual string CustomerOwned => string.Empty;

        public virtual string EndingBalance => string.Empty;

        public virtual string FormattedSupplierPart { get => string.Empty; set { } }

        /// <summary>
        /// Derived from FormattedSupplierPart, so a subclass that overrides only that member also
        /// changes this one. Because it calls ToUpper on the result, FormattedSupplierPart must not
        /// return null.
        /// </summary>
        public virtual string FormattedSupplierPartUpper { get => FormattedSupplierPart.ToUpper(); set { } }

        public virtual bool IsItem => false;

        public virtual bool IsRentalGroup => false;

        public virtual bool IsTagId => false;

        public virtual string ItemDescription { get => string.Empty; set { } }

        public virtual string Leases { get => string.Empty; set { } }

        public RelayCommand<object> ListItemTappedCommand { get; set; }

        public virtual string MethodRate => string.Empty;

        public virtual string NetBalance => string.Empty;

        public virtual string Part { get => string.Empty; set { } }

        public virtual string RentalGroup => string.Empty;

        public virtual string RentalGroupDescription => string.Empty;

        public virtual string RentalMethod => string.Empty;

        public virtual string RentalRate => string.Empty;

        public virtual string Returns => string.Empty;

        public virtual string Ships => string.Empty;

        public virtual string Supplier { get => string.Empty; set { } }

        public virtual string TagId { get => string.Empty; set { } }
    }
}
