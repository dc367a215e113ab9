/*
 * Adapts the fill-cylinder scan view model to receiving a cylinder back from a vendor. It replaces
 * the status text shown on success, and it builds the warning from either a message set from
 * outside or the NeedsToBeRetested flag. The other added properties are plain settable values with
 * no logic in this class.
 */
namespace IxreVio.Tims.ViewModels
{
   using IxreVio.MobileCore.Core;
   using IxreVio.MobileCore.Models.Extensions;
   using IxreVio.Tims.Models;

   public class ReceiveFromVendorScanViewModel : FillCylinderScanViewModel
   {
      public ReceiveFromVendorScanViewModel(Cylinder cylinder) : base(cylinder)
      { }

      // Private member variables:
      private string mWarningMessage;

      // Public Properties:
      public FillCylinderScanErrorType[] AggregatedErrorTypes { get; set; }
      public override string FormattedSupplierPart { get; set; }
      public bool HasItemBeenRetrieved { get; set; }
      public bool IgnoreLocationValidation { get; set; }
      public bool NeedsToBeRetested { get; set; }

      public override string Status
      {
         get
         {
            var status = string.Empty;

            // Only the Success state gets the vendor-specific text. Every other state falls back
            // to the base status.
            if (State == FillCylinderScanState.Success)
            {
               status = "Cylinder received from vendor";
            }
            else
            {
               status = base.Status;
            }

            return status;
         }
      }

      public override string WarningMessage
      {
         get
         {
            // A message that is not blank takes precedence over the retest warning. Setting it to
            // null, empty or whitespace brings back the computed result. For example, setting "
            // " with NeedsToBeRetested true returns the out-of-test warning.
            if (!string.IsNullOrWhiteSpace(mWarningMessage))
            {
               return mWarningMessage;
            }

            if (!NeedsToBeRetested)
            {
               return string.Empty;
            }

            return "Warning: Cylinder is out of test";
         }
         set
         {
            mWarningMessage = value;
         }
      }
   }
}
