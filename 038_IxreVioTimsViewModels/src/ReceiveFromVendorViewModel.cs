/*
 * Turns one ReceiveFromVendor record into display strings for a list row. The CompareTo override
 * orders rows by the base comparison first and then by transaction time.
 */
namespace IxreVio.Tims.ViewModels
{
   using IxreVio.MobileCore.Models;
   using IxreVio.MobileCore.ViewModels;
   using IxreVio.Tims.Models;
   using System;

   public class ReceiveFromVendorViewModel : BaseViewModel
   {
      public ReceiveFromVendorViewModel(ReceiveFromVendor receiveFromVendor)
      {
         this.SupplierPartLocation = DataFormatter.FormatSupplierPartLocation(receiveFromVendor.Supplier, receiveFromVendor.Part, receiveFromVendor.Location);
         this.Quantity = receiveFromVendor.Quantity.ToString();
         this.TransactionDateTime = receiveFromVendor.TransactionDateTime;
         // Time comes from the same TransactionDateTime, formatted with the current culture's
         // short time pattern.
         this.Time = receiveFromVendor.TransactionDateTime.ToShortTimeString();
         // Shows the formatted vendor code, then " - ", then the vendor name.
         this.Vendor = DataFormatter.FormatVendor(receiveFromVendor.VendorCode) + " - " + receiveFromVendor.VendorName;
      }

      public string Quantity { get; set; }
      public string SupplierPartLocation { get; set; }
      public string Time { get; set; }
      public DateTime TransactionDateTime { get; set; }
      public string Vendor { get; set; }

      public override int CompareTo(object obj)
      {
         int compare = base.CompareTo(obj);

         if (compare == 0)
         {
            // The operands are reversed, so later transactions sort first. For example, if this
            // row is at 9:00 and obj is at 10:00, the result is positive and this row comes after
            // obj. The cast is reached only on a base tie, and it throws if obj is another type.
            compare = ((ReceiveFromVendorViewModel)obj).TransactionDateTime.CompareTo(this.TransactionDateTime);
         }

         return compare;
      }
   }
}
