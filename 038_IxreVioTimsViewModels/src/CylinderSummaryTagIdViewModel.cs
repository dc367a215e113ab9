/*
 * Builds a row for a single tagged cylinder, copying supplier, part, barcode and description from
 * the cylinder when it is constructed. The aging and the last transaction date are packed into
 * MethodRate. Selection is allowed only when the local settings grant the cylinder shipping
 * authorization. Nothing is recomputed after the constructor runs.
 */
using System;
using IxreVio.MobileCore.IocService;
using IxreVio.MobileCore.Models.Extensions;
using IxreVio.MobileCore.ViewModels;
using IxreVio.Tims.Models;
using IxreVio.Tims.Settings.Contracts;

namespace IxreVio.Tims.ViewModels
{
    public class CylinderSummaryTagIdViewModel : BaseCylinderSummaryViewModel
    {
        #region Member Variables

        private readonly LazyDependency<ILocalSettings> mLocalSettings = new LazyDependency<ILocalSettings>();

        #endregion
        public CylinderSummaryTagIdViewModel(MobileCore.Core.Cylinder cylinder)
        {
            // Supplier and part are also kept separately, next to the combined formatted text.
            FormattedSupplierPart = MobileCore.Models.DataFormatter.FormatSupplierPart(cylinder.Supplier, cylinder.Part);
            Supplier = cylinder.Supplier;
            Part = cylinder.Part;
            TagId = cylinder.Barcode;
            ItemDescription = cylinder.ItemDescription;            
            // Whole days, e.g. "2"; no aging value shows "0".
            BeginningBalance = (cylinder.AgingTimeSpan.HasValue ? cylinder.AgingTimeSpan.Value.TotalDays : 0).ToString();
            // MethodRate reuses the aging text just stored in BeginningBalance, so this line must
            // follow it; an aging of 3 reads "Aging: 3 days".
            MethodRate = "Aging: " + BeginningBalance + " days";

            if (cylinder.LastTransactionDate.HasValue)
            {
                // The last transaction date is added on a second line in short date form.
                MethodRate = MethodRate + "\nLast transaction date: " + cylinder.LastTransactionDate.Value.ToString("d");
            }

            // The first use of LocalSettings resolves the settings through the lazy dependency.
            CanCylinderBeSelected = LocalSettings.Authorizations.Contains(Authorizations.CylinderShipping);
        }

        public override string BeginningBalance { get; set; }

        public override bool CanCylinderBeSelected { get; set; }

        public CylinderBalanceSummary CylinderBalanceSummary { get; set; }

        public override string FormattedSupplierPart { get; set; }

        public override bool IsTagId => true;

        public override string ItemDescription { get; set; }

        /// <summary>
        /// Getter-only, so only the constructor can assign it.
        /// </summary>
        public override string MethodRate { get; }

        public override string Part { get; set; }

        public override string Supplier { get; set; }

        public override string TagId { get; set; }

        protected ILocalSettings LocalSettings => mLocalSettings.Value;
    }
}
