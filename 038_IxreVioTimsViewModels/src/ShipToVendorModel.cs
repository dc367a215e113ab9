/*
 * Carries the choices made on the ship-to-vendor page (workflow state, truck, vendor and send
 * date) as the navigation parameter for the tag scanning page.
 */
namespace IxreVio.Tims.ViewModels
{
   using IxreVio.MobileCore.Models;
   using IxreVio.MobileCore.ViewModels;
   using IxreVio.Tims.Models;
   using System;
   using IxreVio.MobileCore.Core;

   public class ShipToVendorModel
   {
      // Public Properties:
      public CylinderWorkflowState CylinderWorkflowState { get; set; }
      public DateTime DateSentToVendor { get; set; }
      public Truck Truck { get; set; }
      public Vendor Vendor { get; set; }
   }
}
