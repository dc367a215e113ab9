/*
 * Turns a cylinder fill record into display strings for a list row, and keeps the raw transaction
 * time for sorting.
 */
using System;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.ViewModels;
using IxreVio.Tims.Models;

namespace IxreVio.Tims.ViewModels
{
    public class FillCylinderViewModel : BaseViewModel
    {
        public FillCylinderViewModel(CylinderFill cylinderFill)
        {
            SupplierPartLocation = DataFormatter.FormatSupplierPartLocation(cylinderFill.Supplier, cylinderFill.Part, cylinderFill.Location);
            Quantity = cylinderFill.Quantity.ToString();
            TransactionDateTime = cylinderFill.TransactionDateTime;
            // Shows only the short time; the date survives only in TransactionDateTime.
            Time = cylinderFill.TransactionDateTime.ToShortTimeString();
        }

        public string Quantity { get; set; }
        public string SupplierPartLocation { get; set; }
        public string Time { get; set; }
        public DateTime TransactionDateTime { get; set; }

        public override int CompareTo(object obj)
        {
            // Compares the other item against this one, which reverses the order so newer fills
            // sort first (10:00 before 9:00). The base comparison is not consulted.
            return (((FillCylinderViewModel) obj).TransactionDateTime.CompareTo(TransactionDateTime));
        }
    }
}
